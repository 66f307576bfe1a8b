// The player's side of the host: the typed lines (see README) press what is on the screen, fill input fields, wait,
// and print the screen; it also knows when the game has settled (the Kernel finished entering its last scene).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DoozyUI;
using HedgehogTeam.EasyTouch;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zaltanix.Events;
using Zenject;

namespace Host
{
    public class Player
    {
        const float FindSeconds = 10f;
        float waitUntil;
        string sceneEntering;
        string pending;
        float pendingSince;

        public Player()
        {
            Debug.logged += (text, type) =>
            {
                if (text.StartsWith("Kernel: entering scene ")) sceneEntering = text.Substring("Kernel: entering scene ".Length);
                else if (text == "Kernel: scene " + sceneEntering + " ready") sceneEntering = null;
            };
        }

        public bool Idle { get { return pending == null && Time.unscaledTime >= waitUntil; } }
        /// <summary>The Kernel is up and no scene is being entered (or it has taken past two minutes).</summary>
        public bool Settled { get { return ProjectContext.HasInstance && !Entering && Time.frameCount > 2 || Time.unscaledTime > 120f; } }
        // A scene is being entered, unless the tutorial leads the player there (its task waits for the tutorial's end).
        bool Entering { get { return sceneEntering != null && !Zaltanix.Tasks.TaskInitTutorial.TutorialRunnig; } }

        /// <summary>Retries a line whose object is not on the screen yet, for up to ten seconds.</summary>
        public void Frame()
        {
            if (pending == null) return;
            var line = pending;
            pending = null;
            if (!TryRun(line) && Time.unscaledTime - pendingSince < FindSeconds) pending = line;
            else if (pending == null && Time.unscaledTime - pendingSince >= FindSeconds) Console.WriteLine("Not on the screen: " + line);
        }

        public void Execute(string line)
        {
            if (!TryRun(line))
            {
                pending = line;
                pendingSince = Time.unscaledTime;
            }
        }

        /// <summary>Runs the line; an exception thrown by what it touched is logged and the game goes on, as in Unity.</summary>
        bool TryRun(string line)
        {
            try { return Run(line); }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }

