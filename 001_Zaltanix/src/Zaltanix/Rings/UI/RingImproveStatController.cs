/*
 * Shows a ring's stat modifiers on a fixed pool of stat widgets and animates the changes when the
 * ring is improved. Init hides every widget, creates fresh lookup tables and claims widgets from
 * the pool in order, one per modifier, remembering each modifier's value. UpdateStats compares
 * each modifier with its remembered value. A changed value updates the record and starts that
 * widget's improve animation. A stat type not seen before claims the next free widget and plays
 * its new-stat effect. Init must run before UpdateStats, which uses the dictionaries Init creates.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class RingImproveStatController : MonoBehaviour, IDisposable
    {
        [SerializeField]
        protected Color baseStatColor;
        [SerializeField]
        RingImprovedStatWidget[] statsWidgets;

        IAssetProvider assetProvider;

        /// <summary>
        /// The last shown value for each stat type name, used to detect changes.
        /// </summary>
        Dictionary<string, float> oldModifiers;

        Dictionary<string, RingImprovedStatWidget> widgets;

        /// <summary>
        /// Index of the next unused widget in statsWidgets. The pool size caps how many stats can
        /// be shown, and going past it throws IndexOutOfRangeException.
        /// </summary>
        int lastFreeIndex = 0;

        public void Init(ItemRing ring, IAssetProvider assetProvider)
        {
            widgets = new Dictionary<string, RingImprovedStatWidget>();
            oldModifiers = new Dictionary<string, float>();
            this.assetProvider = assetProvider;

            for (int i = 0; i < statsWidgets.Length; i++)
            {
                statsWidgets[i].Dispose();
            }
            lastFreeIndex = 0;

            foreach (var mod in ring.Modifiers)
            {
                SetupWidget(mod);
            }
        }

        private RingImprovedStatWidget SetupWidget(Zaltanix.RPG.Stats.StatModifier mod)
        {
            var widget = statsWidgets[lastFreeIndex];
            // A second modifier with the same key makes Dictionary.Add throw ArgumentException.
            widgets.Add(mod.type.ToString(), widget);
            InitializeStatWidget(mod, widget);
            oldModifiers.Add(mod.type.Name, mod.GetValue());
            lastFreeIndex++;
            return widget;
        }

        private void InitializeStatWidget(Zaltanix.RPG.Stats.StatModifier modifier, RingImprovedStatWidget widget)
        {
            var statName = modifier.type.ToString();
            var icon = WidgetHelpers.GetStatIcon(modifier.type.ToString(), assetProvider);
            widget.SetStat(statName, modifier.GetValue(), icon);
        }

        public void UpdateStats(ItemRing ring)
        {
            foreach (var mod in ring.Modifiers)
            {
                if (widgets.ContainsKey(mod.type.Name))
                {
                    var widget = widgets[mod.type.Name];
                    if (oldModifiers.ContainsKey(mod.type.Name))
                    {
                        float oldValue = oldModifiers[mod.type.Name];
                        float newValue = mod.GetValue();
                        // For example, a remembered 10 and a new 12 store 12 and animate a +2
                        // gain. Equal values do nothing.
                        if (oldValue != newValue)
                        {
                            oldModifiers[mod.type.Name] = newValue;
                            // Passing null means nothing is notified when the animation ends.
                            widget.DoImprovedAnimation(mod, null);
                        }
                    }

                }
                else                                  //no estaba, debe mostrarse un nuevo stat
                {
                    // The claimed widget shows the current value right away, and then the new-stat
                    // effect plays.
                    var newWidget = SetupWidget(mod);
                    newWidget.DoNewStat();
                }
            }
        }

        /// <summary>
        /// Hides every pooled widget and stops its tweens. The dictionaries remain until the next
        /// Init replaces them.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < statsWidgets.Length; i++)
            {
                statsWidgets[i].Dispose();
            }
        }
    }
}
