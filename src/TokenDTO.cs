namespace BRAROZA.TSPluginInstaller
{
  /// <summary>
  /// Answer of a successful login.
  /// </summary>
  public class TokenDTO
  {
    public string Token { get; set; } = string.Empty;
  }
}
