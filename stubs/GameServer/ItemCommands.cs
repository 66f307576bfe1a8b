// Stand-in for the game's server: items and rings (crafting, improving, selling, potions, moving them between
// inventory slots). Written for this project.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        static void RegisterItems()
        {
            Commands["Item/ImproveRing"] = ImproveRing;
            Commands["Item/SellRing"] = SellRings;
            Commands["Item/ConsumePotions"] = ConsumePotions;
            Commands["InventoryService/Move"] = Commands["InventoryService/Swap"] = MoveItem;
            Commands["InventoryService/Remove"] = r =>
            {
                if (r.Player.Entry("items", r.Text("item_id")) == null) throw new Refused(ItemsInvalidInstanceId);
                r.Player.RemoveItem(r.Text("item_id"));
                return null;
            };
            Commands["BuildingService/CraftItem"] = CraftItem;
            Commands["BuildingService/ImproveItem"] = ImproveItem;
        }

        // A ring's next level costs the gold of its improving cost at its level; the higher the level, the likelier
        // the improving fails (the gold is spent anyway).
        static JObject ImproveRing(Request r)
        {
            JObject ring = r.Player.Entry("items", r.Text("Id"));
            JObject template = Static("ringsDefinition", (string)ring?["templateId"]);
            if (template == null) throw new Refused(ItemsInvalidInstanceId);
            JArray costs = (JArray)template["improving_cost"];
            int level = (int)ring["level"];
            if (level >= costs.Count) throw new Refused(ItemsInvalidOperation);
            r.Player.Spend("gold", (int)costs[level], ItemsCraftingNotEnoughResources);
            bool improved = Dice.Next(costs.Count) < costs.Count - level;
            if (improved) ring["level"] = level + 1;
            return new JObject { ["Improved"] = improved };
        }

        // Rings sold give their sell price in gold, and are gone (from a character's equipped rings too).
        static JObject SellRings(Request r)
        {
            var rings = r.List("Id");
            int gold = 0;
            foreach (string id in rings)
            {
                JObject template = Static("ringsDefinition", (string)r.Player.Entry("items", id)?["templateId"]);
                if (template == null) throw new Refused(ItemsInvalidInstanceId);
                gold += (int)template["sell_price"];
            }
            foreach (string id in rings) r.Player.RemoveItem(id);
            r.Player.AddResource("gold", gold);
            return null;
        }

        // A potion gives a character the experience its stats say, once per potion drunk.
        static JObject ConsumePotions(Request r)
        {
            JObject potion = r.Player.Entry("items", r.Text("PotionID"));
            JObject character = r.Player.Entry("characters", r.Text("CharacterId"));
            int quantity = r.Number("QuantityToConsume");
            if (potion == null || character == null || quantity <= 0) throw new Refused(ItemsInvalidInstanceId);
            if ((int)potion["quantity"] < quantity) throw new Refused(ItemsNoQuantity);
            potion["quantity"] = (int)potion["quantity"] - quantity;
            JObject template = ItemTemplate((string)potion["templateId"]);
            int experience = 0;
            for (int i = 0; i < (template?["stats_modified"]?.Count() ?? 0); i++)
            {
                int value;
                if ((string)template["stats_modified"][i] == "XP" && int.TryParse((string)template["stats_modified_values"][i], out value)) experience += value * quantity;
            }
            if (experience > 0) r.Player.AddExperience(character, experience);
            return new JObject { ["Improved"] = experience > 0 };
        }

        // The item in a slot goes to another slot; an item already there takes the place the first one left.
        static JObject MoveItem(Request r)
        {
            JObject source = r.Player.Entry("inventories", r.Text("source_inventory"));
            JObject target = r.Player.Entry("inventories", r.Text("target_inventory"));
            if (source == null || target == null) throw new Refused(ItemsInvalidInstanceId);
            int from = r.Number("source_position"), to = r.Number("target_position");
            int size = (int?)Static("inventories", (string)target["templateId"])?["size"]?.First() ?? 0;
            JObject moved = source["slots"].Cast<JObject>().FirstOrDefault(s => (int)s["position"] == from);
            if (moved == null || to < 0 || to >= size) throw new Refused(ItemsInvalidOperation);
            JObject replaced = target["slots"].Cast<JObject>().FirstOrDefault(s => (int)s["position"] == to);
            moved.Remove();
            if (replaced != null && replaced != moved)
            {
                replaced.Remove();
                replaced["position"] = from;
                ((JArray)source["slots"]).Add(replaced);
            }
            moved["position"] = to;
            ((JArray)target["slots"]).Add(moved);
            return null;
        }

        // Crafting takes the template's crafting cost and materials times the quantity asked, and makes that quantity of the item.
        static JObject CraftItem(Request r)
        {
            string template = r.Text("staticItemId"), id = r.Text("dynamicItemId");
            JObject itemTemplate = Static("items", template);
            int quantity = r.Number("quantity");
            if (itemTemplate == null || quantity <= 0) throw new Refused(ItemsInvalidInstanceId);
            if (((string)itemTemplate["crafting_materials"][0]).ToLower().Contains("none")) throw new Refused(ItemsInvalidOperation);
            r.Player.Spend((string)itemTemplate["crafting_currency"], (int)itemTemplate["crafting_cost"] * quantity, ItemsCraftingNotEnoughResources);
            SpendMaterials(r.Player, itemTemplate, true, quantity);
            JObject item = r.Player.Entry("items", id);
            if (item == null)
            {
                string inventory = r.Optional("targetInventory") ?? "CRAFTING";
                int position = r.Player.FreePosition(inventory);
                item = new JObject { ["id"] = id, ["templateId"] = template, ["quantity"] = 0, ["level"] = 0, ["position"] = position };
                r.Player.Part("items")[id] = item;
                if (position >= 0) ((JArray)r.Player.Part("inventories")[inventory]["slots"]).Add(new JObject { ["position"] = position, ["item"] = id });
            }
            item["quantity"] = (int)item["quantity"] + quantity;
            return null;
        }

        // Improving an item takes its template's materials and raises it one level.
        static JObject ImproveItem(Request r)
        {
            JObject item = r.Player.Entry("items", r.Text("dynamicItemId"));
            JObject itemTemplate = Static("items", (string)item?["templateId"]);
            if (itemTemplate == null) throw new Refused(ItemsInvalidInstanceId);
            if (((string)itemTemplate["crafting_materials"][0]).ToLower().Contains("none")) throw new Refused(ItemsInvalidOperation);
            SpendMaterials(r.Player, itemTemplate, false, 1);
            item["level"] = (int)item["level"] + 1;
            return null;
        }

        // A material used up leaves its inventory slot when crafting, as the client does.
        static void SpendMaterials(Player player, JObject itemTemplate, bool freeSlots, int times)
        {
            for (int i = 0; i < itemTemplate["crafting_materials"].Count(); i++)
            {
                string material = (string)itemTemplate["crafting_materials"][i];
                player.SpendItem(material, (int)itemTemplate["crafting_amount"][i] * times, ItemsSourceItemNotFound, ItemsCraftingInsufficientItems);
                JObject kept = player.ItemOfTemplate(material);
                if (freeSlots && (int)kept["quantity"] == 0)
                    foreach (JToken slot in player.Part("inventories").Properties().SelectMany(p => p.Value["slots"]).Where(s => (string)s["item"] == (string)kept["id"]).ToList())
                        slot.Remove();
            }
        }
    }
}
