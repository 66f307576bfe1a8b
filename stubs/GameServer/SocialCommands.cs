// Stand-in for the game's server: friends (requests through the inbox, daily gifts), the inbox, quests and the chat
// rooms' history, among the players this server keeps. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        const int MessageSeconds = 7 * 24 * 3600;
        const int ChatHistoryLength = 50;

        static void RegisterSocial()
        {
            Commands["Friends/Invite"] = InviteFriend;
            Commands["Friends/Accept"] = r =>
            {
                Player other = FriendRequest(r);
                int max = (int)data["configuration"]["max_friends_allowed"];
                if (Friends(r.Player).Count >= max || Friends(other).Count >= max) throw new Refused(FriendsMaxFriendsReached);
                Friends(r.Player)[other.Nick] = FriendOf(other, r.Now);
                Friends(other)[r.Player.Nick] = FriendOf(r.Player, r.Now);
                return null;
            };
            Commands["Friends/Cancel"] = r =>
            {
                FriendRequest(r);
                return null;
            };
            Commands["Friends/Remove"] = r =>
            {
                foreach (string nick in r.List("nicks"))
                {
                    Friends(r.Player).Remove(nick);
                    Player other = PlayerOfNick(nick);
                    if (other != null) Friends(other).Remove(r.Player.Nick);
                }
                return null;
            };
            Commands["Friends/Refresh"] = r =>
            {
                JObject friends = Friends(r.Player);
                foreach (JProperty friend in friends.Properties().ToList())
                {
                    Player other = PlayerOfNick(friend.Name);
                    if (other == null) friend.Remove();
                    else friend.Value = FriendOf(other, r.Now, (bool?)friend.Value["today_gifted"] == true && r.Player.GiftDay == r.Now / 86400);
                }
                Suggest(r.Player, r.Now);
                return null;
            };
            Commands["Friends/SendGift"] = r =>
            {
                string nick = r.Text("nick");
                JObject friend = Friends(r.Player)[nick] as JObject;
                Player other = PlayerOfNick(nick);
                int today = r.Now / 86400;
                if (r.Player.GiftDay != today)
                {
                    foreach (JProperty each in Friends(r.Player).Properties()) each.Value["today_gifted"] = false;
                    r.Player.GiftDay = today;
                }
                if (friend == null || other == null || (bool?)friend["today_gifted"] == true) throw new Refused(InvalidRequest);
                JObject configuration = (JObject)data["configuration"];
                var gift = new JArray();
                for (int i = 0; i < configuration["gift_resources"].Count(); i++)
                    gift.Add(new JObject
                    {
                        ["Type"] = "resource", ["nativeType"] = "resource", ["json"] = configuration["gift_resources"][i],
                        ["value"] = int.Parse((string)configuration["gift_values"][i]), ["highlight"] = false
                    });
                SendMessage(other, r.Player.Nick, "Claimable", "FRIEND_GIFT", gift, r.Now);
                friend["today_gifted"] = true;
                return null;
            };
            Commands["InBox/Refresh"] = r =>
            {
                JObject messages = Messages(r.Player);
                foreach (JProperty message in messages.Properties().ToList())
                    if ((int)message.Value["expiration"] <= r.Now) message.Remove();
                return null;
            };
            Commands["InBox/Claim"] = r =>
            {
                JObject message = Messages(r.Player)[r.Text("message_id")] as JObject;
                if (message == null || (string)message["type"] == "Friend") throw new Refused(InvalidRequest);
                var prizes = new JArray(message["body"]["loot"].Where(p => (string)p["json"] != "none").Select(p => r.Player.Give((string)p["json"], (int)p["value"])));
                message.Parent.Remove();
                return new JObject { ["prizes"] = prizes };
            };
            Commands["InBox/Delete"] = r =>
            {
                JObject message = Messages(r.Player)[r.Text("message_id")] as JObject;
                if (message == null) throw new Refused(InvalidRequest);
                message.Parent.Remove();
                return null;
            };
            Commands["Quests/Claim"] = r =>
            {
                JObject group = r.Player.Entry("questGroups", r.Text("quest_group"));
                JObject quest = r.Player.Entry("quests", r.Text("quest"));
                if (group == null || quest == null || !group["quests"].Any(q => (string)q == r.Text("quest"))) throw new Refused(InvalidRequest);
                if ((bool?)quest["is_completed"] != true || (bool?)quest["is_claimed"] == true) throw new Refused(InvalidRequest);
                JObject template = Static("quests", (string)quest["template_id"]);
                var prizes = new JArray();
                for (int i = 0; i < template["reward_resource"].Count(); i++)
                    prizes.Add(r.Player.Give((string)template["reward_resource"][i], (int)template["reward_amount"][i]));
                if (r.Player.MainCharacter != null) r.Player.AddExperience(r.Player.MainCharacter, (int?)template["xp"] ?? 0);
                quest["is_claimed"] = true;
                // a claimed quest leaves its group (the menus show a group's quests still to do or claim)
                group["quests"] = new JArray(group["quests"].Where(q => (string)q != r.Text("quest")));
                return new JObject { ["prizes"] = prizes };
            };
            Commands["Quests/Refresh"] = RefreshQuests;
            Commands["Chat/AddMessage"] = r =>
            {
                string channel = r.Text("channel");
                List<string> history;
                if (!ChatHistory.TryGetValue(channel, out history)) ChatHistory[channel] = history = new List<string>();
                history.Add(r.Text("message"));
                if (history.Count > ChatHistoryLength) history.RemoveAt(0);
                return null;
            };
            Commands["Chat/GetHistory"] = r =>
            {
                List<string> history;
                ChatHistory.TryGetValue(r.Text("channel"), out history);
                return new JObject { ["chat_history"] = new JArray(history ?? new List<string>()) };
            };
        }

        static Player PlayerOfNick(string nick)
        {
            return Players.Values.FirstOrDefault(p => string.Equals(p.Nick, nick, StringComparison.OrdinalIgnoreCase));
        }

        static JObject Friends(Player player)
        {
            JObject friends = player.Part("friends");
            if (!(friends["friends"] is JObject byNick)) friends["friends"] = byNick = new JObject();
            return byNick;
        }

        static JObject Messages(Player player)
        {
            JObject inbox = player.Part("inbox");
            if (!(inbox["messages"] is JObject byId)) inbox["messages"] = byId = new JObject();
            return byId;
        }

        // Up to five other players, not friends yet, suggested to the player (with its data at login and on a refresh).
        static void Suggest(Player player, int now)
        {
            JObject friends = Friends(player);
            var suggested = new JObject(Players.Values.Where(p => p != player && friends[p.Nick] == null).Take(5).Select(p => new JProperty(p.Nick, FriendOf(p, now))));
            player.Dynamic["suggested_friends"] = new JObject { ["friends"] = suggested };
        }

        static JObject FriendOf(Player player, int now, bool todayGifted = false)
        {
            return new JObject
            {
                ["nick"] = player.Nick, ["avatar"] = player.User["avatar_character"], ["level"] = (int?)player.MainCharacter?["level"] ?? 0,
                ["last_connection"] = now, ["today_gifted"] = todayGifted
            };
        }

        static void SendMessage(Player to, string from, string type, string title, JArray loot, int now)
        {
            string id = "m_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Messages(to)[id] = new JObject
            {
                ["id"] = id, ["from"] = from, ["type"] = type, ["expiration"] = now + MessageSeconds,
                ["title"] = new JObject { ["text"] = title }, ["body"] = new JObject { ["text"] = new JObject { ["text"] = title + "_TEXT" }, ["loot"] = loot }
            };
        }

        // A request to a player by nick, up to the friends allowed and the requests a day.
        static JObject InviteFriend(Request r)
        {
            Player other = PlayerOfNick(r.Text("nick"));
            if (other == null || other == r.Player || Friends(r.Player)[other.Nick] != null) throw new Refused(InvalidRequest);
            JObject configuration = (JObject)data["configuration"];
            if (Friends(r.Player).Count >= (int)configuration["max_friends_allowed"]) throw new Refused(FriendsMaxFriendsReached);
            int today = r.Now / 86400;
            if (r.Player.InvitesDay != today)
            {
                r.Player.InvitesDay = today;
                r.Player.Invites = 0;
            }
            if (r.Player.Invites >= (int)configuration["max_friends_per_day"]) throw new Refused(FriendsTodayMaxFriendsReached);
            r.Player.Invites++;
            SendMessage(other, r.Player.Nick, "Friend", "FRIEND_REQUEST", new JArray(), r.Now);
            return null;
        }

        // The inbox's friend request from that nick, which is gone; the player who sent it.
        static Player FriendRequest(Request r)
        {
            JObject message = Messages(r.Player)[r.Text("message_id")] as JObject;
            Player other = PlayerOfNick(r.Text("nick"));
            if (message == null || (string)message["type"] != "Friend" || other == null || (string)message["from"] != other.Nick) throw new Refused(InvalidRequest);
            message.Parent.Remove();
            return other;
        }

        // A quest group whose time (its manager parameter, in hours) has run out starts again with every quest of its
        // template, not done.
        static JObject RefreshQuests(Request r)
        {
            foreach (JObject group in r.Player.Part("questGroups").Properties().Select(p => (JObject)p.Value))
            {
                int hours;
                JObject groupTemplate = Static("questGroups", (string)group["id"]);
                if (!int.TryParse((string)groupTemplate?["manager_parameter"], out hours) || r.Now < (int)group["started_time"] + hours * 3600)
                    continue;
                group["started_time"] = r.Now;
                var quests = new JArray();
                foreach (string templateId in groupTemplate["quests"].Select(q => (string)q))
                {
                    JObject template = Static("quests", templateId);
                    JObject quest = r.Player.Part("quests").Properties().Select(p => (JObject)p.Value).FirstOrDefault(q => (string)q["template_id"] == templateId);
                    if (template == null) continue;
                    if (quest == null)
                    {
                        string id = r.Player.NewId("q");
                        r.Player.Part("quests")[id] = quest = new JObject { ["id"] = id, ["template_id"] = templateId };
                    }
                    quest["progress"] = new JArray(template["goal_value"].Select(g => 0));
                    quest["visual_progress"] = new JArray(template["goal_value"].Select(g => "0/" + g));
                    quest["is_completed"] = false;
                    quest["is_claimed"] = false;
                    quests.Add(quest["id"]);
                }
                group["quests"] = quests;
            }
            return null;
        }
    }
}
