// Stand-in for the Unity 4 engine: WWW (no network here; a request goes to the in-process handler registered for its host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly Dictionary<string, Action<WWW>> handlers = new Dictionary<string, Action<WWW>>();

        public string url { get; private set; }
        internal byte[] postData { get; private set; }
        internal Hashtable headers { get; private set; }
        public string text { get; internal set; }
        public string error { get; internal set; }
        public bool isDone { get; private set; }
        public byte[] bytes { get { return text == null ? new byte[0] : Encoding.UTF8.GetBytes(text); } }

        internal static void RegisterHandler(string host, Action<WWW> handler) { handlers[host] = handler; }
        internal static void ClearHandlers() { handlers.Clear(); }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            this.postData = postData;
            this.headers = headers ?? new Hashtable();
            Action<WWW> handler;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && handlers.TryGetValue(uri.Host, out handler))
            {
                try
                {
                    handler(this);
                }
                catch (Exception ex)
                {
                    error = "500 Internal Server Error: " + ex.Message;
                }
            }
            else
                error = "couldn't connect to host";
            // The handler has already run inside the constructor, so the request is finished when
            // it returns, whereas Unity's WWW completes later and callers usually yield on it.
            isDone = true;
        }
    }
}
