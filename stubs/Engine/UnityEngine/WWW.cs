// Stand-in for UnityEngine.WWW (the engine is not on these machines): a local path or file:// URL is read at
// once; http(s) runs a real GET (or POST with a body) through System.Net.Http, which honours http_proxy.
// isDone/text/bytes/error as Unity reports them; a coroutine can yield it until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data = new byte[0];
        string err;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                task = Fetch(url, postData);
            else
                ReadFile(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
        }

        void ReadFile(string path)
        {
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { err = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message; }
        }

        async Task Fetch(string address, byte[] postData)
        {
            try
            {
                HttpResponseMessage response = postData == null
                    ? await client.GetAsync(address).ConfigureAwait(false)
                    : await client.PostAsync(address, new ByteArrayContent(postData)).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
        }

        public string url { get; }
        public bool isDone { get { return task == null || task.IsCompleted; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
    }
}
