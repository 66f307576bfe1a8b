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

            EngineLoop.RegisterResource("TestUIWidget/" + nameof(TemporaryLabel), () => Widget<TemporaryLabel>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(HealthBar), () => Widget<HealthBar>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(BuffIcon), () => Widget<BuffIcon>());
            EngineLoop.RegisterResource("TestUIWidget/" + nameof(ArrowButtonWidget), () => Widget<ArrowButtonWidget>(typeof(UnityEngine.UI.Button)));
            EngineLoop.RegisterResource("TestVisualEffects/TestVisualEffect", () => Host.Build.Object("TestVisualEffect"));
        }

        /// <summary>
        /// The bosses' island views, by the name the data gives them ("view_name"): registered after the character views
        /// (CharacterViews.Register), whose boss of the same name they are built on.
        /// </summary>
        public static void RegisterBossViews()
        {
            foreach (var view in DataValues("view_name").Distinct())
                EngineLoop.RegisterResource(view, () => BossView(view));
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
            if (id == "INVOCATION_BOSS")
            {
                // the altar's orb, hidden until a summon: its animation rises it and, at its end, plays its particles
                // (OrbInvocation.PlayParticle), after which the summon goes on to the boss island
                var orb = Host.Build.Object("Orb", go.transform);
                var particles = Host.Build.Object("OrbParticles", orb.transform).AddComponent<ParticleSystem>();
                var clip = new AnimationClip { name = "Invocation", length = 2f };
                clip.AddEvent(new AnimationEvent { time = 2f, functionName = nameof(OrbInvocation.PlayParticle) });
                var animator = orb.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
                Host.Build.Add<BuildingAnimationHelper>(go, ("orbInvocation", Host.Build.Add<OrbInvocation>(orb, ("particle", particles))),
                    ("animator", animator), ("trigger", "Invocation"), ("stopTrigger", "StopInvocation"));
                orb.SetActive(false);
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

        // A boss on the boss island: its character view (the battle pool's of that name, where there is one, which the menus
        // also load by that name) with its 3D button and the island's controller, with the charge, appear and spawn particles.
        static GameObject BossView(string view)
        {
            var character = Resources.Load<GameObject>("Pool/CharViews/Resources/" + view);
            var go = character != null ? Object.Instantiate(character) : Host.Build.Object(view);
            go.name = view;
            Host.Build.Ensure<BoxCollider>(go);
            Host.Build.Wire(Host.Build.Ensure<Button3D>(go));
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
