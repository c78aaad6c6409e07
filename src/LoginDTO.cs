namespace BRAROZA.TSPluginInstaller
{
  /// <summary>
  /// Body of the login request: the e-mail and the code the server sent to it.
  /// </summary>
  public class LoginDTO
  {
    public string Email { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
  }
}
