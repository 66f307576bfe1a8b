using Zenject;
using Zaltanix.Rings.Utils;
using zaltanix.coreserver;
using zaltanix.coreserver.controllers;
using Zaltanix.Messaging;
using Zaltanix.Rings.UI;
using System;
using zaltanix.corebase;

namespace Zaltanix.Rings.Utils
{
    /// <summary>
    /// AOT Helper
    /// Special class which goal is to make third party code dependencies visible directly in our code in order avoid incovenient run-time exceptions 
    /// due to osme incompatibilities between the AOT compiler and the generics on the libs we are using.
    /// Pass for the AOT compiler all the gebnerics we are using with third party libs.
    /// </summary>
    public class AOTHelper
    {
        //Some stuff to make some generics visible to the AOT compiler and force them to be included
        //on the build
        Zaltanix.Messaging.IMessageBus _messageBus;
        SyncErrorEvent _erroEvent;
        static System.Action<Zaltanix.Messaging.IMessageBusEvent> na;

        /// <summary>
        /// This body matters only for compilation. It names the SyncErrorEvent instantiations of
        /// Subscribe, Notify and UnSubscribe so the AOT compiler generates them.
        /// </summary>
        public AOTHelper()
        {
            _erroEvent = new SyncErrorEvent();

            System.Action<Zaltanix.Messaging.IMessageBusEvent> a =
                (Zaltanix.Messaging.IMessageBusEvent evt)=>
                {
                    UnityEngine.Debug.Log("Doing shit so AOT compiles this motherfucking class");
                };


            _messageBus.Subscribe<SyncErrorEvent>(a);
            _messageBus.Notify(_erroEvent);
            _messageBus.UnSubscribe<SyncErrorEvent>(a);
            // Touching BuildingButtonData's fields keeps that type referenced from code.
            BuildingButtonData bbd = new BuildingButtonData();
            bbd.buttons = null;
            bbd.template_id = string.Empty;
        }
    }
}
