/*
 * Extends the UI Button with optional callbacks that run after the base select and deselect
 * handling, letting other code react when the event system moves selection onto or off the button;
 * unset callbacks are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using DoozyUI;

namespace Zaltanix.Rings.Utils
{
    public class CustomButton : Button
    {
        public Action OnDeselectCallback;
        public Action OnSelectCallback;
        
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            
            if (OnDeselectCallback != null)
            {
                OnDeselectCallback();
            }
        }
        
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            
            if (OnSelectCallback != null)
            {
                OnSelectCallback();
            }
        }
    }
}
