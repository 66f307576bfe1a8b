// Stand-in for the game's server (Zaltanix' own backend, which cannot be had): an HTTP server on 127.0.0.1 that keeps
// each player's state in memory and answers every command the client posts (a JSON object of parameters) with the
// JSON object the client reads: the error code, the server's time, the player's account and the part of the player's
// data the command changed, and what the command gives. Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        // The codes the client checks (zaltanix.ErrorCodes).
        public const int None = 0, InvalidSession = 2, InvalidRequest = 3, NotEnoughResources = 4, PurchaseNotPaid = 5;
        public const int UsedOrInvalidNick = 101, UserAlreadyHasNick = 102, SocialNetworkLinkDoesNotExist = 103;
        public const int CharacterInvalidInstanceId = 201, CharacterMaxLevelNeeded = 203, CharacterMaxRarityReached = 204, CharacterNoResources = 205;
        public const int ItemsInvalidInstanceId = 301, ItemsInvalidOperation = 302, ItemsNoQuantity = 303, ItemsSourceItemNotFound = 304;
        public const int ItemsCraftingInsufficientItems = 305, ItemsCraftingNotEnoughResources = 306;
        public const int SkillsNotUpgradable = 401, SkillsSourceItemNotFound = 402, SkillResourceNoQuantity = 403;
        public const int BuildingsInvalidOperation = 501, BuildingsNotEnoughResources = 502, BuildingsNotFinished = 503;
        public const int FriendsMaxFriendsReached = 1501, FriendsTodayMaxFriendsReached = 1507;

        // The store's purchases are not paid here: a test may set this to have them paid.
        public static bool PurchasesPaid;

        // The dynamic model's parts that the client merges by entry (an entry sent as null is removed); the other
        // parts are sent whole when they change.
        static readonly HashSet<string> MergedParts = new HashSet<string>
        {
            "players", "characters", "items", "buildings", "inventories", "progress", "quests", "questGroups", "statistics",
            "sales", "incremental_sales", "merchant_shops", "bosses", "ItemRings", "customSales"
        };

        static readonly HashSet<string> WithoutSession = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "User/Login", "GeoIp" };
        static readonly Dictionary<string, Func<Request, JObject>> Commands = new Dictionary<string, Func<Request, JObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        static readonly Dictionary<string, Player> Sessions = new Dictionary<string, Player>();
        static readonly Dictionary<string, List<string>> ChatHistory = new Dictionary<string, List<string>>();
        static readonly object Gate = new object();
        static readonly Random Dice = new Random();
        static HttpListener listener;
        static Thread thread;
        static JObject data;
        static JObject newPlayer;
        static int nextPlayer;

        public static int Port { get; private set; }

        /// <summary>Starts answering on http://127.0.0.1:port/, with the game data of dataFolder (its Static/*.json and NewPlayer.json).</summary>
        public static void Start(int port, string dataFolder)
        {
            lock (Gate)
            {
                if (listener != null) throw new InvalidOperationException("The game server is already started on port " + Port);
                data = new JObject();
                foreach (string file in Directory.GetFiles(Path.Combine(dataFolder, "Static"), "*.json").OrderBy(f => f))
                    data.Merge(JObject.Parse(File.ReadAllText(file)));
                newPlayer = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "NewPlayer.json")));
                if (Commands.Count == 0) Register();
                var starting = new HttpListener();
                starting.Prefixes.Add("http://127.0.0.1:" + port + "/");
                starting.Start();
                listener = starting;
                Port = port;
                thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
                thread.Start(listener);
                Log("listening on 127.0.0.1:" + port);
            }
        }

        /// <summary>Stops answering and forgets every player (and that purchases were paid).</summary>
        public static void Stop()
        {
            HttpListener stopping;
            lock (Gate)
            {
                stopping = listener;
                listener = null;
                Players.Clear();
                Sessions.Clear();
                ChatHistory.Clear();
                PaidTransactions.Clear();
                PurchasesPaid = false;
                nextPlayer = 0;
            }
            if (stopping == null) return;
            stopping.Close();
            thread.Join();
            Log("stopped");
        }

        static void Listen(object state)
        {
            var own = (HttpListener)state;
            while (own.IsListening)
            {
                HttpListenerContext context;
                try { context = own.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Log("failed answering " + context.Request.Url.AbsolutePath + ": " + e); }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string command = context.Request.Url.AbsolutePath.Trim('/');
            JObject answer;
            int status = 200;
            try { answer = Execute(command, string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body), context.Request.RemoteEndPoint.Address.ToString()); }
            catch (Newtonsoft.Json.JsonException) { answer = Failure(InvalidRequest); }
            catch (Refused refused) { answer = Failure(refused.ErrorCode); }
            catch (Exception e)
            {
                Log(command + " failed: " + e);
                answer = Failure(InvalidRequest);
                status = 500;
            }
            Log(command + " -> " + (int)answer["errorCode"]);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // Runs a command on the player of the session; a refused command leaves the player as it was. The answer has
        // the player's data as it changed since the player's last answer (other players' commands change it too).
        static JObject Execute(string command, JObject parameters, string address)
        {
            lock (Gate)
            {
                Func<Request, JObject> handler;
                if (!Commands.TryGetValue(command, out handler)) return Failure(InvalidRequest);
                Player player = null;
                if (!WithoutSession.Contains(command) && !Sessions.TryGetValue((string)parameters["session"] ?? "", out player))
                    return Failure(InvalidSession);
                var request = new Request(parameters, player, Now(), address);
                JObject user = player?.User.DeepClone() as JObject, dynamic = player?.Dynamic.DeepClone() as JObject;
                JObject given;
                try { given = handler(request) ?? new JObject(); }
                catch (Exception)
                {
                    if (player != null)
                    {
                        player.User = user;
                        player.Dynamic = dynamic;
                    }
                    throw;
                }
                var answer = new JObject { ["errorCode"] = None, ["server_time"] = request.Now };
                if (request.Player != null)
                {
                    answer["player"] = request.Player.User.DeepClone();
                    answer["dynamicData"] = request.Player.Sent == null ? request.Player.Dynamic.DeepClone() : Changes(request.Player.Sent, request.Player.Dynamic);
                    request.Player.Sent = (JObject)request.Player.Dynamic.DeepClone();
                }
                foreach (JProperty part in given.Properties()) answer[part.Name] = part.Value;
                return answer;
            }
        }

        static JObject Failure(int errorCode)
        {
            return new JObject { ["errorCode"] = errorCode, ["server_time"] = Now() };
        }

        static JObject Changes(JObject before, JObject after)
        {
            var changes = new JObject();
            foreach (JProperty part in after.Properties())
            {
                JToken old = before[part.Name];
                if (JToken.DeepEquals(old, part.Value)) continue;
                if (MergedParts.Contains(part.Name) && old is JObject oldEntries && part.Value is JObject entries)
                {
                    var changed = new JObject();
                    foreach (JProperty entry in entries.Properties())
                        if (!JToken.DeepEquals(oldEntries[entry.Name], entry.Value)) changed[entry.Name] = entry.Value.DeepClone();
                    foreach (JProperty entry in oldEntries.Properties())
                        if (entries[entry.Name] == null) changed[entry.Name] = JValue.CreateNull();
                    changes[part.Name] = changed;
                }
                else changes[part.Name] = part.Value.DeepClone();
            }
            return changes;
        }

        static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static void Log(string message)
        {
            Console.WriteLine("GameServer: " + message);
        }

        // The static data's entry of an id in a part (characters, items, zoneLevels, ...), or null.
        static JObject Static(string part, string id)
        {
            return id == null ? null : data[part]?[id] as JObject;
        }

        static void Register()
        {
            RegisterUser();
            RegisterBattles();
            RegisterCharacters();
            RegisterItems();
            RegisterBuildings();
            RegisterShop();
            RegisterSocial();
        }

        sealed class Refused : Exception
        {
            public Refused(int errorCode) : base("refused with " + errorCode) { ErrorCode = errorCode; }
            public int ErrorCode { get; }
        }

        // A command's parameters (sent as strings, or arrays), its player and the server's time.
        sealed class Request
        {
            public Request(JObject parameters, Player player, int now, string address)
            {
                Parameters = parameters;
                Player = player;
                Now = now;
                Address = address;
            }

            public JObject Parameters { get; }
            public Player Player { get; set; }
            public int Now { get; }
            public string Address { get; }

            public string Text(string name)
            {
                string value = Optional(name);
                if (string.IsNullOrEmpty(value)) throw new Refused(InvalidRequest);
                return value;
            }

            public string Optional(string name)
            {
                JToken value = Parameters[name];
                return value == null || value.Type == JTokenType.Null ? null : value.ToString();
            }

            public int Number(string name)
            {
                int value;
                if (!int.TryParse(Text(name), out value)) throw new Refused(InvalidRequest);
                return value;
            }

            // The client's time of the operation (it follows the server's clock): within the last minutes, or now.
            public int Time()
            {
                int time;
                return int.TryParse(Optional("time") ?? Optional("Time"), out time) && time <= Now && time > Now - 300 ? time : Now;
            }

            public List<string> List(string name)
            {
                JToken value = Parameters[name];
                if (value is JArray array) return array.Select(v => (string)v).ToList();
                return Text(name).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
