// Stand-in for DoozyUI (a Unity UI management asset): UIElement shows and hides a named panel (Show activates it, Hide
// deactivates it when disableWhenHidden) and raises its in/out animation start and finish events, which the use* flags
// gate (there are no animations, so start and finish come at once; with no listener yet, the in ones come on the
// frame after Show); UIButton plays its on-click punch; UIManager finds elements by name among the loaded objects,
// active or not. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName = "";
        public bool disableWhenHidden = true;
        public bool useInAnimationsStartEvents, useInAnimationsFinishEvents;
        public bool useOutAnimationsStartEvents, useOutAnimationsFinishEvents;
        public UnityEvent onInAnimationsStart = new UnityEvent();
        public UnityEvent onInAnimationsFinish = new UnityEvent();
        public UnityEvent onOutAnimationsStart = new UnityEvent();
        public UnityEvent onOutAnimationsFinish = new UnityEvent();
        bool visible = true;

        public bool isVisible { get { return visible && gameObject.activeInHierarchy; } }

        public void Show() { Show(false); }
        public void Show(bool instantAction)
        {
            visible = true;
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            // the in-animations start now, or on the next frame for an element nothing listens to yet (a menu that
            // subscribes right after it is shown)
            if (!useInAnimationsStartEvents && !useInAnimationsFinishEvents && gameObject.activeInHierarchy) StartCoroutine(InAnimations());
            else InAnimationEvents();
        }

        System.Collections.IEnumerator InAnimations()
        {
            yield return null;
            if (visible) InAnimationEvents();
        }

        void InAnimationEvents()
        {
            if (useInAnimationsStartEvents) onInAnimationsStart.Invoke();
            if (useInAnimationsFinishEvents) onInAnimationsFinish.Invoke();
        }

        public void Hide() { Hide(false); }
        public void Hide(bool instantAction)
        {
            visible = false;
            if (useOutAnimationsStartEvents) onOutAnimationsStart.Invoke();
            if (useOutAnimationsFinishEvents) onOutAnimationsFinish.Invoke();
            if (disableWhenHidden && !visible) gameObject.SetActive(false);
        }
    }

    [Serializable]
    public class OnClickAnimations
    {
        public bool punchScaleEnabled;
        public Vector3 punchScale = new Vector3(0.1f, 0.1f, 0.1f);
        public float punchScaleDuration = 0.2f;
    }

    public class UIButton : MonoBehaviour
    {
        public bool useOnClickAnimations;
        public OnClickAnimations onClickAnimationSettings = new OnClickAnimations();
        [NonSerialized] Tween punch;

        public bool AreOnClickAnimationsEnabled { get { return useOnClickAnimations && onClickAnimationSettings.punchScaleEnabled; } }
        public float GetOnClickAnimationsDuration { get { return onClickAnimationSettings.punchScaleEnabled ? onClickAnimationSettings.punchScaleDuration : 0f; } }

        // Called from the Button's onClick by the game: plays the click feedback.
        public void ExecuteButtonClick()
        {
            if (useOnClickAnimations) StartOnClickAnimations();
        }

        public void StartOnClickAnimations()
        {
            var s = onClickAnimationSettings;
            if (!s.punchScaleEnabled || (punch != null && punch.active)) return;
            punch = ShortcutExtensions.Punch(transform, s.punchScale, s.punchScaleDuration);
        }
    }

    public static class UIManager
    {
        static IEnumerable<UIElement> Loaded()
        {
            return EngineLoop.LoadedObjects(false).SelectMany(g => g.GetComponents<UIElement>());
        }

        public static List<UIElement> GetUiElements(string elementName)
        {
            return Loaded().Where(e => e.elementName == elementName).ToList();
        }

        public static List<string> GetElementNames()
        {
            return Loaded().Select(e => e.elementName).Distinct().ToList();
        }

        public static void ShowUiElement(string elementName)
        {
            foreach (var e in GetUiElements(elementName)) e.Show(false);
        }

        public static void HideUiElement(string elementName)
        {
            foreach (var e in GetUiElements(elementName)) e.Hide(false);
        }

        public static void ShowNotification(string notificationName, float lifetime, bool addToNotificationQueue, string title, string message)
        {
            Debug.Log("UIManager.ShowNotification " + notificationName + " (" + lifetime + " s): " + title + " - " + message);
        }
    }
}
