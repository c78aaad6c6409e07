namespace BRAROZA.TSPluginInstaller
{
  /// <summary>
  /// One tag of the list posted to updatetags.
  /// </summary>
  public class TagDTO
  {
    public string Name { get; set; } = string.Empty;
  }
}
