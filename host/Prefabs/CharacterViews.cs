// The character views (what the game's Pool/CharViews prefabs hold), built from the battle data in
// Resources/Data/Battle: views.json gives each view its animations, its AI tree and its projectile and particles;
// animations.json the AnimationConfigModel list of each set (per visual action its clip, the clip's length and the
// animation events AnimationEventHandler receives); ai.json the behaviour trees of the RINGS nodes. Projectiles and
// particles are blank placeholders registered under the names the data gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.RingsCharacter;
using Task = BehaviorDesigner.Runtime.Tasks.Task;

namespace Host
{
    public static class CharacterViews
    {
        const float ProjectileSpeed = 20f, ParticleSeconds = 1f;

        /// <summary>Registers every character view of the static data (by its name, and under Pool/CharViews/Resources/ as the battle pool loads it), and the projectiles and particles the views name.</summary>
        public static void Register()
        {
            var folder = Path.Combine(EngineLoop.ResourcesFolder, "Data");
            var battle = Path.Combine(folder, "Battle");
            var views = JObject.Parse(File.ReadAllText(Path.Combine(battle, "views.json")));
            var animations = JObject.Parse(File.ReadAllText(Path.Combine(battle, "animations.json")));
            var trees = JObject.Parse(File.ReadAllText(Path.Combine(battle, "ai.json")));
            var statics = JObject.Parse(File.ReadAllText(Path.Combine(folder, "Static", "characters.json")));
            var states = new Dictionary<string, (AnimationStates, RuntimeAnimatorController)>();
            var names = new HashSet<string>();
            foreach (var character in ((JObject)statics["characters"]).Properties().Select(p => (JObject)p.Value))
            {
                string view = (string)character["view"];
                var config = (JObject)views["default"].DeepClone();
                if (views[view] is JObject own) config.Merge(own, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                string set = (string)config["animations"];
                if (!states.ContainsKey(set)) states[set] = Animations((JArray)animations[set]);
                var skills = character["skills"].Select(s => (JObject)statics["skills"][(string)s]).ToList();
                var behavior = Behavior((JObject)trees[(string)config["ai"]], skills, statics);
                Func<UnityEngine.Object> build = () => View(view, config, states[set], behavior);
                EngineLoop.RegisterResource(view, build);
                EngineLoop.RegisterResource("Pool/CharViews/Resources/" + view, build);
                names.Add((string)config["projectile"]);
                foreach (var particle in config["particles"].Concat(config["buffParticles"]?.Values() ?? Enumerable.Empty<JToken>()))
                    EngineLoop.RegisterResource((string)particle, () => Particle((string)particle));
            }
            foreach (var projectile in names)
                EngineLoop.RegisterResource(projectile, () => Build.Add<Zaltanix.Rings.RingsCharacter.Projectile>(Build.Object(projectile), ("speed", ProjectileSpeed)).gameObject);
        }

        // A view: the Animator with the clips of its set, the AnimationEventHandler with its AnimationStates and
        // AnimationObjects (hit and aura particles, the projectile, the buff particles), the behaviour tree (started by
        // the battle's AI, not on its own), the 3D button, and the places of the health bar, the shots and the particles.
        static GameObject View(string name, JObject config, (AnimationStates states, RuntimeAnimatorController controller) animations, ExternalBehavior behavior)
        {
            var go = Build.Object(name);
            go.AddComponent<BoxCollider>();
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = animations.controller;
            var origin = Build.Object("ProjectileOrigin", go.transform);
            origin.transform.localPosition = new Vector3(0f, 1.2f, 0.5f);
            var receive = Build.Object("ReceiveProjectile", go.transform);
            receive.transform.localPosition = new Vector3(0f, 1f, 0f);
            var objects = go.AddComponent<AnimationObjects>();
            objects.receiveProjectileTransform = receive.transform;
            objects.groupParticles = config["particles"].Select((p, i) => new AnimationObjects.GroupParticles
            {
                list = { new AnimationObjects.ParticleObject { name = (string)p, position = go.transform, usingPool = true, instantiateInTargetPos = i == 0 } },
            }).ToArray();
            objects.groupProjectiles = new[] { new AnimationObjects.ProjectileObject { name = (string)config["projectile"], position = origin.transform, usingPool = true } };
            objects.particlesBuffs = ((JObject)config["buffParticles"] ?? new JObject()).Properties().Select(p => new AnimationObjects.ParticleBuffObject
            {
                effectType = (EffectType)Enum.Parse(typeof(EffectType), p.Name), name = (string)p.Value, position = go.transform,
            }).ToArray();
            var tree = Build.Add<BehaviorTree>(go, ("externalBehavior", behavior), ("startWhenEnabled", false));
            var button = go.AddComponent<Button3D>();
            var handler = Build.Add<AnimationEventHandler>(go, ("anim", animator), ("eventHandler", objects), ("animStates", animations.states), ("animObjects", objects));
            // the handler requires the view, which comes with it
            var view = go.GetComponent<RingsBattleCharacterView>();
            foreach (var (field, value) in new (string, object)[] { ("animationEvent", handler), ("behaviorTree", tree), ("viewButton", button),
                ("turnParticles", Looping("TurnParticles", go.transform)), ("focusParticles", Looping("FocusParticles", go.transform)),
                ("healthBarPlaceholder", Build.Object("HealthBarPlaceholder", go.transform)) })
                Build.Set(view, field, value);
            Build.Set(handler, "view", view);
            Build.Object("Character_Shadow", go.transform);
            return go;
        }

        static ParticleSystem Looping(string name, Transform parent)
        {
            var particles = Build.Object(name, parent).AddComponent<ParticleSystem>();
            particles.loop = true;
            return particles;
        }

        static GameObject Particle(string name)
        {
            var particles = Build.Object(name).AddComponent<ParticleSystem>();
            particles.loop = false;
            particles.duration = ParticleSeconds;
            return particles.gameObject;
        }

        // The AnimationConfigModel list of a set, and the controller holding a clip per animated state, whose events
        // call AnimationEventHandler.EventAnimation with the event's type and index.
        static (AnimationStates, RuntimeAnimatorController) Animations(JArray set)
        {
            var states = ScriptableObject.CreateInstance<AnimationStates>();
            var clips = new List<AnimationClip>();
            foreach (JObject entry in set)
            {
                var model = entry.ToObject<AnimationConfigModel>();
                model.eventsList = model.eventsList ?? new List<AnimationConfigModel.ExternalEvent>();
                states.animationConfig.Add(model);
                if (entry["clip"] == null) continue;
                var clip = new AnimationClip { name = model.trigger, length = (float)entry["clip"]["length"] };
                foreach (JObject e in entry["clip"]["events"])
                    clip.AddEvent(new AnimationEvent { time = (float)e["time"], functionName = "EventAnimation", stringParameter = (string)e["type"], intParameter = (int?)e["index"] ?? 0 });
                clips.Add(clip);
            }
            return (states, new RuntimeAnimatorController { animationClips = clips.ToArray() });
        }

        // The tree of a view, from its node descriptions: "{skillN}" is the character's N-th skill and "{targetN}" the
        // target type of that skill's first effect; a branch naming a skill the character lacks, or a passive one, is left out.
        static ExternalBehavior Behavior(JObject description, List<JObject> skills, JObject statics)
        {
            var text = description.ToString();
            for (int i = 0; i < 4; i++)
            {
                bool active = i < skills.Count && (string)skills[i]["trigger"] == "NONE";
                text = text.Replace("{skill" + i + "}", active ? (string)skills[i]["id"] : "")
                    .Replace("{target" + i + "}", active ? (string)statics["effects"][(string)skills[i]["effects"][0]]["target_type"] : "");
            }
            var behavior = ScriptableObject.CreateInstance<ExternalBehavior>();
            var variables = new Dictionary<string, SharedVariable>();
            behavior.rootTask = Node(JObject.Parse(text), variables);
            behavior.variables = variables.Values.ToList();
            return behavior;
        }

        static Task Node(JObject node, Dictionary<string, SharedVariable> variables)
        {
            string name = (string)node["task"];
            var type = typeof(Sequence).Assembly.GetType("BehaviorDesigner.Runtime.Tasks." + name) ?? typeof(SelectTarget).Assembly.GetType(name, true);
            var task = (Task)Activator.CreateInstance(type);
            foreach (var property in node.Properties().Where(p => p.Name != "task" && p.Name != "children"))
            {
                var field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (!typeof(SharedVariable).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(task, property.Value.ToObject(field.FieldType));
                    continue;
                }
                string variable = (string)property.Value;
                if (!variables.ContainsKey(variable))
                {
                    variables[variable] = (SharedVariable)Activator.CreateInstance(field.FieldType);
                    variables[variable].Name = variable;
                }
                var shared = (SharedVariable)Activator.CreateInstance(field.FieldType);
                shared.Name = variable;
                field.SetValue(task, shared);
            }
            if (task is Composite composite)
                foreach (JObject child in node["children"])
                    if (!child.ToString().Contains("\"id_Skill\": \"\""))
                        composite.Children.Add(Node(child, variables));
            return task;
        }
    }
}
