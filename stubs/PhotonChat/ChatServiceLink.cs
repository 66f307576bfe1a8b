// Not a Photon API: the way to the one chat service that Photon runs for every player, between the hosts of one game
// server. The first host serves its LocalChatService on 127.0.0.1 over HTTP (Serve); a ChatClient that connects in a
// second host (after Reach) posts each operation there as a small JSON request (its id, its user, the operation and
// its arguments). There the operation runs on the service for the client's twin, a ChatClient standing for it, and
// the answer carries what the service delivered to the twin since the last request, which the client then takes as
// if the service were its own; its Service() asks each frame. EngineLoop.Reset stops it. Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    public static class ChatServiceLink
    {
        static readonly HttpClient http = new HttpClient();
        static readonly Dictionary<string, Twin> twins = new Dictionary<string, Twin>();
        static HttpListener listener;
        static Thread thread;

        static ChatServiceLink()
        {
            EngineLoop.onReset += Stop;
        }

        /// <summary>The address of the service of another host that clients connecting now reach, or null (this process's).</summary>
        internal static string Reached { get; private set; }

        /// <summary>Serves this process's chat service to the clients of other hosts on http://127.0.0.1:port/.</summary>
        public static void Serve(int port)
        {
            var starting = new HttpListener();
            starting.Prefixes.Add("http://127.0.0.1:" + port + "/");
            starting.Start();
            listener = starting;
            thread = new Thread(Listen) { IsBackground = true, Name = "ChatService" };
            thread.Start(listener);
            Debug.Log("Photon Chat (local service): serving the other hosts on 127.0.0.1:" + port);
        }

        /// <summary>Clients connecting from now on use the service that another host serves on the port.</summary>
        public static void Reach(int port)
        {
            Reached = "http://127.0.0.1:" + port + "/";
            Debug.Log("Photon Chat: port " + port + " in use: chatting through the service there");
        }

        static void Stop()
        {
            var stopping = listener;
            listener = null;
            Reached = null;
            if (stopping == null) return;
            stopping.Close();
            thread.Join();
            twins.Clear();
        }

        // Sends the operation of a client of another host's service (null: only asks what was delivered to it) and
        // hands the client what the service delivered; false for a client of this process's service.
        internal static bool Send(ChatClient client, string operation, params object[] args)
        {
            if (client.service == null) return false;
            var request = new JObject { ["client"] = client.id, ["user"] = client.UserId, ["operation"] = operation, ["args"] = JArray.FromObject(args) };
            var answer = http.PostAsync(client.service, new StringContent(request.ToString(), Encoding.UTF8, "application/json")).Result;
            foreach (JArray delivery in JArray.Parse(answer.Content.ReadAsStringAsync().Result))
            {
                switch ((string)delivery[0])
                {
                    case "Connected": client.Connected(); break;
                    case "Subscribed": client.Subscribed(delivery[1].ToObject<string[]>(), delivery[2].ToObject<bool[]>(), new List<KeyValuePair<string, object>>[delivery[1].Count()]); break;
                    case "Unsubscribed": client.Unsubscribed(delivery[1].ToObject<string[]>()); break;
                    case "Messages": client.Messages((string)delivery[1], delivery[2].Zip(delivery[3], (s, m) => new KeyValuePair<string, object>((string)s, Plain(m))).ToList()); break;
                    case "PrivateMessage": client.PrivateMessage((string)delivery[1], (string)delivery[2], Plain(delivery[3])); break;
                    case "StatusUpdate": client.StatusUpdate((string)delivery[1], (int)delivery[2], (bool)delivery[3], Plain(delivery[4])); break;
                    case "Error": client.Error((string)delivery[1]); break;
                }
            }
            return true;
        }

        // A message as Photon hands it over: a string or number as it is, an array as object[], an object as a dictionary.
        static object Plain(JToken token)
        {
            if (token is JArray array) return array.Select(Plain).ToArray();
            if (token is JObject entries) return entries.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
            return ((JValue)token).Value;
        }

        static void Listen(object state)
        {
            var own = (HttpListener)state;
            while (own.IsListening)
            {
                HttpListenerContext context;
                try { context = own.GetContext(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes(Answer(JObject.Parse(body)).ToString(Newtonsoft.Json.Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        // Runs a remote client's operation on the service for its twin and answers what was delivered to the twin.
        static JArray Answer(JObject request)
        {
            Twin twin;
            if (!twins.TryGetValue((string)request["client"], out twin)) twins[(string)request["client"]] = twin = new Twin();
            twin.client.AuthValues = new AuthenticationValues((string)request["user"]);
            string operation = (string)request["operation"];
            if (operation != null)
            {
                var method = typeof(LocalChatService).GetMethod(operation);
                var types = method.GetParameters().Skip(1).Select(p => p.ParameterType).ToList();
                var args = request["args"].Select((a, i) => types[i] == typeof(object) ? Plain(a) : a.ToObject(types[i]));
                method.Invoke(null, new object[] { twin.client }.Concat(args).ToArray());
            }
            twin.client.Service();
            var delivered = twin.delivered;
            twin.delivered = new JArray();
            return delivered;
        }

        // What the service delivers to a remote client, kept for the client's next request.
        sealed class Twin : IChatClientListener
        {
            public readonly ChatClient client;
            public JArray delivered = new JArray();

            public Twin() { client = new ChatClient(this); }

            void Keep(params object[] delivery) { delivered.Add(JArray.FromObject(delivery)); }

            public void DebugReturn(DebugLevel level, string message) { Keep("Error", message); }
            public void OnConnected() { Keep("Connected"); }
            public void OnDisconnected() { }
            public void OnChatStateChange(ChatState state) { }
            public void OnGetMessages(string channelName, string[] senders, object[] messages) { Keep("Messages", channelName, senders, messages); }
            public void OnPrivateMessage(string sender, object message, string channelName) { Keep("PrivateMessage", sender, channelName.Substring(client.UserId.Length + 1), message); }
            public void OnSubscribed(string[] channels, bool[] results) { Keep("Subscribed", channels, results); }
            public void OnUnsubscribed(string[] channels) { Keep("Unsubscribed", channels); }
            public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { Keep("StatusUpdate", user, status, gotMessage, message); }
        }
    }
}
