// Stand-in for the game's server: the player's account (login, with the players suggested as friends; nick, avatar, social link, Kongregate data) and
// progress. Written for this project.
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        static void RegisterUser()
        {
            Commands["User/Login"] = Login;
            Commands["GeoIp"] = r => new JObject { ["result"] = new JObject { ["ip"] = r.Address, ["country_code"] = "ZZ" } };
            Commands["User/SetKongData"] = r =>
            {
                r.Player.User["kongId"] = r.Text("kongId");
                r.Player.User["kongUserName"] = r.Optional("kongUserName") ?? "";
                return null;
            };
            Commands["User/ChangeNick"] = ChangeNick;
            Commands["User/ChangeAvatar"] = r =>
            {
                string avatar = r.Text("avatar");
                if (!r.Player.Part("characters").Properties().Any(c => ((string)c.Value["templateId"]).StartsWith(avatar))) throw new Refused(InvalidRequest);
                r.Player.User["avatar_character"] = avatar;
                return null;
            };
            Commands["User/CheckLink"] = r =>
            {
                string socialId = r.Text("social_id");
                if (!Players.Values.Any(p => (string)p.User["social_id"] == socialId)) throw new Refused(SocialNetworkLinkDoesNotExist);
                return null;
            };
            Commands["User/UpdateLink"] = r =>
            {
                string socialId = r.Text("social_id");
                if (r.Text("id_user") != r.Player.Id || Players.Values.Any(p => p != r.Player && (string)p.User["social_id"] == socialId)) throw new Refused(InvalidRequest);
                r.Player.User["social_id"] = socialId;
                r.Player.User["social_network"] = r.Optional("social_network");
                return null;
            };
            Commands["User/AllCharacters"] = r =>
            {
                r.Player.Sent?.Remove("characters");
                return null;
            };
            Commands["Progress/Set"] = r =>
            {
                string id = r.Text("chapter");
                r.Player.Part("progress")[id] = new JObject { ["id"] = id, ["currentLevel"] = r.Number("current_level") };
                return null;
            };
        }

        // The player of that id, or a new player from the new player's data; a new session each time.
        static JObject Login(Request r)
        {
            string id = r.Optional("id_user");
            Player player;
            if (string.IsNullOrEmpty(id) || !Players.TryGetValue(id, out player))
            {
                player = new Player((JObject)newPlayer["user"].DeepClone(), (JObject)newPlayer["dynamic"].DeepClone());
                id = "u" + ++nextPlayer;
                player.User["id_user"] = id;
                player.User["nick"] = Regex.Replace(player.Nick, "#.*$", "") + (1000 + nextPlayer);
                player.Part("statistics")["CREATE_USER_DATE"] = new JObject { ["id"] = "CREATE_USER_DATE", ["value"] = r.Now };
                player.Dynamic["towerCurrentSeason"] = r.Now;
                player.Dynamic["towerLastSeason"] = r.Now - TowerSeasonSeconds;
                player.Dynamic["towerNextSeason"] = r.Now + TowerSeasonSeconds;
                foreach (JObject group in player.Part("questGroups").Properties().Select(p => p.Value)) group["started_time"] = r.Now;
                foreach (JObject building in player.Part("buildings").Properties().Select(p => p.Value)) building["lastProductionTime"] = r.Now;
                foreach (JObject shop in player.Part("merchant_shops").Properties().Select(p => p.Value)) shop["last_refresh"] = r.Now;
                Players[id] = player;
                Log("new player " + id + " (" + player.Nick + ")");
            }
            else player.AddStatistic("NUM_SESSIONS", 1);
            if (r.Optional("country_code") != null) player.User["country_code"] = r.Optional("country_code");
            foreach (string old in Sessions.Where(s => s.Value == player).Select(s => s.Key).ToList()) Sessions.Remove(old);
            string session = System.Guid.NewGuid().ToString("N");
            Sessions[session] = player;
            r.Player = player;
            Suggest(player, r.Now);
            player.Sent = null;
            return new JObject { ["session"] = session };
        }

        // A new player's nick has no number; a chosen one is the name and a number (name#number), chosen once.
        static JObject ChangeNick(Request r)
        {
            string nick = r.Optional("nick") ?? "";
            if (!Regex.IsMatch(nick, "^[A-Za-z0-9_]{3,16}$")) throw new Refused(UsedOrInvalidNick);
            if (r.Player.Nick.Contains("#")) throw new Refused(UserAlreadyHasNick);
            int number = 1000;
            while (Players.Values.Any(p => p.Nick == nick + "#" + number)) number++;
            string before = r.Player.Nick;
            r.Player.User["nick"] = nick + "#" + number;
            // a friendship holds whatever the nick: the friends' lists carry the new one (the entry and its today_gifted)
            foreach (JObject friends in Players.Values.Select(Friends))
                if (friends[before] is JObject friend)
                {
                    friends.Remove(before);
                    friend["nick"] = r.Player.Nick;
                    friends[r.Player.Nick] = friend;
                }
            return null;
        }
    }
}
