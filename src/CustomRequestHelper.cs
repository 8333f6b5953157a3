using System;
using Proyecto26;

namespace Common
{
    /// <summary>
    /// A request to the game server: the address comes from the setting GAME_SERVER_URL (default
    /// http://127.0.0.1:5080), followed by the path.
    /// </summary>
    public class CustomRequestHelper : RequestHelper
    {
        private const string DefaultServerUrl = "http://127.0.0.1:5080";
        private bool enableAuthorizationHeader;

        public CustomRequestHelper(string path)
        {
            Uri = ServerUrl + path;
        }

        /// <summary>
        /// The game server's address, for REST and for the socket.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return (string.IsNullOrEmpty(serverUrl) ? DefaultServerUrl : serverUrl).TrimEnd('/');
            }
        }

        /// <summary>
        /// When true, sends the access token held now as "Authorization: Bearer &lt;token&gt;".
        /// </summary>
        public bool EnableAuthorizationHeader
        {
            get { return enableAuthorizationHeader; }
            set
            {
                enableAuthorizationHeader = value;
                if (value)
                {
                    Headers["Authorization"] = "Bearer " + (AuthenticationService.GetAccessToken() ?? AuthenticationService.LoadAccessToken());
                }
                else
                {
                    Headers.Remove("Authorization");
                }
            }
        }
    }
}
