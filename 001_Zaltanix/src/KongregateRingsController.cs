/*
 * Connects the game to the Kongregate API. Init configures and starts the SDK, registers the
 * common-properties callback and the native event listener, then links the account and reports
 * session events from timestamps stored in PlayerPrefs. Account linking sends a SetKongDataCall
 * when a logged-in user has no stored kongId or when the user changes. API stays null until Init
 * runs, so every method that uses it except OnApplicationPause needs Init first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Kongregate;
using Zenject;
using Zaltanix.Rings.Base;
using Zaltanix.Kongregate.Calls;
using zaltanix.coreserver.calls;
using Zaltanix.Kongregate.Analytics.Fields;
using Zaltanix.Kongregate.Analytics.Collectors;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Kongregate.Analitics;

public class KongregateRingsController : MonoBehaviour
{
    [SerializeField]
    private KongregateManager kongregateConfigManager;
    [Inject]
    private CommonPropsCollector commonCollector;
    [Inject]
    private RingsUserModel userModel;
    [Inject]
    private CallFactory _callFactory;
    [Inject]
    private SessionEndsCollector sessionEndsCollector;
    [Inject]
    private SessionStartsCollector sessionStartsCollector;

    public KongregateAPI API { get; private set; }
    /// <summary>
    /// Minutes that must pass after the stored session end before a new session is reported;
    /// CheckSessionEvents compares it with TotalMinutes.
    /// </summary>
    public const float EndSessionDelta = 5; //Delta in minutes

    public void Init()
    {
        var parameters = new Dictionary<string, System.Object>()
        {
            {"swrve.senderId", "YOUR_SWRVE_SENDER_ID"},
        };

        KongregateAPI.Settings.SwrveConfig = parameters;
        kongregateConfigManager.InitializeKongregate();
        API = KongregateAPI.GetAPI();
        API.Mobile.ButtonSetNativeRendering(false);
        // The callback is stored rather than called here, so commonCollector.Collect runs each
        // time the SDK asks for common properties.
        API.Analytics.SetCommonPropsCallback(() =>
        {
            return commonCollector.Collect();
        });
        API.SetEventListener("Kongregate", "HandleKongregateEvent");
        CheckKongName();
        CheckSessionEvents();
    }

    private void CheckSessionEvents()
    {
        // The FirstTime key marks the first launch: it is set once, and a session_starts event is
        // sent at that point.
        if (!PlayerPrefs.HasKey("FirstTime"))
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            API.Analytics.AddEvent("session_starts", sessionStartsCollector.Collect(false));
        }

        var currentTimestamp = DateTime.UtcNow.ToTimestamp();
        // Without a stored SessionEnds value the current time is used, so the gap is about zero
        // and no end/start pair is sent. For example, an end stored 10 minutes ago gives 10 > 5,
        // so session_ends reports the seconds between the stored start and that end, and then a
        // new session_starts is sent.
        var alastSessionEnd = PlayerPrefs.GetInt("SessionEnds", currentTimestamp);
        var lastSessionEnd = alastSessionEnd.ToDateTime();
        if ((DateTime.UtcNow - lastSessionEnd).TotalMinutes > EndSessionDelta)
        {
            var alastSessionStart = PlayerPrefs.GetInt("SessionStartsTime");
            var lastSessionStart = alastSessionStart.ToDateTime();
            API.Analytics.AddEvent("session_ends", sessionEndsCollector.Collect((int)(lastSessionEnd - lastSessionStart).TotalSeconds, lastSessionEnd.ToString(), false));
            API.Analytics.AddEvent("session_starts", sessionStartsCollector.Collect(false));
        }
        PlayerPrefs.SetInt("SessionStartsTime", currentTimestamp);
    }

    public void Open()
    {
        API.Mobile.OpenKongregateWindow();
    }

    public void Close()
    {
        API.Mobile.CloseKongregateWindow();
    }

    private void HandleKongregateEvent(String eventName)
    {
        switch (eventName)
        {
            case "KONG_API_EVENT_USER_CHANGED":
                DoCall();
                break;
            case "KONG_API_EVENT_LOGIN_COMPLETE":
                CheckKongName();
                break;
        }
    }

    private void CheckKongName()
    {
        if (!API.Services.IsGuest() && userModel.kongId.Equals(string.Empty))
        {
            DoCall();
        }
    }

    private void DoCall()
    {
        var call = _callFactory.Create<SetKongDataCall>();
        call.KongId = API.Services.GetUserId().ToString();
        call.KongUserName = API.Services.GetUsername();
        call.Call(
        (data) =>
        {

        }, null);
    }

    private void OnApplicationPause(bool pausing)
    {
        if (API != null)
        {
            if (pausing)
            {
                API.OnPause();
            }
            else
            {
                API.OnResume();
            }
        }
    }
}
