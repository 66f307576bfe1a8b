/*
 * Reports how long scene loads take. Once injection completes it subscribes to loading-end events,
 * maps each scene to a loading type and sends the timing through the Kongregate API. While the API
 * is unavailable, results are queued and a coroutine on the controller retries later.
 */
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Messaging;
using zaltanix.taskmanager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
    class LoadingCollector : PropCollector
    {
        [InjectAttribute]
        KongregateRingsController kongregateController;
        [InjectAttribute]
        IMessageBus bus;

        /// <summary>
        /// Results waiting for the API; the event handler fills it and waitAndSendEvent empties it.
        /// </summary>
        List<Dictionary<string, object>> oldResults = new List<Dictionary<string, object>>();

        public LoadingCollector()
        {
        }

        [InjectAttribute]
        public void OnInject()
        {
            bus.Subscribe<LoadingEndEvent>((evt) =>
            {
                LoadingEndEvent casted = ((LoadingEndEvent)evt);
                string type = string.Empty;
                // A scene not listed leaves the type as an empty string, and the event is still
                // collected and sent.
                switch (casted.scene)
                {
                    case "Start_Rings":
                        type = "LaunchingGame";
                        break;
                    case "Game_Rings":
                        type = "MainMenu";
                        break;
                    case "Battle_Rings":
                        type = "BattleLoading";
                        break;
                    case "Tower_Rings":
                        type = "TowerLoading";
                        break;
                }
                // Delta is scaled by 1000 and truncated, so 1.2345 becomes 1234.
                Dictionary<string, object> result = Collect(type, (int)(casted.delta * 1000));
                if (result != null)
                {
                    KongregateAPI api = KongregateAPI.GetAPI();
                    if (api != null)
                    {
                        api.Analytics.AddEvent("loading_ends", result);
                    }
                    else
                    {
                        oldResults.Add(result);
                        // Each queued result starts its own coroutine; the first one that succeeds
                        // sends and clears the whole queue, and later ones find it empty.
                        kongregateController.StartCoroutine(waitAndSendEvent());
                    }
                }
            });
        }

        private IEnumerator waitAndSendEvent()
        {
            yield return new WaitForSeconds(120);
            // If the API is still null or a send throws, the exception is swallowed and the queue
            // is not cleared, so it waits for the next coroutine, including entries already sent.
            try
            {

                foreach (Dictionary<string, object> r in oldResults)
                {
                    KongregateAPI.GetAPI().Analytics.AddEvent("loading_ends", r);
                }
                oldResults.Clear();
            }
            catch { }
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            LoadingEnds le = new LoadingEnds();
            this.props = le.GetProps();
            SetProp(LoadingEndsFields.loading_type, (string)list[0]);
            SetProp(LoadingEndsFields.load_time_ms, (int)list[1]);
            return this.props;
        }
    }
}
