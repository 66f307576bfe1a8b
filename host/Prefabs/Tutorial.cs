// The tutorial's state machine, built from game data: Resources/Data/Tutorial/<tutorialId>.json lists the
// states, each with the first commit's tutorial actions (Zaltanix.Rings.Tutorial.Actions, by class name) and their
// field values, and the events that lead to other states. This is what the PlayMakerFSM component of the Tutorial
// prefab would hold; TutorialController runs it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Tutorial.Actions;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;

namespace Host
{
    public static class Tutorial
    {
        /// <summary>
        /// Fills the tutorial's PlayMakerFSM from its data file and sets up its popups. Called by the Game_Rings builder
        /// once the menus exist and the tutorial's fields are wired.
        /// </summary>
        public static void Build(TutorialController tutorial)
        {
            tutorial.fsm.Fsm = Machine(tutorial.tutorialId);

            // what the tutorial's popups hold in their prefab: the intro's text is animated char by char, and the intro
            // is shown in the scene from its start (TaskInitTutorial hides it when the tutorial runs); the dialog plays
            // its voice from its own audio source
            var intro = tutorial.tutorialMenu;
            var introText = (Component)typeof(IntroPopup).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(intro);
            if (introText.GetComponent<CharByCharTextAnimation>() == null) introText.gameObject.AddComponent<CharByCharTextAnimation>();
            if (!ProjectContext.Instance.Container.Resolve<RingsGameConfig>().TutorialDisabled)
                Object.DestroyImmediate(intro.GetComponent<StartHidden>());
            var dialog = MenuProvider.GetMenu<TutorialPopupController>(TYPE_MENU.TutorialPopup);
            if (dialog.GetComponent<AudioSource>() == null) dialog.gameObject.AddComponent<AudioSource>();
            // the summon menus tell when they have opened (their element's "in" animation calls them)
            var summon = MenuProvider.GetMenu<SummonMenuUI>(TYPE_MENU.SummonMenuUI);
            summon.uiElement.useInAnimationsFinishEvents = true;
            summon.uiElement.onInAnimationsFinish.AddListener(summon.OnMenuOpened);
            var summonBoss = MenuProvider.GetMenu<SummonBossMenuUI>(TYPE_MENU.SummonBossMenuUI);
            summonBoss.uiElement.useInAnimationsFinishEvents = true;
            summonBoss.uiElement.onInAnimationsFinish.AddListener(summonBoss.OnMenuOpened);
        }

        /// <summary>The state machine of the tutorial of that id, from Resources/Data/Tutorial/&lt;id&gt;.json.</summary>
        public static Fsm Machine(string tutorialId)
        {
            var file = Resources.Load<TextAsset>("Data/Tutorial/" + tutorialId);
            if (file == null) throw new ArgumentException("no tutorial data Data/Tutorial/" + tutorialId);
            var data = JObject.Parse(file.text);
            return new Fsm
            {
                Name = tutorialId,
                StartState = (string)data["startState"],
                States = data["states"].Select(State).ToArray(),
            };
        }

        static FsmState State(JToken data)
        {
            return new FsmState((string)data["name"])
            {
                Actions = (data["actions"] ?? new JArray()).Select(a => Action((JObject)a)).ToArray(),
                Transitions = ((JObject)data["transitions"] ?? new JObject()).Properties().Select(p => new FsmTransition(p.Name, (string)p.Value)).ToArray(),
            };
        }

        static FsmStateAction Action(JObject data)
        {
            string name = (string)data["action"];
            var type = typeof(ShowDialog).Assembly.GetType(typeof(ShowDialog).Namespace + "." + name, true);
            var action = (FsmStateAction)Activator.CreateInstance(type);
            foreach (var p in data.Properties().Where(p => p.Name != "action"))
            {
                var field = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null) throw new ArgumentException(name + " has no field " + p.Name);
                field.SetValue(action, Value(field.FieldType, p.Value));
            }
            return action;
        }

        // A field's value from the data: the Fsm variables from plain values, vectors from arrays, scene objects by name.
        static object Value(Type type, JToken value)
        {
            if (type == typeof(FsmString)) return new FsmString { Value = (string)value };
            if (type == typeof(FsmInt)) return new FsmInt { Value = (int)value };
            if (type == typeof(FsmBool)) return new FsmBool { Value = (bool)value };
            if (type == typeof(FsmFloat)) return new FsmFloat { Value = (float)value };
            if (type == typeof(FsmVector2)) return new FsmVector2 { Value = new Vector2((float)value[0], (float)value[1]) };
            if (type == typeof(FsmVector3)) return new FsmVector3 { Value = new Vector3((float)value[0], (float)value[1], (float)value[2]) };
            if (type == typeof(FsmGameObject)) return new FsmGameObject { Value = SceneObject((string)value) };
            if (type == typeof(GameObject)) return SceneObject((string)value);
            if (typeof(Component).IsAssignableFrom(type)) return SceneObject((string)value).GetComponent(type);
            if (type.IsArray)
            {
                var items = value.Select(v => Value(type.GetElementType(), v)).ToList();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            return value.ToObject(type);
        }

        static GameObject SceneObject(string name)
        {
            var found = Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == name);
            if (found == null) throw new ArgumentException("the tutorial names an object the scene lacks: " + name);
            return found.gameObject;
        }
    }
}
