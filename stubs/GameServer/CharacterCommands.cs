// Stand-in for the game's server: characters (recruited from fragments, evolved) and their skills. The costs are the
// ones the client checks and takes before calling, so the player's data the server answers agrees with it. Written
// for this project.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        static void RegisterCharacters()
        {
            Commands["CharacterService/InvokeCharacter"] = InvokeCharacter;
            Commands["CharacterService/Evolve"] = Evolve;
            Commands["Skills/Improve"] = ImproveSkill;
        }

        // A character is recruited with its fragments and the invocation's resources.
        static JObject InvokeCharacter(Request r)
        {
            string template = r.Text("id");
            JObject character = Static("characters", template);
            if (character == null || r.Player.Entry("characters", template) != null) throw new Refused(InvalidRequest);
            foreach (string item in character["evolution_items"].Select(i => (string)i).Where(i => i != "none"))
                r.Player.SpendItem(item, (int)character["fragments_to_invoke"], ItemsNoQuantity, ItemsNoQuantity);
            for (int i = 0; i < character["invocation_resources"].Count(); i++)
                r.Player.Spend((string)character["invocation_resources"][i], (int)character["invocation_amount"][i], CharacterNoResources);
            r.Player.NewCharacter(template);
            r.Player.AddStatistic("SUMMONS", 1);
            return new JObject { ["message"] = template };
        }

        // A character at its last level becomes its evolution target, for its evolution items and resources.
        static JObject Evolve(Request r)
        {
            JObject character = r.Player.Entry("characters", r.Text("id"));
            if (character == null) throw new Refused(CharacterInvalidInstanceId);
            JObject template = Static("characters", (string)character["templateId"]);
            string target = (string)template["evolution_target"];
            if (string.IsNullOrEmpty(target) || target.ToLower() == "none" || Static("characters", target) == null) throw new Refused(CharacterMaxRarityReached);
            if ((int)character["level"] + 1 < (int)template["max_level"]) throw new Refused(CharacterMaxLevelNeeded);
            for (int i = 0; i < template["evolution_items"].Count(); i++)
                if ((string)template["evolution_items"][i] != "none")
                    r.Player.SpendItem((string)template["evolution_items"][i], (int)template["evolution_quantity"][i], ItemsNoQuantity, ItemsNoQuantity);
            for (int i = 0; i < template["evolution_resources"].Count(); i++)
                r.Player.Spend((string)template["evolution_resources"][i], (int)template["evolution_amount"][i], CharacterNoResources);
            character["templateId"] = target;
            return null;
        }

        // A skill's next level costs the items of its tier (ELEMENT stands for the character's element).
        static JObject ImproveSkill(Request r)
        {
            JObject character = r.Player.Entry("characters", r.Text("characterId"));
            if (character == null) throw new Refused(CharacterInvalidInstanceId);
            JObject skill = character["skills"].Cast<JObject>().FirstOrDefault(s => (string)s["id"] == r.Text("dynamicId"));
            JObject template = Static("skills", (string)skill?["id"]);
            if (template == null) throw new Refused(SkillsNotUpgradable);
            JArray tiers = (JArray)template["level_up_tiers"];
            JObject cost = tiers.Count == 0 ? null : Static("skillCosts", (string)tiers[Math.Max(0, Math.Min((int)skill["level"], tiers.Count - 1))]);
            if (cost == null) throw new Refused(SkillsNotUpgradable);
            string element = (string)Static("characters", (string)character["templateId"])["element"];
            for (int i = 0; i < cost["resources"].Count(); i++)
            {
                string item = ((string)cost["resources"][i]).Replace("ELEMENT", element);
                r.Player.SpendItem(item, i < cost["amount"].Count() ? (int)cost["amount"][i] : int.MaxValue, SkillsSourceItemNotFound, SkillResourceNoQuantity);
            }
            skill["level"] = (int)skill["level"] + 1;
            skill["tier"] = "TIER-" + skill["level"];
            return null;
        }
    }
}
