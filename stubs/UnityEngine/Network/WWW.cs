// Stand-in for Unity's UnityEngine.WWW and WWWForm: a real HTTP POST of the form fields, yieldable in a
// coroutine. WWW.HostMap rewrites a host name the code uses to a loopback "host:port" (over plain
// http); a host not in the map is never contacted and the request fails at once. A coroutine that
// yields it resumes on the next frame, which waits for the answer, so runs do not depend on timing.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, int i) { fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString())); }
    }

    public class WWW : CustomYieldInstruction
    {
        // Host name as the code names it -> loopback "127.0.0.1:PORT" that stands for it.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task<HttpResponseMessage> request;
        readonly int startFrame;
        string body = "";
        string failure;
        bool finished;

        public WWW(string url, WWWForm form)
        {
            startFrame = Engine.frame;
            Uri uri = new Uri(url);
            string target;
            if (!HostMap.TryGetValue(uri.Host, out target))
            {
                failure = "Cannot resolve destination host";
                finished = true;
                return;
            }
            request = client.PostAsync("http://" + target + uri.PathAndQuery, new FormUrlEncodedContent(form.fields));
        }

        public string text
        {
            get
            {
                Finish();
                return body;
            }
        }

        public string error
        {
            get
            {
                Finish();
                return failure;
            }
        }

        public override bool keepWaiting
        {
            get
            {
                // Never within the frame that made it, as a real request never answers that soon.
                if (Engine.frame == startFrame)
                    return true;
                Finish();
                return false;
            }
        }

        void Finish()
        {
            if (finished)
                return;
            finished = true;
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                    body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                else
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.GetBaseException().Message;
            }
        }
    }
}
