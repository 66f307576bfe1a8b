/*
 * Shows one ring in the full ring list with its icon, position marker, level and rarity stars. It
 * tracks two separate flags: selected, shown by the borders, centers and a particle effect, and
 * selected-to-sell, shown by a check mark. SetRing fills the view and stores the ring, the slot id
 * and the click callback. A slot id other than -1 marks the ring as equipped, turns on the white
 * overlay and clears the selection. OnRingClick plays the click sound and passes this widget to
 * the callback, which can then query GetRing, IsSelected, IsSelectedToSell and IsEquipped.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Items;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class RingCompleteWidget : MonoBehaviour
    {
        [SerializeField]
        GameObject selectedBorder;
        [SerializeField]
        GameObject notSelectedBorder;
        [SerializeField]
        GameObject selectedCenter;
        [SerializeField]
        GameObject notSelectedCenter;
        [SerializeField]
        Image icon;
        [SerializeField]
        GameObject selectedCheck;
        [SerializeField]
        GameObject whiteAlpha;
        [SerializeField]
        TextMeshProUGUI levelValue;
        [SerializeField]
        ParticleSystem ringSelected;

        ItemRing ring;
        /// <summary>
        /// A value of -1 means the ring is in no slot; IsEquipped tests exactly this.
        /// </summary>
        int slotId;

        [SerializeField]
        List<GameObject> positionPoints = new List<GameObject>();
        [SerializeField]
        List<GameObject> rarityStars = new List<GameObject>();

        /// <summary>
        /// Optional. When it is null, a click only plays the sound.
        /// </summary>
        Action<RingCompleteWidget> onClickCallback;

        bool selected = false;
        bool selectedToSell = false;

        /// <summary>
        /// ring must not be null, because its TemplateId, Position, Level and Template are read
        /// without checks.
        /// </summary>
        public void SetRing(ItemRing ring, IAssetProvider assetProvider, int slotId = -1, Action<RingCompleteWidget> onClickCallback = null)
        {
            gameObject.SetActive(true);
            this.ring = ring;
            this.slotId = slotId;
            this.onClickCallback = onClickCallback;
            icon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetRingIcon(ring.TemplateId));
            // Position markers are one-based: Position 1 lights positionPoints[0]. A Position of 0
            // or above the marker count lights none of them.
            for (int i = 1; i <= positionPoints.Count; i++)
            {
                if (i == ring.Position)
                {
                    positionPoints[i - 1].SetActive(true);
                }
                else
                {
                    positionPoints[i - 1].SetActive(false);
                }
            }

            // For a ring that is not equipped, SelectRing is not called, so the selected flag and
            // its visuals keep their previous state.
            if (slotId == -1)
            {
                whiteAlpha.SetActive(false);
            }
            else
            {
                whiteAlpha.SetActive(true);
                SelectRing(false);
            }

            levelValue.text = "LV " + ring.Level;
            // Lights stars from index 0 up to the template's rarity minus one and hides the rest.
            for (int i = 0; i < rarityStars.Count; i++)
            {
                if (i < ring.Template.rarity)
                {
                    rarityStars[i].SetActive(true);
                }
                else
                {
                    rarityStars[i].SetActive(false);
                }
            };
            // Hides the sell check mark without changing selectedToSell.
            selectedCheck.SetActive(false);
        }

        public void SelectRing(bool select)
        {
            selected = select;
            if (select)
            {
                selectedBorder.SetActive(true);
                notSelectedBorder.SetActive(false);
                selectedCenter.SetActive(true);
                notSelectedCenter.SetActive(false);
                // The particle object is activated before Play. On deselect it is deactivated
                // rather than stopped.
                ringSelected.gameObject.SetActive(true);
                ringSelected.Play();
            }
            else
            {
                selectedBorder.SetActive(false);
                notSelectedBorder.SetActive(true);
                selectedCenter.SetActive(false);
                notSelectedCenter.SetActive(true);
                ringSelected.gameObject.SetActive(false);
            }
        }

        public void SelectToSell(bool select)
        {
            selectedToSell = select;
            if (selectedToSell)
            {
                selectedCheck.SetActive(true);
            }
            else
            {
                selectedCheck.SetActive(false);
            }
        }

        public void OnRingClick()
        {
            // The sound plays on every click, whether or not a callback is set.
            AudioCollection._instance.Play("ui_click");
            if (onClickCallback != null)
            {
                onClickCallback(this);
            }
        }

        public ItemRing GetRing()
        {
            return ring;
        }

        public bool IsSelected()
        {
            return selected;
        }

        public bool IsSelectedToSell()
        {
            return selectedToSell;
        }

        public bool IsEquipped()
        {
            if(slotId != -1)
            {
                return true;
            }
            return false;
        }
    }
}
