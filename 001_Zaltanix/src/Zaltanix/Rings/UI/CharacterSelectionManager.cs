/*
 * Places character views into a fixed set of placeholder slots. usedPlaceHolders mirrors
 * teamPlaceholders by index and records which view occupies each slot. Add takes the first free
 * slot, Remove frees a slot by matching names, and Clear empties every slot and destroys the views
 * in them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Utils;
using Zaltanix.Rings.Base;
using DG.Tweening;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Config;
using Zaltanix.Core.Game.Base.Warehouses;
namespace Zaltanix.Rings.UI
{
    public class CharacterSelectionManager : MonoBehaviour
    {

        [Inject] private IAssetProvider assetProvider;

        /// <summary>
        /// Sized once in Awake from the list's count at that moment, so a list set later through
        /// SetPlaceHolders must keep the same count.
        /// </summary>
        private GameObject[] usedPlaceHolders;

        [SerializeField]
        public List<GameObject> teamPlaceholders = new List<GameObject>();

        public void SetPlaceHolders(List<GameObject> teamPlaceholders)
        {
            this.teamPlaceholders = teamPlaceholders;
        }


        private void Awake()
        {
            usedPlaceHolders = new GameObject[teamPlaceholders.Count];
        }

        public int Add(GameObject currentView, string characterId, Action<string> onClickCallback, Vector3 originalScale)
        {
            // If no slot is free, GetFreeSlot returns 0 and slot 0 is reused.
            var freeSlot = GetFreeSlot();
            usedPlaceHolders[freeSlot] = currentView;
            currentView.transform.SetParent(teamPlaceholders[freeSlot].transform);
            // Resets local position and rotation so the view sits at the placeholder's origin,
            // scaled by the value the caller passes.
            currentView.transform.localPosition = Vector3.zero;
            currentView.transform.localScale = originalScale;
            currentView.transform.localRotation = Quaternion.identity;
            teamPlaceholders[freeSlot].GetComponent<CharacterSelectionPlaceholder>().Setup(characterId, onClickCallback);
            return freeSlot;
        }

        public void Remove(GameObject characterView)
        {
            for (int i = 0; i < usedPlaceHolders.Length; i++)
            {
                if (usedPlaceHolders[i] != null)
                {
                    // Views are matched by GameObject name, and only the first match is freed;
                    // DetachChildren releases every child of that placeholder without destroying
                    // the view.
                    if (usedPlaceHolders[i].name == characterView.name)
                    {
                        usedPlaceHolders[i].transform.parent.DetachChildren();
                        teamPlaceholders[i].GetComponent<CharacterSelectionPlaceholder>().FreeResources();
                        usedPlaceHolders[i] = null;
                        break;
                    }
                }
            }
        }

        public int GetFreeSlot()
        {
            var index = 0;
            for (int i = 0; i < usedPlaceHolders.Length; i++)
            {
                if (usedPlaceHolders[i] == null)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public void ClearSlot(int index)
        {
            // Out-of-range indices are ignored; the view stays parented and the placeholder is not
            // freed.
            if (index >= 0 && index < usedPlaceHolders.Length)
                usedPlaceHolders[index] = null;
        }

        public void Clear()
        {
            for (int i = 0; i < teamPlaceholders.Count; i++)
            {
                // Children are detached before Destroy because Unity destroys an object only at
                // the end of the frame, so the view would otherwise still sit under the
                // placeholder until then.
                teamPlaceholders[i].transform.DetachChildren();
                if (usedPlaceHolders[i] != null)
                {
                    Destroy(usedPlaceHolders[i].gameObject);
                }
                usedPlaceHolders[i] = null;

            }
        }
    }
}
