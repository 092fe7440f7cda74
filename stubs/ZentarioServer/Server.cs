// Stand-in for the store server the client talks to: users, their libraries, sessions, a
// download limit per item and user, the latest client version and the files it serves, all read
// from one data file at start, and plain store and register pages. Changes are kept while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZentarioServer
{
    public class User
    {
        public string Msisdn { get; set; }
        public string Country { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public long StoreId { get; set; }
        public List<long> Items { get; set; }
    }

    public class Item
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public string Desc { get; set; }
        public string Owner { get; set; }
        public string Size { get; set; }
        public string Currency { get; set; }
        public double Price { get; set; }
        public string Mime { get; set; }
        public string Genre { get; set; }
        public long Type { get; set; }
        public string File { get; set; }
    }

    public class ServerData
    {
        public string LatestVersion { get; set; }
        public string LatestVersionFile { get; set; }
        public string LowestServedVersion { get; set; }
        public int DownloadLimit { get; set; }
        public List<User> Users { get; set; }
        public List<Item> Items { get; set; }
    }

    /// <summary>
    /// Answers JSON as {"Object": ...}; the session token comes in the SessionToken header.
    /// </summary>
    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _filesFolder;
        private readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();
        private readonly Dictionary<string, int> _downloads = new Dictionary<string, int>();

        public Server(string dataFile, string url)
        {
            Data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(dataFile));
            _filesFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "files");
            Url = url;
            _listener.Prefixes.Add(url);
        }

        public ServerData Data { get; private set; }
        public string Url { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    ThreadPool.QueueUserWorkItem(state => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath.Trim('/');
                if (path.StartsWith("files/"))
                {
                    var file = Path.Combine(_filesFolder, Path.GetFileName(path));
                    if (!File.Exists(file)) { response.StatusCode = 404; return; }
                    var bytes = File.ReadAllBytes(file);
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    return;
                }

                if (path == "store" || path == "register")
                {
                    var page = Encoding.UTF8.GetBytes("<html><body><p>Stand-in for the store's " + path + " page.</p></body></html>");
                    response.ContentType = "text/html";
                    response.OutputStream.Write(page, 0, page.Length);
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                var request = body.Length > 0 ? JToken.Parse(body) : null;

                object result;
                lock (Data)
                {
                    if (path == "api/login") result = Login(request);
                    else if (path == "api/version") result = Version(context.Request.QueryString["current"]);
                    else
                    {
                        User user;
                        if (!_sessions.TryGetValue(context.Request.Headers["SessionToken"] ?? string.Empty, out user))
                        {
                            response.StatusCode = 401;
                            return;
                        }
                        result = Answer(path, user, request);
                        if (result == null) { response.StatusCode = 404; return; }
                    }
                }

                var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Object = result }));
                response.ContentType = "application/json";
                response.OutputStream.Write(json, 0, json.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private object Login(JToken request)
        {
            var user = Data.Users.FirstOrDefault(u => u.Msisdn == (string)request["Msisdn"]
                && u.Country == (string)request.SelectToken("Country.Value") && u.Password == (string)request["Password"]);
            if (user == null) return new { Success = false, ErrorMessage = "The mobile number, country or password is not correct." };

            var token = Guid.NewGuid().ToString("N");
            _sessions[token] = user;
            return new { Success = true, SessionToken = token, StoreId = user.StoreId, Profile = Profile(user) };
        }

        /// <summary>
        /// EndOfLife when the asking version is below the lowest one still served.
        /// </summary>
        private object Version(string current)
        {
            Version asking;
            var endOfLife = !System.Version.TryParse(current, out asking) || asking < new Version(Data.LowestServedVersion);
            return new { Version = Data.LatestVersion, Url = Url + "files/" + Data.LatestVersionFile, EndOfLife = endOfLife };
        }

        private object Answer(string path, User user, JToken request)
        {
            switch (path)
            {
                case "api/password":
                    if ((string)request["OldPassword"] != user.Password || (string)request["Msisdn"] != user.Msisdn
                        || string.IsNullOrEmpty((string)request["NewPassword"]) || (string)request["NewPassword"] != (string)request["ConfirmPassword"])
                        return false;
                    user.Password = (string)request["NewPassword"];
                    return true;
                case "api/profile":
                    if ((string)request["MobileNumber"] != user.Msisdn) return new { };
                    user.FullName = (string)request["FullName"];
                    user.Email = (string)request["Email"];
                    return Profile(user);
                case "api/library":
                    return Data.Items.Where(i => user.Items.Contains(i.Id)).Select(i => new
                    {
                        i.Id, Msisdn = user.Msisdn, Url = Url + "files/" + i.File, i.Title, Image = Url + "files/" + i.Image,
                        i.Desc, i.Owner, i.Size, BtnName = "Download", Name = i.File,
                        Download = true, i.Currency, i.Price, i.Mime, i.Genre, File = false, i.Type
                    }).ToList();
            }

            long id;
            if (!path.StartsWith("api/download/") || !long.TryParse(path.Substring("api/download/".Length), out id)) return null;
            if (!user.Items.Contains(id)) return false;

            var key = user.Msisdn + "/" + id;
            int count;
            _downloads.TryGetValue(key, out count);
            if (count >= Data.DownloadLimit) return false;
            _downloads[key] = count + 1;
            return true;
        }

        private static object Profile(User user)
        {
            return new { user.FullName, MobileNumber = user.Msisdn, user.Email };
        }
    }
}
