using System;

namespace BRAROZA.TSPluginInstaller
{
  /// <summary>
  /// Body of the updateclient request: the client's details and consent.
  /// </summary>
  public class UpdateClientDTO
  {
    public string Name { get; set; } = string.Empty;
    public string CompanyName { get; set; } = string.Empty;
    public string CompanySize { get; set; } = string.Empty;
    public string ConsentText { get; set; } = string.Empty;
    public string ConsentSource { get; set; } = string.Empty;
    public DateTime ConsentDateUTC { get; set; }
    public bool RevokeConsent { get; set; }
  }
}