        bool Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "quit":
                    Application.Quit();
                    return true;
                case "wait":
                    waitUntil = Time.unscaledTime + float.Parse(arg.Length > 0 ? arg : "1", CultureInfo.InvariantCulture);
                    return true;
                case "screen":
                    Console.Write(Screen());
                    return true;
                case "scene":
                    // a designers' scene (SkillsTest) opened by its name, as in the editor, once the game has booted
                    if (!Settled) return false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene(arg);
                    return true;
                case "press":
                case "tap":
                    // while a scene is being entered its loading screen covers it: the touch waits for it to be ready
                    return !Entering && Press(arg);
                case "fill":
                    // the name ends at the first space after which an object of that name is found (names may hold spaces)
                    for (int i = arg.IndexOf(' '); i > 0; i = arg.IndexOf(' ', i + 1))
                        if (Find(arg.Substring(0, i)) != null) return Fill(arg.Substring(0, i), arg.Substring(i + 1));
                    return Fill(arg, "");
                default:
                    Console.WriteLine("Unknown command: " + line + " (press NAME, fill NAME TEXT, wait SECONDS, screen, scene NAME, quit)");
                    return true;
            }
        }

        /// <summary>The active object with that name, or with that path ending (a/b/c), first in hierarchy order (NAME#N: the Nth).</summary>
        public static GameObject Find(string name)
        {
            int hash = name.LastIndexOf('#'), n;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash);
            else n = 1;
            return Active().Where(g => g.name == name || Path(g).EndsWith("/" + name)).Skip(n - 1).FirstOrDefault();
        }

        static IEnumerable<GameObject> Active()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
        }

        static string Path(GameObject g)
        {
            var names = new List<string>();
            for (var t = g.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return "/" + string.Join("/", names);
        }

        /// <summary>Presses the Button or Toggle on the object, or clicks its pointer handlers, or touches it as a 3D object.</summary>
        public static bool Press(string name)
        {
            var go = Find(name);
            if (go == null) return false;
            var filter = UnityEngine.Object.FindObjectOfType<FilteredInputModule>();
            if (filter != null && !filter.FilterTouch(go))
            {
                Console.WriteLine("The game lets no touch through to " + name + " now");
                return true;
            }
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var handlers = go.GetComponents<IPointerClickHandler>();
            if (button != null) { if (!button.Press()) Console.WriteLine(name + " is not interactable"); }
            else if (toggle != null) { if (!toggle.Press()) Console.WriteLine(name + " is not interactable"); }
            else if (handlers.Length > 0)
            {
                var data = new PointerEventData(EventSystem.current) { pointerPress = go };
                foreach (var h in handlers) h.OnPointerClick(data);
            }
            else
            {
                go.SendMessage("OnMouseDown");
                EasyTouch.RaiseTap(go, Vector2.zero);
                Input.Tap(Vector2.zero);
            }
            return true;
        }

        public static bool Fill(string name, string text)
        {
            var go = Find(name);
            if (go == null) return false;
            var tmp = go.GetComponent<TMP_InputField>();
            var field = go.GetComponent<InputField>();
            var dropdown = go.GetComponent<TMP_Dropdown>();
            if (tmp != null) { tmp.text = text; tmp.onEndEdit.Invoke(text); }
            else if (field != null) { field.text = text; field.onEndEdit.Invoke(text); }
            else if (dropdown != null && dropdown.options.Any(o => o.text == text)) dropdown.value = dropdown.options.FindIndex(o => o.text == text);
            else Console.WriteLine(name + " is not an input field" + (dropdown != null ? " (" + text + " is not an option of it)" : ""));
            return true;
        }

        /// <summary>
        /// What the screen shows: each visible menu or popup (a shown UIElement) or canvas as a section, the elements inside
        /// it indented under it, with their texts, buttons (with their labels), toggles and input fields. Hidden elements,
        /// inactive objects, disabled texts and transparent canvas groups show nothing.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder("---- screen ----\n");
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
                Describe(root, -1, sb, new HashSet<Component>());
            // the island's buildings, when the island is shown (a tap on one opens its menu)
            var buildings = UnityEngine.Object.FindObjectsOfType<Zaltanix.Rings.UI.BuildingPlaceholder>().Select(p => p.GetBuildingGO())
                .Where(b => b != null && b.activeInHierarchy).ToList();
            if (buildings.Count > 0) sb.Append("[island]\n" + string.Concat(buildings.Select(b => "  (building) " + b.name + "\n")));
            // the battle's characters still standing (a touch on one is the target of the chosen skill)
            var fighters = UnityEngine.Object.FindObjectsOfType<Zaltanix.Rings.RingsCharacter.RingsBattleCharacterView>().Where(v => v.gameObject.activeInHierarchy).ToList();
            if (fighters.Count > 0 && UnityEngine.Object.FindObjectOfType<Zaltanix.Rings.Battle.BattleManager>() != null) sb.Append("[battle]\n" + string.Concat(fighters.Select(v => "  (character) " + v.name + "\n")));
            sb.Append("----------------\n");
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb, HashSet<Component> labels)
        {
            if (!t.gameObject.activeInHierarchy) return;
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) return;
            var element = t.GetComponent<UIElement>();
            if (element != null && !element.isVisible) return;
            if (element != null || (depth < 0 && t.GetComponent<Canvas>() != null))
            {
                depth++;
                sb.Append(new string(' ', depth * 2) + "[" + (element != null ? element.elementName : t.name) + "]\n");
            }
            if (depth >= 0)
            {
                var indent = new string(' ', depth * 2 + 2);
                var text = Text(t);
                if (text != null && !labels.Contains(text)) sb.Append(indent + t.name + ": " + TextOf(text) + "\n");
                var button = t.GetComponent<Selectable>();
                if (button is Button || button is Toggle)
                {
                    // the button's own labels (texts under it, not under another button) print with it
                    var own = t.GetComponentsInChildren<Transform>().Where(c => c != t && c.GetComponentInParent<Selectable>() == button)
                        .Select(Text).Where(c => c != null && !string.IsNullOrEmpty(TextOf(c))).ToList();
                    // a button widget's label, and the widget's name for a button that is only its "button"
                    var widget = t.parent != null ? t.parent.GetComponent<Zaltanix.Rings.UI.BaseButtonWidget>() : null;
                    if (widget != null && widget.button == button && widget.textLabel != null && Text(widget.textLabel.transform) != null && !own.Contains(widget.textLabel)) own.Add(widget.textLabel);
                    labels.UnionWith(own);
                    sb.Append(indent + "(" + (button is Toggle tg ? (tg.isOn ? "x" : " ") + "toggle" : "button") + ") " + (t.name == "button" && t.parent != null ? t.parent.name + "/" : "") + t.name
                        + string.Concat(own.Select(c => " \"" + TextOf(c) + "\"")) + (button.interactable ? "" : " [locked]") + "\n");
                }
                if (t.GetComponent<TMP_InputField>() != null || t.GetComponent<InputField>() != null)
                    sb.Append(indent + "(input) " + t.name + (string.IsNullOrEmpty(InputText(t)) ? "" : ": " + InputText(t)) + "\n");
                var dropdown = t.GetComponent<TMP_Dropdown>();
                if (dropdown != null && dropdown.options.Count > 0)
                    sb.Append(indent + "(dropdown) " + t.name + ": " + string.Join(" | ", dropdown.options.Select((o, i) => i == dropdown.value ? "[" + o.text + "]" : o.text)) + "\n");
            }
            foreach (Transform child in t) Describe(child, depth, sb, labels);
        }

        static string InputText(Transform t)
        {
            return t.GetComponent<TMP_InputField>()?.text ?? t.GetComponent<InputField>()?.text;
        }

        /// <summary>The enabled text component on the object with a text to show, or null.</summary>
        static Component Text(Transform t)
        {
            Component text = t.GetComponent<Text>();
            if (text == null) text = t.GetComponent<TMP_Text>();
            return text != null && ((Behaviour)text).enabled && !string.IsNullOrEmpty(TextOf(text)) ? text : null;
        }

        static string TextOf(Component text)
        {
            return ((text as Text)?.text ?? (text as TMP_Text)?.text ?? "").Replace("\n", " ");
        }
    }
}
