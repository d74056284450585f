// Stand-in for Unity's WWW: a real HTTP request; GAME_SERVER_URL sends every request to that scheme, host and port.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient _client = new HttpClient();

        private volatile bool _isDone;
        private string _text = string.Empty;
        private string _error;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            Task.Run(() => Send(url, postData));
        }

        // 与 Unity 相同：没完成或出错时为空串
        public string text { get { return _isDone ? _text : string.Empty; } }

        public string error { get { return _isDone ? _error : null; } }

        internal override bool keepWaiting { get { return !_isDone; } }

        private static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            Uri to = new Uri(server);
            // Unity requests the URL as given; here, when GAME_SERVER_URL is set, the request
            // keeps its path, query and fragment but takes that variable's scheme, host and port.
            UriBuilder builder = new UriBuilder(new Uri(url)) { Scheme = to.Scheme, Host = to.Host, Port = to.Port };
            return builder.Uri.AbsoluteUri;
        }

        private async Task Send(string url, byte[] postData)
        {
            try
            {
                url = Redirect(url);
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await _client.GetAsync(url);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    response = await _client.PostAsync(url, content);
                }
                _text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _isDone = true;
        }
    }
}
