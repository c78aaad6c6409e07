/*
 * Holds the email that VerificationServer serializes as the register request body.
 */
namespace BRAROZA.TSPluginInstaller
{
  public class RegisterDTO
  {
    private string _Email = string.Empty;

    public string Email
    {
      get { return _Email; }
      set { _Email = value; }
    }
  }
}
