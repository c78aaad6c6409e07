/*
 * Talks to a JSON web service through one HttpClient whose base address and Apikey header are set
 * once. Register posts an email, login trades email and code for a token, and that token then
 * authorizes client updates, token checks and tag updates. Each call blocks on Result and swallows
 * exceptions. ServerAvaiable turns true only after a response arrives, which lets callers tell an
 * unreachable server from a refused request. The shared Authorization header is reset at the start
 * of each call.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace BRAROZA.TSPluginInstaller
{
  class VerificationServer
  {
    /// <summary>
    /// Holds the outcome of one call. Success follows the status code, NewUser marks a Created
    /// reply to register, and Content carries the login token.
    /// </summary>
    public class ServerResult
    {
      public ServerResult()
      {
      }

      public ServerResult(bool serverAvaiable, bool success)
      {
        ServerAvaiable = serverAvaiable;
        Success = success;
      }

      public bool ServerAvaiable { get; set; }
      public bool Success { get; set; }
      public bool NewUser { get; set; }
      public string Content { get; set; } = string.Empty;
    }

    HttpClient httpClient;
    public VerificationServer(Uri baseUri, string apiKey)
    {
      if (baseUri == null)
        throw new ArgumentNullException("baseUri");
      // Relative paths like register resolve against the base, so a base ending in api/ yields
      // api/register, while one ending in api would drop that segment.
      if (baseUri.OriginalString.EndsWith("/") == false)
        throw new ArgumentException("Base url should end with: /");

      if (apiKey == null)
        throw new ArgumentNullException("apiKey");

      httpClient = new HttpClient
      {
        BaseAddress = baseUri
      };
      httpClient.DefaultRequestHeaders.Add("Apikey", apiKey);
    }

    public bool IsAvaiable()
    {
      try
      {
        // Any non-OK status, timeout or network error counts as unavailable.
        return httpClient.GetAsync("").Result.StatusCode == HttpStatusCode.OK;
      }
      catch (Exception) {}
      return false;
    }

    public ServerResult RegisterOrLoginAndSendCode(string email)
    {
      ServerResult result = new ServerResult
      {
        ServerAvaiable = false
      };
      try
      {
        var dto = new RegisterDTO();
        dto.Email = email;
        
        // Default headers are shared by every call, so a bearer token left by an earlier call is
        // removed before this unauthenticated request.
        if(httpClient.DefaultRequestHeaders.Contains("Authorization"))
        {
          httpClient.DefaultRequestHeaders.Remove("Authorization");
        }

        var httpContent = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

        var response = httpClient.PostAsync("register", httpContent).Result;
        result.ServerAvaiable = true;
        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
        {
          // Created sets NewUser and OK leaves it false, and both count as success.
          result.NewUser = response.StatusCode == HttpStatusCode.Created;
          result.Success = true;
        }
      }
      catch (Exception) { }
      return result;
    }

    public ServerResult UpdateClient(string token, string name, string companyName, string companySize, string consentTxt, string consentSource, DateTime consentDateUTC)
    {
      ServerResult result = new ServerResult { ServerAvaiable = false };

      try
      {
        var dto = new UpdateClientDTO();
        dto.Name = name;
        dto.CompanyName = companyName;
        dto.CompanySize = companySize;
        dto.ConsentText = consentTxt;
        dto.ConsentSource = consentSource;
        dto.ConsentDateUTC = consentDateUTC;
        // Consent is always sent as granted here.
        dto.RevokeConsent = false;

        var httpContent = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

        if (httpClient.DefaultRequestHeaders.Contains("Authorization"))
        {
          httpClient.DefaultRequestHeaders.Remove("Authorization");
        }

        // Add does not replace an existing Authorization value, which is why the removal above
        // comes first.
        httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);

        var response = httpClient.PostAsync("updateclient", httpContent).Result;
        result.ServerAvaiable = true;

        if (response.StatusCode == HttpStatusCode.OK)
        {
          result.Success = true;
        }
      }
      catch (Exception) { }

      return result;
    }

    public ServerResult TryToLogin(string email, string code)
    {
      ServerResult result = new ServerResult { ServerAvaiable = false };
      try
      {
        var dto = new LoginDTO();
        dto.Email = email;
        dto.Code = code;

        if (httpClient.DefaultRequestHeaders.Contains("Authorization"))
        {
          httpClient.DefaultRequestHeaders.Remove("Authorization");
        }

        var httpContent = new StringContent(JsonConvert.SerializeObject(dto), Encoding.UTF8, "application/json");

        var response = httpClient.PostAsync("login", httpContent).Result;
        result.ServerAvaiable = true;
        if (response.StatusCode == HttpStatusCode.OK)
        {
          // If the body fails to deserialize, the exception is caught after ServerAvaiable is set,
          // so the result reads as available but unsuccessful.
          var tokenDTO = JsonConvert.DeserializeObject<TokenDTO>(response.Content.ReadAsStringAsync().Result);
          result.Content = tokenDTO.Token;
          result.Success = true;
        }
      }
      catch (Exception) { }
      return result;
    }

    public bool CheckToken(string token)
    {
      bool success = false;
      try
      {
        if (httpClient.DefaultRequestHeaders.Contains("Authorization"))
        {
          httpClient.DefaultRequestHeaders.Remove("Authorization");
        }

        httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
        // This posts with no body, and only the OK status matters. Unlike the other calls, it
        // returns a plain bool.
        var response = httpClient.PostAsync("checktoken", null).Result;

        if (response.StatusCode == HttpStatusCode.OK)
          success = true;
      }
      catch (Exception) { }
      return success;
    }


    public void TryToUpdateTags(string token, System.Collections.Generic.List<TagDTO> tags)
    {
      try
      {
        if (httpClient.DefaultRequestHeaders.Contains("Authorization"))
        {
          httpClient.DefaultRequestHeaders.Remove("Authorization");
        }

        httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);

        var httpContent = new StringContent(JsonConvert.SerializeObject(tags), Encoding.UTF8, "application/json");
        // The response is not examined and failures are swallowed, so callers get no feedback on
        // whether the tags were stored.
        var response = httpClient.PostAsync("updatetags", httpContent).Result;
      }
      catch (Exception) { }

    }


  }
}
