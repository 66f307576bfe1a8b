// Stand-in for the Kongregate SDK (Kongregate's mobile API: analytics, user services, the Kongregate window): no
// Kongregate service here; analytics events are kept in memory and logged; the user is a guest until the Kongregate
// window is opened, where a local user signs in and the login is sent to the game's listener object. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Kongregate;
using UnityEngine;

public class KongregateAPI
{
    static KongregateAPI api;

    readonly AnalyticsServices analytics = new AnalyticsServices();
    readonly MobileServices mobile = new MobileServices();
    readonly UserServices services = new UserServices();
    string listenerObject, listenerMethod;

    static KongregateAPI() { EngineLoop.onReset += () => api = null; }

    public static class Settings
    {
        public static Dictionary<string, object> SwrveConfig;
    }

    public static KongregateAPI Initialize(long gameId, string apiKey)
    {
        Debug.Log("[Kongregate] initialized for game " + gameId);
        return GetAPI();
    }

    public static KongregateAPI GetAPI() { return api ?? (api = new KongregateAPI()); }

    public AnalyticsServices Analytics { get { return analytics; } }
    public MobileServices Mobile { get { return mobile; } }
    public UserServices Services { get { return services; } }

    public void SetEventListener(string gameObjectName, string methodName)
    {
        listenerObject = gameObjectName;
        listenerMethod = methodName;
        Debug.Log("[Kongregate] events go to " + gameObjectName + "." + methodName);
    }

    // The SDK's events reach the listener as Unity's messages do: by the object's name.
    internal void Send(string eventName)
    {
        var listener = listenerObject != null ? GameObject.Find(listenerObject) : null;
        Debug.Log("[Kongregate] sends " + eventName + (listener != null ? " to " + listenerObject + "." + listenerMethod : ": no listener object " + listenerObject));
        if (listener != null) listener.SendMessage(listenerMethod, eventName);
    }

    public void OnPause() { Debug.Log("[Kongregate] paused"); }
    public void OnResume() { Debug.Log("[Kongregate] resumed"); }
}

namespace Kongregate
{
    // Not a Kongregate SDK API: one analytics event as the stand-in kept it (for tests and the log).
    public class RecordedEvent
    {
        public string Name;
        public Dictionary<string, object> Fields;
        public Dictionary<string, object> CommonProps;
        public override string ToString() { return Name + " {" + string.Join(", ", Fields.Select(p => p.Key + "=" + p.Value)) + "}"; }
    }

    public class AnalyticsServices
    {
        Func<Dictionary<string, object>> commonProps;

        // Not a Kongregate SDK API: every event added so far, in order.
        public readonly List<RecordedEvent> Events = new List<RecordedEvent>();

        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback) { commonProps = callback; }

        public void AddEvent(string name, Dictionary<string, object> fields) { Record(name, fields); }

        public void StartPurchase(string productId, int quantity, Dictionary<string, object> fields)
        {
            Record("StartPurchase", With(fields, "product_id", productId, "quantity", quantity));
        }

        public void FinishPurchase(string resultCode, string dataSignature, Dictionary<string, object> fields)
        {
            Record("FinishPurchase", With(fields, "result_code", resultCode, "data_signature", dataSignature));
        }

        static Dictionary<string, object> With(Dictionary<string, object> fields, string key1, object value1, string key2, object value2)
        {
            var all = fields != null ? new Dictionary<string, object>(fields) : new Dictionary<string, object>();
            all[key1] = value1;
            all[key2] = value2;
            return all;
        }

        void Record(string name, Dictionary<string, object> fields)
        {
            var recorded = new RecordedEvent { Name = name, Fields = fields != null ? new Dictionary<string, object>(fields) : new Dictionary<string, object>() };
            if (commonProps != null)
            {
                try { recorded.CommonProps = commonProps(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Events.Add(recorded);
            Debug.Log("[Kongregate] event " + recorded);
        }
    }

    public class MobileServices
    {
        public void ButtonSetNativeRendering(bool value) { Debug.Log("[Kongregate] button native rendering " + value); }
        public void OpenKongregateWindow()
        {
            Debug.Log("[Kongregate] window opened");
            var api = KongregateAPI.GetAPI();
            if (!api.Services.IsGuest()) return;
            api.Services.SignIn();
            api.Send("KONG_API_EVENT_LOGIN_COMPLETE");
        }
        public void CloseKongregateWindow() { Debug.Log("[Kongregate] window closed"); }
    }

    public class UserServices
    {
        long userId;
        string username = "Guest";

        public long GetUserId() { return userId; }
        public string GetUsername() { return username; }
        public bool IsGuest() { return userId == 0; }

        // Not a Kongregate SDK API: the player signs in through the Kongregate window, as a local user.
        internal void SignIn()
        {
            userId = 1001;
            username = "KongPlayer1001";
            Debug.Log("[Kongregate] signed in as " + username + " (" + userId + ")");
        }
    }
}
