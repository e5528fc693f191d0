// Stand-in for the game's switch server (SwitchingState.aspx): an HttpListener on a free loopback
// port that answers each POST with the switches of a JSON file, sent as a JSON string holding that
// JSON text, as the real server does. The file is read at each request. Posted form bodies are kept
// (SwitchServer.Posts, emptied by Start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

public static class SwitchServer
{
    static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static HttpListener listener;

    // Each posted form body, e.g. "gameid=1024&platid=1117&versionnumber=1100".
    public static readonly List<string> Posts = new List<string>();

    public static int Start(string jsonFile)
    {
        Stop();
        lock (Posts)
            Posts.Clear();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        HttpListener current = listener;
        Task.Run(() => Serve(current, Path.GetFullPath(jsonFile)));
        return port;
    }

    public static void Stop()
    {
        if (listener == null)
            return;
        listener.Close();
        listener = null;
    }

    static async Task Serve(HttpListener server, string jsonFile)
    {
        while (server.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await server.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            HttpListenerResponse response = context.Response;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                string form = reader.ReadToEnd();
                lock (Posts)
                    Posts.Add(form);
            }
            byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(File.ReadAllText(jsonFile), plain));
            response.ContentType = "application/json; charset=utf-8";
            response.OutputStream.Write(answer, 0, answer.Length);
            response.Close();
        }
    }
}
