/*
 * Routes clicks on a character placed as this object's first child to a callback that receives the
 * stored character id. Setup must run after the character has been parented, or it only logs an
 * error. FreeResources clears the id, the callback and the button's handler, so later clicks do
 * nothing.
 */
using System;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class CharacterSelectionPlaceholder : MonoBehaviour
    {
        private Button3D button3d;
        private string characterId;

        private Action<string> onClickCallback;

        public void Setup(string characterId, Action<string> onClickCallback)
        {
            this.characterId = characterId;
            this.onClickCallback = onClickCallback;

            if(transform.childCount > 0 && transform.GetChild(0) != null)
            {
                button3d = transform.GetChild(0).GetComponent<Button3D>();

                // Plain assignment replaces any earlier handler, so calling Setup again on the
                // same child does not stack callbacks.
                button3d.OnClickEvent = OnClick;
            }
            else
            {
                Debug.LogError("#CharacterSelectionPlaceholder# Antes de llamar a setup se debe situar al personaje como hijo del placeholder.");
            }
        }

        public void FreeResources()
        {
            this.characterId = string.Empty;
            this.onClickCallback = null;
            if (button3d != null)
            {
                button3d.OnClickEvent = null;
            }
        }

        private void OnClick()
        {
            // After FreeResources the empty id stops the callback even if the button still fires.
            if (!string.IsNullOrEmpty(characterId) && onClickCallback != null)
            {
                onClickCallback(characterId);
            }
        }
    }
}
