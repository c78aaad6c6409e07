// Stand-in for the registration server, for trying the installer where the real one can't be had.
// Usage: VerificationServer.exe BASE_URL API_KEY (BASE_URL ends with a slash, on a loopback name).
// It keeps e-mails, codes, tokens, client details and tags in memory, and "e-mails" each login
// code by writing "code for EMAIL: CODE" to its output.
using BRAROZA.TSPluginInstaller;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace VerificationServerStandIn
{
  class Program
  {
    static readonly Dictionary<string, string> codes = new Dictionary<string, string>();
    static readonly Dictionary<string, string> emailsByToken = new Dictionary<string, string>();
    static readonly Dictionary<string, UpdateClientDTO> clients = new Dictionary<string, UpdateClientDTO>();
    static readonly Dictionary<string, List<TagDTO>> tags = new Dictionary<string, List<TagDTO>>();
    static readonly Random random = new Random();

    static void Main(string[] args)
    {
      var listener = new HttpListener();
      listener.Prefixes.Add(args[0]);
      listener.Start();
      Console.WriteLine("listening on " + args[0]);
      var basePath = new Uri(args[0]).AbsolutePath;
      while (true)
      {
        var context = listener.GetContext();
        var request = context.Request;
        int status;
        object answer = null;
        try
        {
          var path = request.HttpMethod + " " + request.Url.AbsolutePath.Substring(basePath.Length);
          var body = new StreamReader(request.InputStream).ReadToEnd();
          status = request.Headers["Apikey"] != args[1] ? 401 : Answer(path, body, request.Headers["Authorization"], out answer);
        }
        catch (Exception)
        {
          status = 400;
        }
        context.Response.StatusCode = status;
        if (answer != null)
        {
          var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
          context.Response.ContentType = "application/json";
          context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        context.Response.Close();
      }
    }

    static int Answer(string path, string body, string authorization, out object answer)
    {
      answer = null;
      string email = null;
      if (authorization != null && authorization.StartsWith("Bearer "))
        emailsByToken.TryGetValue(authorization.Substring(7), out email);
      switch (path)
      {
        case "GET ":
          return 200;
        case "POST register":
          var register = JsonConvert.DeserializeObject<RegisterDTO>(body);
          var known = codes.ContainsKey(register.Email);
          codes[register.Email] = random.Next(100000, 1000000).ToString();
          Console.WriteLine("code for " + register.Email + ": " + codes[register.Email]);
          return known ? 200 : 201;
        case "POST login":
          var login = JsonConvert.DeserializeObject<LoginDTO>(body);
          if (!codes.TryGetValue(login.Email, out var code) || code != login.Code)
            return 401;
          var token = Guid.NewGuid().ToString("N");
          emailsByToken[token] = login.Email;
          answer = new TokenDTO { Token = token };
          return 200;
        case "POST checktoken":
          return email == null ? 401 : 200;
        case "POST updateclient":
          if (email == null)
            return 401;
          clients[email] = JsonConvert.DeserializeObject<UpdateClientDTO>(body);
          Console.WriteLine("client " + email + ": " + clients[email].Name);
          return 200;
        case "POST updatetags":
          if (email == null)
            return 401;
          tags[email] = JsonConvert.DeserializeObject<List<TagDTO>>(body);
          Console.WriteLine("tags for " + email + ": " + string.Join(", ", tags[email].ConvertAll(tag => tag.Name)));
          return 200;
      }
      return 404;
    }
  }
}
