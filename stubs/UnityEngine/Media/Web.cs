// Stand-in for UnityEngine's WWW and UnityEngine.Networking's UnityWebRequest (Unity engine API): real file reads and HTTP requests.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class WebFetch
    {
        internal static readonly object gate = new object();
        internal static int pending;

        /// <summary>Runs work on a background task, counted in Host.PendingWebRequests until it ends.</summary>
        public static Task Start(Action work)
        {
            lock (gate) pending++;
            return Task.Run(() =>
            {
                try { work(); }
                finally { lock (gate) { pending--; Monitor.PulseAll(gate); } }
            });
        }

        /// <summary>
        /// Stand-in's own setting for runs and tests: UNITY_STUB_URL_HOST (e.g. "http://127.0.0.1:8123") replaces
        /// the scheme and host[:port] of every http/https URL fetched.
        /// </summary>
        public static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_STUB_URL_HOST");
            int start = url.IndexOf("://", StringComparison.Ordinal);
            if (string.IsNullOrEmpty(host) || start < 0) return url;
            string scheme = url.Substring(0, start).ToLowerInvariant();
            if (scheme != "http" && scheme != "https") return url;
            int path = url.IndexOf('/', start + 3);
            return host.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
        }

        /// <summary>Fetches a file:// or http(s) URL. networkError means no answer at all; code is the HTTP status.</summary>
        public static void Fetch(string url, out byte[] data, out long code, out string error, out bool networkError)
        {
            data = null; code = 0; error = null; networkError = false;
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = File.ReadAllBytes(FilePath(url));
                    return;
                }
                // HttpWebRequest's default 100-second timeout applies to this request.
                // UnityWebRequest's default timeout of 0 waits without limit.
                var request = (HttpWebRequest)WebRequest.Create(Redirect(url));
                try
                {
                    using (var response = (HttpWebResponse)request.GetResponse()) { code = (long)response.StatusCode; data = Read(response); }
                }
                catch (WebException e) when (e.Response is HttpWebResponse response)
                {
                    code = (long)response.StatusCode;
                    data = Read(response);
                    error = "HTTP/1.1 " + code + " " + response.StatusDescription;
                }
            }
            catch (Exception e)
            {
                networkError = true;
                error = e.Message;
            }
        }

        public static string FilePath(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            if (path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase)) path = path.Substring("localhost".Length);
            // "file:///C:/x" names the Windows path "C:/x".
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return path;
        }

        private static byte[] Read(WebResponse response)
        {
            using (Stream s = response.GetResponseStream())
            using (var ms = new MemoryStream()) { s.CopyTo(ms); return ms.ToArray(); }
        }

        public static string Text(byte[] data)
        {
            if (data == null) return "";
            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return reader.ReadToEnd();
        }

        /// <summary>Reads a RIFF WAVE file's format and data chunks into a clip (without sample data); null if it is none.</summary>
        public static AudioClip ReadWav(byte[] b, string name)
        {
            if (b == null || b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int format = 0, channels = 0, rate = 0, bits = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                long len = BitConverter.ToUInt32(b, pos + 4);
                pos += 8;
                if (id == "fmt " && pos + 16 <= b.Length)
                {
                    format = BitConverter.ToUInt16(b, pos);
                    channels = BitConverter.ToUInt16(b, pos + 2);
                    rate = BitConverter.ToInt32(b, pos + 4);
                    bits = BitConverter.ToUInt16(b, pos + 14);
                }
                else if (id == "data")
                {
                    bool pcm = format == 1 || format == 3 || format == 0xFFFE;
                    if (!pcm || channels <= 0 || rate <= 0 || bits < 8 || bits % 8 != 0) return null;
                    long bytes = Math.Min(len, b.Length - pos);
                    return AudioClip.Create(name, (int)(bytes / (channels * (bits / 8))), channels, rate, false);
                }
                pos += (int)Math.Min(len + (len & 1), b.Length);
            }
            return null;
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private readonly Task task;
        private byte[] data;
        private string err;

        public WWW(string url)
        {
            this.url = url;
            task = WebFetch.Start(() => WebFetch.Fetch(url, out data, out long code, out err, out bool networkError));
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public byte[] bytes { get { task.Wait(); return data ?? new byte[0]; } }
        public string text => WebFetch.Text(bytes);
        public string error { get { task.Wait(); return err; } }

        /// <summary>Reads the fetched WAV; a failed read logs an error and gives a blank clip.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            string name = Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(url.Replace('\\', '/')));
            // Only PCM WAV data is recognised here, and the clip is created empty, with a length
            // but no samples. Unity's WWW also decodes other formats such as Ogg Vorbis and fills
            // the clip with the decoded audio.
            AudioClip clip = WebFetch.ReadWav(bytes, name);
            if (clip != null) return clip;
            Debug.LogError("Cannot read an audio clip from " + url + ": " + (error ?? "not a PCM WAV file"));
            return AudioClip.Create(name, 0, 1, 44100, stream);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => WebFetch.Text(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        private UnityWebRequestAsyncOperation operation;

        private UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() }; }

        public string url { get; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        /// <summary>Starts the request on a background task; the operation's isDone turns true when it ends.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be changed");
            var op = operation = new UnityWebRequestAsyncOperation();
            WebFetch.Start(() =>
            {
                WebFetch.Fetch(url, out byte[] data, out long code, out string err, out bool networkError);
                if (downloadHandler != null) downloadHandler.data = data;
                responseCode = code;
                error = err;
                isNetworkError = networkError;
                op.progress = 1f;
                op.isDone = true;
            });
            return op;
        }

        /// <summary>Releases the request; its download handler goes with it, as in Unity.</summary>
        public void Dispose() { downloadHandler = null; }
    }
}
