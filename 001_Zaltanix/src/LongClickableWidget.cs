/*
 * Routes EasyTouch simple-tap and long-tap-start gestures to two callbacks, but only when the tap
 * lands on this object's RectTransform as seen through a camera found by name. Initialice stores
 * the callbacks, caches that camera once for all instances and subscribes to the static EasyTouch
 * events. FreeResources clears the callbacks and unsubscribes.
 */
using System;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.Events;

public class LongClickableWidget : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the camera found by the name "UI Camera". Initialice looks
    /// it up again only when it is null, which in Unity includes a destroyed camera.
    /// </summary>
    private static Camera doozyCamera;
    /// <summary>
    /// Counts this instance's subscriptions to the EasyTouch events: 0 means not subscribed, 1
    /// means subscribed.
    /// </summary>
    private int handlers = 0;
    private Action clickCallback;
    private Action longClickCallback;

    public void Initialice(Action _clickCallback, Action _longClickCallback)
    {
        // Resets the counter so that SetupHandlers below subscribes on this call.
        handlers = 0;
        clickCallback = _clickCallback;
        longClickCallback = _longClickCallback;

        if (doozyCamera == null)
        {
            doozyCamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        }

        SetupHandlers();
    }

    public void FreeResources()
    {
        clickCallback = null;
        longClickCallback = null;
        FreeHandlers();
    }

    #region Handlers

    private void SetupHandlers()
    {
        if (handlers == 0)
        {
            EasyTouch.On_SimpleTap += HandleOn_SimpleTap;
            EasyTouch.On_LongTapStart += HandleOn_LongTap;
            
            // This is a static EasyTouch call, so the setting is not limited to this widget.
            EasyTouch.SetUICompatibily(false);
            handlers++;
        }
    }

    private void FreeHandlers()
    {
        // Unsubscribes only when one subscription is recorded, so a second FreeResources call does
        // nothing.
        if (handlers == 1)
        {
            EasyTouch.On_SimpleTap -= HandleOn_SimpleTap;
            EasyTouch.On_LongTapStart -= HandleOn_LongTap;
            
            handlers--;
        }
    }

    void HandleOn_SimpleTap(Gesture gesture)
    {
        // The event fires for taps anywhere on screen, so each instance hit-tests its own
        // RectTransform against the cached camera. An inactive object never gets the callback.
        if (gesture.IsOverRectTransform(this.GetComponent<RectTransform>(), doozyCamera) && gameObject.activeInHierarchy)
        {
            if (clickCallback != null)
                clickCallback();
        }

        // A hit on an inactive object is only logged as an error and is not dispatched.
        if (gesture.IsOverRectTransform(this.GetComponent<RectTransform>(), doozyCamera) && !gameObject.activeInHierarchy)
        {
            Debug.LogError("SimpleTap en " + gameObject.name + " cuando no está activo");
        }
    }

    void HandleOn_LongTap(Gesture gesture)
    {
        // Long taps are ignored entirely while the tutorial flag is set. Simple taps are not
        // affected by it.
        if (Zaltanix.Tasks.TaskInitTutorial.TutorialRunnig)
            return;

        if (gesture.IsOverRectTransform(this.GetComponent<RectTransform>(), doozyCamera) && gameObject.activeInHierarchy)
        {
            if (longClickCallback != null)
                longClickCallback();
        }

        if (gesture.IsOverRectTransform(this.GetComponent<RectTransform>(), doozyCamera) && !gameObject.activeInHierarchy)
        {
            Debug.LogError("LongTap en " + gameObject.name + " cuando no está activo");
        }
    }

    #endregion
}
