/*
 * Buys an in-game item with a server call and tracks which item is being bought and how the last
 * purchase ended. Each Purchase overload first refuses to start while a purchase is IN_PROCESS. It
 * then stores one callback style and clears the other, and hands off to CommonPurchase, which
 * records the context and item and calls RequestInGame. On success the server reply sends
 * analytics and then invokes the stored callback; on error it only invokes the callback.
 * Initialize sets the result to SUCCESS so the in-process guard lets the first purchase through.
 */
using UnityEngine;
using zaltanix.corebase;
using zaltanix.coreserver.calls.inapp;
using Zenject;
using System.Collections.Generic;
using System;
using Zaltanix.Core.Analytics;

namespace zaltanix.inapp
{
    public class InGameSystem : IInGameSystem, IInitializable
    {
        #region Atributes


        [Inject]
        private IAnalyticsProvider _analyticsProvider;       
        /// <summary>
        /// Caller-supplied label for the current purchase, used as the first analytics segment and
        /// as the resource event source in SendEvents.
        /// </summary>
        private string _context;
        /// <summary>
        /// At most one of this and _onPurchaseEnds is set at a time, because each Purchase overload
        /// assigns its own callback and nulls the other.
        /// </summary>
        OnPurchase _purchaseFinishedAction;
        OnInGamePurchaseEnds _onPurchaseEnds;

        #endregion

        #region Properties

        /// <summary>
        /// InGame that is being executed or was the last one executed.
        /// </summary>
        public InGameStaticModel InGame
        {
            get;
            protected set;
        }

        /// <summary>
        /// Last InGame executed result.
        /// </summary>
        public PURCHASE_RESULT LastPurchaseResult
        {
            get;
            protected set;
        }

        #endregion

        #region Public Methods
    
        /// <summary>
        /// Try to purchase the InGame item.
        /// </summary>
        /// <param name="inGame">InGame object</param>
        /// <param name="purchaseFinishedAction">What to do when the purchase finish.</param>
        [Obsolete("Purchase(InGameStaticModel, string, OnPurchase) method is deprecated, please use Purchase(InAppStaticModel, string, OnInGamePurchaseEnds) instead.")]
        public void Purchase(InGameStaticModel inGame, string context, OnPurchase purchaseFinishedAction)
        {
            // A request made while another is pending is dropped silently, and neither callback is
            // invoked for it.
            if (LastPurchaseResult == PURCHASE_RESULT.IN_PROCESS)
            {
                return;
            }
            _purchaseFinishedAction = purchaseFinishedAction;
            // Clearing the other callback style stops a callback left over from an earlier
            // purchase from firing for this one.
            _onPurchaseEnds = null;

            CommonPurchase(inGame, context);
        }

        public void Purchase(InGameStaticModel inGame, string context, OnInGamePurchaseEnds onPurchaseEnds)
        {
            if (LastPurchaseResult == PURCHASE_RESULT.IN_PROCESS)
            {
                return;
            }
            _onPurchaseEnds = onPurchaseEnds;
            _purchaseFinishedAction = null;

            CommonPurchase(inGame, context);
        }

        private void CommonPurchase(InGameStaticModel inGame, string context)
        {
            _context = context;
            InGame = inGame;
            // Setting IN_PROCESS before the call blocks re-entry until one of the reply handlers
            // replaces it with SUCCESS or ERROR.
            LastPurchaseResult = PURCHASE_RESULT.IN_PROCESS;
            RequestInGame();
        }

        void RequestInGame()
        {
            // The SceneContext is looked up on every request, so one must exist in the loaded
            // scene; otherwise the next line dereferences null.
            SceneContext sceneContext = UnityEngine.Object.FindObjectOfType<SceneContext>();
            DiContainer container = sceneContext.Container;
            var callInGame = container.Resolve<CallInGame>();
            callInGame.inGame = InGame.id;
            callInGame.Call(
                (callData) =>
                {
                    // The result is set before SendEvents and the callbacks run, so both read the
                    // final state.
                    LastPurchaseResult = PURCHASE_RESULT.SUCCESS;
                    SendEvents();

                    if (_purchaseFinishedAction != null)
                    { 
                        _purchaseFinishedAction.Invoke(LastPurchaseResult); 
                    }
                    if (_onPurchaseEnds != null)
                    { 
                        // The reply is cast with as, so the callback receives null if the reply is
                        // not a CallInGame.
                        _onPurchaseEnds.Invoke(callData as CallInGame);
                    }
                } , 
                (callData) =>
                {
                    // The error path sends no analytics and only reports to the callbacks.
                    LastPurchaseResult = PURCHASE_RESULT.ERROR;

                   if (_purchaseFinishedAction != null)
                    { 
                        _purchaseFinishedAction.Invoke(LastPurchaseResult); 
                    }
                    if (_onPurchaseEnds != null)
                    { 
                        _onPurchaseEnds.Invoke(callData as CallInGame);
                    }
                }
            );
        }

        /// <summary>
        /// Sends three events for the item: a design event segmented by context and "InGame", a
        /// subtraction of amount of resource (the cost), and an addition of amount_result of
        /// result_resource. For example, amount 50 and amount_result 1 produce a -50 event and a +1
        /// event.
        /// </summary>
        void SendEvents()
        {
            var parameters = new Dictionary<string, string>();
            var segments = new string[] { _context, "InGame" };
            var designEvent = new DesignEvent(InGame.id, parameters, segments);
            _analyticsProvider.SendEvent(designEvent);

            var resourceEvent = new ResourceEvent(
                ResourceEvent.EType.Substraction, _context, InGame.id, InGame.amount, InGame.resource);
            _analyticsProvider.SendEvent(resourceEvent);

            resourceEvent = new ResourceEvent(
                ResourceEvent.EType.Addition, _context, InGame.id, InGame.amount_result, InGame.result_resource);
            _analyticsProvider.SendEvent(resourceEvent);
        }

        public void Initialize()
        {
            LastPurchaseResult = PURCHASE_RESULT.SUCCESS;

        }

        #endregion
    }
}
