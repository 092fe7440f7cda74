/*
 * Wraps the store server's HTTP API for the services. Each IZentarioAPI method maps to one path
 * and goes through Call, which resolves that path against ApplicationGlobals.ServerUrl, sends JSON
 * through a WebClient from CreateClient and deserializes the reply with Json.NET. Most methods
 * return only the Object of the ResultDto envelope; Login returns the whole envelope.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Newtonsoft.Json;

namespace Intel.OBRORIO.DAL
{
    /// <summary>
    /// The store server's API: one call for each need of the services.
    /// </summary>
    public interface IZentarioAPI
    {
        ResultDto<LoginResultDto> Login(LoginDto login);
        bool ChangePassword(ChangePasswordDto changePassword);
        ProfileDto UpdateProfile(ProfileDto profile);
        List<ItemDto> GetLibrary();
        bool CanDownload(long id);
        VersionDto GetLatestVersion(string currentVersion);
        void DownloadFile(string path, string fileName);
    }

    /// <summary>
    /// JSON over HTTP to the server named by the settings; the session token goes in a header.
    /// A server that cannot be reached throws WebException.
    /// </summary>
    public class ZentarioAPI : IZentarioAPI
    {
        public ResultDto<LoginResultDto> Login(LoginDto login)
        {
            return Call<ResultDto<LoginResultDto>>("api/login", login);
        }

        public bool ChangePassword(ChangePasswordDto changePassword)
        {
            // Because a body is passed, Call sends a POST, and the server's bool comes back in
            // Object.
            return Call<ResultDto<bool>>("api/password", changePassword).Object;
        }

        public ProfileDto UpdateProfile(ProfileDto profile)
        {
            return Call<ResultDto<ProfileDto>>("api/profile", profile).Object;
        }

        public List<ItemDto> GetLibrary()
        {
            return Call<ResultDto<List<ItemDto>>>("api/library").Object;
        }

        public bool CanDownload(long id)
        {
            // The id goes both in the path and as the JSON body. The body is what makes Call send
            // a POST rather than a GET.
            return Call<ResultDto<bool>>("api/download/" + id, id).Object;
        }

        public VersionDto GetLatestVersion(string currentVersion)
        {
            // With no body this is a GET. The version is escaped so that characters such as + or &
            // stay inside the query value.
            return Call<ResultDto<VersionDto>>("api/version?current=" + Uri.EscapeDataString(currentVersion)).Object;
        }

        public void DownloadFile(string path, string fileName)
        {
            // This bypasses Call, so the file is written straight to disk with no JSON handling.
            // The path is resolved against the server address in the same way.
            using (var client = CreateClient())
                client.DownloadFile(new Uri(new Uri(ApplicationGlobals.ServerUrl), path), fileName);
        }

        /// <summary>
        /// GET without a body, POST with one.
        /// </summary>
        private static T Call<T>(string path, object body = null)
        {
            using (var client = CreateClient())
            {
                // Relative resolution follows the Uri rules: a base whose path lacks a trailing
                // slash loses its last segment, and a path that starts with a slash replaces the
                // base path.
                var uri = new Uri(new Uri(ApplicationGlobals.ServerUrl), path);
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // WebClient throws WebException both for an unreachable server and for an error
                // status code, and the services catch it. UploadString sends a POST.
                var json = body == null ? client.DownloadString(uri) : client.UploadString(uri, JsonConvert.SerializeObject(body));
                return JsonConvert.DeserializeObject<T>(json);
            }
        }

        private static WebClient CreateClient()
        {
            var client = new WebClient();
            // The token is read each time a client is made, so every request carries the current
            // session. After Logout this header is empty.
            client.Headers["SessionToken"] = ApplicationGlobals.SessionToken;
            return client;
        }
    }
}
