// The 3D and battle-UI prefabs the game loads by name (what Unity's Resources and asset bundles would hold): the
// island's buildings, the bosses' island views, each character's view (for the island, the menus and the battle's
// character pool), and the battle widgets WidgetsPool and EffectViewFactory load. The character views and boss views
// are named by the game data ("view", "view_name" in Resources/Data/Static).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime;
using DoozyUI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zaltanix.Rings.Buildings;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Utils;

namespace Host
{
    public static class Views
    {
        /// <summary>The buildings the code places by template id (BuildingConstructorManager.POSITION_BY_BUILDING).</summary>
        static readonly string[] Buildings =
        {
            "MAIN_BUILDING", "ENERGY", "FUSION", "INVOCATION", "INVOCATION_BOSS", "ARENA_TICKETS", "GOLD_MINE", "TECH_MINE",
            "ARENA", "HOUSE", "EXPLORER", "TOWER",
        };

        public static void Register()
        {
            foreach (var id in Buildings)
                EngineLoop.RegisterResource(id, () => Building(id));
            var data = DataValues("view").Distinct().ToList();
            foreach (var view in data)
            {
                EngineLoop.RegisterResource(view, () => CharacterView(view));
                EngineLoop.RegisterResource("Pool/CharViews/Resources/" + view, () => CharacterView(view));
            }
            foreach (var view in DataValues("view_name").Distinct())
                EngineLoop.RegisterResource(view, () => BossView(view));

            EngineLoop.RegisterResource("TestUIWidget/" + nameof(TemporaryLabel), () => Widget<TemporaryLabel>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(HealthBar), () => Widget<HealthBar>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(BuffIcon), () => Widget<BuffIcon>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(ArrowButtonWidget), () => Widget<ArrowButtonWidget>(typeof(UnityEngine.UI.Button)));
            EngineLoop.RegisterResource("TestVisualEffects/TestVisualEffect", () => Host.Build.Object("TestVisualEffect"));
        }

        /// <summary>Every string value of the properties with that name in the static data files.</summary>
        static IEnumerable<string> DataValues(string property)
        {
            var folder = Path.Combine(EngineLoop.ResourcesFolder ?? "", "Data", "Static");
            if (!Directory.Exists(folder)) return Enumerable.Empty<string>();
            return Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories)
                .SelectMany(f => JToken.Parse(File.ReadAllText(f)).SelectTokens("$.." + property))
                .Where(t => t.Type == JTokenType.String).Select(t => (string)t).Where(s => s.Length > 0);
        }

        // A building: its model, with the mines' resource bubble and the summoning building's particles (found by name).
        static GameObject Building(string id)
        {
            var go = Host.Build.Object(id);
            go.AddComponent<BoxCollider>();
            if (id.Contains("MINE"))
            {
                var bubble = Host.Build.Object("ResourceBubble", go.transform);
                Host.Build.Wire(Host.Build.Add<MineViewController>(go, ("resourceUIElement", Host.Build.UIElementOn(bubble))));
                bubble.SetActive(false);  // shown when the mine has resources to collect
            }
            if (id == "INVOCATION")
            {
                var summon = Host.Build.Object("Summon_Build", go.transform);
                var always = Host.Build.Object("AlwaysParticles", summon.transform).AddComponent<ParticleSystem>();
                var invocation = Host.Build.Object("InvocationParticles", summon.transform).AddComponent<ParticleSystem>();
                Host.Build.Add<InvocationParticles>(summon, ("alwaysParticles", always), ("invocationParticles", invocation));
                Host.Build.Add<ParticlesEvents>(summon, ("events", new List<ParticlesEvents.ParticlesEvent>
                {
                    new ParticlesEvents.ParticlesEvent { time = 0f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.PLAY, particles = new List<ParticleSystem> { invocation } },
                    new ParticlesEvents.ParticlesEvent { time = 1.5f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.PLAY, customCallback = true },
                    new ParticlesEvents.ParticlesEvent { time = 3f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.STOP, particles = new List<ParticleSystem> { invocation } },
                }));
            }
            return go;
        }

        // A character's view: the view with its animation event handler, animator, behaviour tree and 3D button, the
        // turn and focus particles, the place of its health bar and its shadow.
        static GameObject CharacterView(string view)
        {
            var go = Host.Build.Object(view);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Animator>();
            go.AddComponent<AnimationObjects>();
            // the AI enables the tree when a battle starts (RingsBattleAIController.CreateBehaviorTree)
            go.AddComponent<BehaviorTree>().enabled = false;
            go.AddComponent<Button3D>();
            var handler = go.AddComponent<AnimationEventHandler>();
            var characterView = go.GetComponent<RingsBattleCharacterView>() ?? go.AddComponent<RingsBattleCharacterView>();
            Host.Build.Object("Character_Shadow", go.transform);
            // its health bar comes from the battle canvas when the battle shows it
            Host.Build.WireExcept(characterView, "healthBar");
            Host.Build.Wire(handler);
            Host.Build.Wire(go.GetComponent<AnimationObjects>());
            return go;
        }

        // A boss on the boss island: its view and 3D button, with the charge, appear and spawn particles.
        static GameObject BossView(string view)
        {
            var go = Host.Build.Object(view);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Button3D>();
            Host.Build.Wire(go.GetComponent<Button3D>());
            Host.Build.Wire(Host.Build.Add<BossIslandController>(go, ("view", Host.Build.Object("View", go.transform))));
            return go;
        }

        static GameObject Widget<T>(params System.Type[] with) where T : Component
        {
            var go = Host.Build.UIObject(typeof(T).Name, null);
            foreach (var t in with) go.AddComponent(t);
            Host.Build.Wire(go.AddComponent<T>());
            return go;
        }
    }
}
