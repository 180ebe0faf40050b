// Stand-in for Unity's UnityWebRequest and UnityWebRequestAsyncOperation: real HTTP through System.Net.HttpWebRequest
// (file:// URLs read the local file) on a background thread counted as engine work; progress moves as bytes
// arrive, and the operation completes on the main thread at the start of a frame.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly string method;
        byte[] uploadData;
        string uploadType;
        UnityWebRequestAsyncOperation op;
        volatile HttpWebRequest http;
        volatile bool aborted, timedOut;
        volatile float progress;
        volatile int code;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                uploadData = formData.data,
                uploadType = "application/x-www-form-urlencoded"
            };
        }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>Seconds before the request is given up with "Request timeout"; 0 waits for ever.</summary>
        public int timeout { get; set; }

        /// <summary>The HTTP status, known once the answer's headers have arrived (0 before, and for file:// URLs).</summary>
        public long responseCode { get { return code; } }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public float downloadProgress { get { return op != null && op.isDone ? (error == null ? 1f : progress) : progress; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one");
            op = new UnityWebRequestAsyncOperation();
            Engine.BeginWork();
            new Thread(Run) { IsBackground = true, Name = "UnityWebRequest" }.Start();
            return op;
        }

        public void Abort()
        {
            aborted = true;
            try { http?.Abort(); } catch (Exception) { }
        }

        public void Dispose()
        {
            if (op != null && !op.isDone) Abort();
            downloadHandler?.Dispose();
        }

        void Run()
        {
            string err = null;
            Timer timer = null;
            try
            {
                if (timeout > 0) timer = new Timer(_ => { timedOut = true; Abort(); }, null, timeout * 1000L, Timeout.Infinite);
                var uri = new Uri(url);
                if (uri.IsFile) ReadFile(uri.LocalPath);
                else Http(uri);
                if (aborted) throw new WebException("aborted", WebExceptionStatus.RequestCanceled);
            }
            catch (Exception e)
            {
                err = timedOut ? "Request timeout"
                    : aborted ? "Request aborted"
                    : e is WebException w && w.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host"
                    : e is WebException n && n.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host"
                    : e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot connect to destination host"
                    : e.Message;
            }
            timer?.Dispose();
            downloadHandler?.Done(err == null, err != null && aborted);
            bool network = err != null;
            // The error text uses the HttpStatusCode enum name, such as NotFound. Unity gives the
            // reason phrase instead, as in "HTTP/1.1 404 Not Found".
            if (err == null && code >= 400) err = "HTTP/1.1 " + code + " " + ((HttpStatusCode)code);
            Engine.Post(() =>
            {
                error = err;
                isNetworkError = network;
                op.Complete();
            });
            Engine.EndWork();
        }

        void Http(Uri uri)
        {
            HttpWebRequest req = WebRequest.CreateHttp(uri);
            req.Method = method;
            req.Timeout = req.ReadWriteTimeout = Timeout.Infinite;
            http = req;
            if (aborted) return;
            if (uploadData != null)
            {
                req.ContentType = uploadType;
                req.ContentLength = uploadData.Length;
                using (Stream s = req.GetRequestStream()) s.Write(uploadData, 0, uploadData.Length);
            }
            HttpWebResponse res;
            try { res = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Status == WebExceptionStatus.ProtocolError && e.Response != null) { res = (HttpWebResponse)e.Response; }
            code = (int)res.StatusCode;
            using (res)
            using (Stream body = res.GetResponseStream())
                Receive(body, res.ContentLength);
        }

        void ReadFile(string path)
        {
            using (var f = new FileStream(path, FileMode.Open, FileAccess.Read)) Receive(f, f.Length);
        }

        void Receive(Stream body, long length)
        {
            var buf = new byte[16384];
            long got = 0;
            int n;
            while (!aborted && (n = body.Read(buf, 0, buf.Length)) > 0)
            {
                downloadHandler?.ReceiveData(buf, n);
                got += n;
                if (length > 0) progress = Math.Min(1f, (float)((double)got / length));
            }
        }
    }

    public abstract class DownloadHandler : IDisposable
    {
        internal abstract void ReceiveData(byte[] data, int length);
        internal virtual void Done(bool complete, bool aborted) { }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream buffer = new MemoryStream();

        internal override void ReceiveData(byte[] data, int length) { lock (buffer) buffer.Write(data, 0, length); }

        public byte[] data { get { lock (buffer) return buffer.ToArray(); } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    /// <summary>Writes the body to a file as it arrives (creating its folder); an aborted download's file is removed when asked.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        FileStream file;

        public DownloadHandlerFile(string path) { this.path = path; }

        public bool removeFileOnAbort { get; set; }

        void Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            file = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        internal override void ReceiveData(byte[] data, int length)
        {
            lock (this)
            {
                if (file == null) Open();
                file.Write(data, 0, length);
            }
        }

        internal override void Done(bool complete, bool aborted)
        {
            lock (this)
            {
                if (file == null && complete) Open();
                Dispose();
                if (aborted && removeFileOnAbort && File.Exists(path)) File.Delete(path);
            }
        }

        public override void Dispose()
        {
            lock (this) { file?.Dispose(); file = null; }
        }
    }
}
