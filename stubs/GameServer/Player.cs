// Stand-in for the game's server: a player's state (the account and the game data, as the client reads them) and the
// rules that change it (resources, items and inventories, characters and their experience, prizes, statistics and
// the quests that follow them). Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        sealed class Player
        {
            int nextId;

            public Player(JObject user, JObject dynamic)
            {
                User = user;
                Dynamic = dynamic;
            }

            public JObject User { get; set; }
            public JObject Dynamic { get; set; }

            // The data as the client has it, from the last answer (none after a login: the next answer has it all).
            public JObject Sent { get; set; }
            public string Id { get { return (string)User["id_user"]; } }
            public string Nick { get { return (string)User["nick"]; } }

            // What only the server keeps: the battle started and not ended, the arena rivals' data, today's counts.
            public JObject Battle;
            public readonly Dictionary<string, JObject> Rivals = new Dictionary<string, JObject>();
            public int InvitesDay, Invites, GiftDay, VideosHour;

            public JObject Part(string name)
            {
                if (!(Dynamic[name] is JObject part)) Dynamic[name] = part = new JObject();
                return part;
            }

            public JObject Entry(string part, string id)
            {
                return id == null ? null : Part(part)[id] as JObject;
            }

            public string NewId(string prefix)
            {
                string id;
                do id = prefix + "_" + Id + "_" + ++nextId; while (Part("items")[id] != null || Part("characters")[id] != null || Part("inventories")[id] != null);
                return id;
            }

            // ---- resources ----

            public int Resource(string resource)
            {
                return (int?)User["resources"]?[resource] ?? 0;
            }

            public void AddResource(string resource, int amount)
            {
                if (!(User["resources"] is JObject resources)) User["resources"] = resources = new JObject();
                resources[resource] = Resource(resource) + amount;
                if (amount > 0) AddStatistic("EARNED_" + resource, amount);
            }

            public void Spend(string resource, int amount, int errorCode)
            {
                if (amount <= 0 || string.IsNullOrEmpty(resource) || resource == "none") return;
                if (Resource(resource) < amount) throw new Refused(errorCode);
                AddResource(resource, -amount);
            }

            // ---- items and inventories ----

            public JObject ItemOfTemplate(string template)
            {
                return Part("items").Properties().Select(p => (JObject)p.Value).FirstOrDefault(i => (string)i["templateId"] == template);
            }

            public void SpendItem(string template, int amount, int missingCode, int notEnoughCode)
            {
                JObject item = ItemOfTemplate(template);
                if (item == null) throw new Refused(missingCode);
                if ((int)item["quantity"] < amount) throw new Refused(notEnoughCode);
                item["quantity"] = (int)item["quantity"] - amount;
            }

            // Adds to the item of that template already kept (when it stacks), or as new items in the inventory their
            // kind goes to.
            public JObject AddItem(string template, int quantity)
            {
                JObject itemTemplate = ItemTemplate(template);
                JObject item = ItemOfTemplate(template);
                if (item != null && (int?)itemTemplate?["stack_size"] > 1)
                {
                    item["quantity"] = (int)item["quantity"] + quantity;
                    return item;
                }
                int each = (int?)itemTemplate?["stack_size"] > 1 ? quantity : 1;
                for (int made = 0; made < quantity; made += each)
                {
                    string inventory = InventoryFor(template, itemTemplate);
                    int position = FreePosition(inventory);
                    item = new JObject { ["id"] = NewId("it"), ["templateId"] = template, ["quantity"] = each, ["level"] = 0, ["position"] = position };
                    Part("items")[(string)item["id"]] = item;
                    if (position >= 0) ((JArray)Part("inventories")[inventory]["slots"]).Add(new JObject { ["position"] = position, ["item"] = item["id"] });
                }
                return item;
            }

            public void RemoveItem(string id)
            {
                Part("items").Remove(id);
                foreach (JProperty inventory in Part("inventories").Properties())
                {
                    var slots = (JArray)inventory.Value["slots"];
                    foreach (JToken slot in slots.Where(s => (string)s["item"] == id).ToList()) slot.Remove();
                }
            }

            public JObject InventoryOfItem(string id)
            {
                return Part("inventories").Properties().Select(p => (JObject)p.Value).FirstOrDefault(i => i["slots"].Any(s => (string)s["item"] == id));
            }

            // Fragments and rings have their inventories; other items go to the first of the player's own inventories
            // (not a character's) whose slot groups take the item's category.
            string InventoryFor(string template, JObject itemTemplate)
            {
                if (template.StartsWith("fragment_")) return "FRAGMENTS";
                if (Static("ringsDefinition", template) != null) return "RINGS";
                string category = (string)itemTemplate?["categories"]?.FirstOrDefault();
                foreach (JProperty inventory in data["inventories"].Cast<JProperty>())
                    if (Part("inventories")[inventory.Name] != null && inventory.Value["slot_groups"].Any(g => (string)g == category)) return inventory.Name;
                return "CRAFTING";
            }

            public int FreePosition(string inventory)
            {
                JObject kept = Entry("inventories", inventory);
                if (kept == null) return -1;
                int size = (int?)Static("inventories", (string)kept["templateId"])?["size"]?.First() ?? 0;
                var taken = new HashSet<int>(kept["slots"].Select(s => (int)s["position"]));
                for (int position = 0; position < size; position++)
                    if (!taken.Contains(position)) return position;
                return -1;
            }

            // ---- characters ----

            // A character is kept under its template's id (the game looks characters up by it), with its slots'
            // inventory (its slot items, not improved) first and its rings' inventory.
            public JObject NewCharacter(string template)
            {
                string id = template;
                var inventories = new JArray();
                foreach (string kind in new[] { "SLOTS", "RINGS" })
                {
                    string inventory = id + "_" + kind;
                    Part("inventories")[inventory] = new JObject { ["id"] = inventory, ["templateId"] = kind == "RINGS" ? "EQUIPED_RINGS" : "SLOTS", ["slots"] = new JArray() };
                    inventories.Add(inventory);
                }
                JArray slotItems = (JArray)Static("characters", template)["slot_items"] ?? new JArray();
                for (int position = 0; position < slotItems.Count; position++)
                {
                    var item = new JObject { ["id"] = NewId("it"), ["templateId"] = slotItems[position], ["quantity"] = 1, ["level"] = 0, ["position"] = position };
                    Part("items")[(string)item["id"]] = item;
                    ((JArray)Part("inventories")[id + "_SLOTS"]["slots"]).Add(new JObject { ["position"] = position, ["item"] = item["id"] });
                }
                var skills = new JArray(Static("characters", template)["skills"].Select(s => new JObject { ["id"] = s, ["level"] = 0, ["tier"] = "TIER_1" }));
                var character = new JObject
                {
                    ["id"] = id, ["templateId"] = template, ["level"] = 0, ["xp"] = 0, ["inventories"] = inventories,
                    ["TowerNextAvailableTime"] = 0, ["skills"] = skills
                };
                Part("characters")[id] = character;
                return character;
            }

            public JObject MainCharacter
            {
                get { return Entry("characters", (string)Dynamic["main_character"]); }
            }

            // Experience by level: the template's experience_required, from the first to the last value along its
            // curve, as the client shows it; the main character's levels give the player leveling's rewards.
            public void AddExperience(JObject character, int experience)
            {
                JObject template = Static("characters", (string)character["templateId"]);
                int level = (int)character["level"], xp = (int)character["xp"] + experience, maxLevel = (int)template["max_level"];
                JArray curve = (JArray)data["leveling"][(string)template["exp_curve"]]["curve"];
                while (level + 1 < maxLevel)
                {
                    int step = Math.Max(0, Math.Min(curve.Count - 1, (level + 1) * curve.Count / maxLevel));
                    int a = (int)template["experience_required"][0], b = (int)template["experience_required"][1];
                    int required = (int)(a + (b - a) * (float)curve[step]);
                    if (xp < required) break;
                    xp -= required;
                    level++;
                    if (character == MainCharacter) GivePlayerLevel(level + 1);
                }
                character["level"] = level;
                character["xp"] = xp;
            }

            void GivePlayerLevel(int level)
            {
                JObject rewards = Static("playerLeveling", "LEVEL_" + level);
                if (rewards == null) return;
                for (int i = 0; i < rewards["resources"].Count(); i++) AddResource((string)rewards["resources"][i], (int)rewards["amounts"][i]);
                for (int i = 0; i < rewards["items"].Count(); i++) AddItem((string)rewards["items"][i], (int)rewards["item_amounts"][i]);
            }

            // ---- prizes ----

            // Gives an amount of a resource, a character (fragments of it when the player has one already), or an
            // item, ring or fragments, and tells it as the client reads a prize.
            public JObject Give(string what, int amount, bool highlight = false)
            {
                string type, nativeType;
                if (data["resources"][what] != null)
                {
                    AddResource(what, amount);
                    type = nativeType = "resource";
                }
                else if (Static("characters", what) != null)
                {
                    if (Part("characters")[what] != null || Part("characters").Properties().Any(c => (string)c.Value["templateId"] == what))
                    {
                        amount = Math.Max(1, (int)Static("characters", what)["fragments_to_invoke"] / 3);
                        return Give("fragment_" + what, amount, highlight);
                    }
                    for (int i = 0; i < amount; i++) NewCharacter(what);
                    type = "character";
                    nativeType = "character";
                }
                else if (ItemTemplate(what) != null)
                {
                    AddItem(what, amount);
                    bool fragment = what.StartsWith("fragment_");
                    type = fragment ? "character_fragment" : "item";
                    nativeType = fragment ? "fragment" : Static("ringsDefinition", what) != null ? "ring" : "item";
                }
                else throw new Refused(InvalidRequest);
                return new JObject { ["Type"] = type, ["nativeType"] = nativeType, ["json"] = what, ["value"] = amount, ["highlight"] = highlight };
            }

            // ---- statistics and quests ----

            // A statistic grows, and so does the progress of the quests that count it.
            public void AddStatistic(string id, int amount)
            {
                JObject statistic = Entry("statistics", id);
                if (statistic == null) Part("statistics")[id] = statistic = new JObject { ["id"] = id, ["value"] = 0 };
                statistic["value"] = (int)statistic["value"] + amount;
                foreach (JObject quest in Part("quests").Properties().Select(p => (JObject)p.Value))
                {
                    JObject template = Static("quests", (string)quest["template_id"]);
                    if (template == null || (bool?)quest["is_claimed"] == true) continue;
                    var goals = template["goal_statistic"].Select(g => (string)g).ToList();
                    if (!goals.Contains(id)) continue;
                    var progress = new JArray();
                    var visual = new JArray();
                    bool completed = true;
                    for (int i = 0; i < goals.Count; i++)
                    {
                        int goal = (int)template["goal_value"][i];
                        int value = Math.Min(goal, ((int?)quest["progress"]?[i] ?? 0) + (goals[i] == id ? amount : 0));
                        progress.Add(value);
                        visual.Add(value + "/" + goal);
                        completed &= value >= goal;
                    }
                    quest["progress"] = progress;
                    quest["visual_progress"] = visual;
                    quest["is_completed"] = completed;
                }
            }
        }

        static JObject ItemTemplate(string template)
        {
            return Static("items", template) ?? Static("ringsDefinition", template);
        }
    }
}
