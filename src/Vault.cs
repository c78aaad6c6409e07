/*
 * Stores, loads and deletes one email and token pair in the system credential store, under a
 * target name fixed at construction.
 */
using CredentialManagement;
using Newtonsoft.Json;
using System;

namespace BRAROZA.TSPluginInstaller
{
  class Vault
  {
    string target = "ddbimtools";
    public Vault(string appName)
    {
      // This replaces the field's initial target, so every call uses appName.
      target = string.Copy(appName);
    }

    public bool IsTokenOnComputer(out string email, out string token)
    {
      var success = false;
      token = string.Empty;
      email = string.Empty;

      try
      {
        var credential = new Credential()
        {
          Target = target
        };

        if (credential.Load() == true)
        {
          email = credential.Username;
          token = credential.Password;

          // Returns true only when both parts are non-blank. A half-filled credential or any
          // exception yields false, though a half-filled one still leaves its loaded values in the
          // outs.
          if (string.IsNullOrWhiteSpace(email) == false && string.IsNullOrWhiteSpace(token) == false)
            return true;
        }
      }
      catch (Exception) { }

      return success;
    }

    public void TryToStoreToken(string email, string token)
    {
      try
      {
        var credential = new Credential()
        {
          Target = target,
          Username = email,
          Password = token,
          PersistanceType = PersistanceType.LocalComputer,
        };

        credential.Save();
      }
      catch (Exception) { }
    }

    public bool RemoveCredentials()
    {
      var credential = new Credential()
      {
        Target = target
      };

      // This is not wrapped in a try, so errors from Delete reach the caller.
      return credential.Delete();
    }
  }
}
