/*
 * Shows one arena rival as a selectable entry: avatar, name, level, rating, season icon and up to
 * four character cards. Init fills everything from an ArenaRival and marks the entry not eligible
 * when the rival was already defeated. SetSelected raises OnSelectedEvent with that rival, and
 * Dispose clears the subscribers and disposes the cards that were filled.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Calls.Arena;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Zaltanix.Rings.UI {
    public class PlayerArenaEntry : MonoBehaviour, IDisposable
    {
        [SerializeField]
        AvatarWidget avatar;

        [SerializeField]
        Text Name;

        [SerializeField]
        TextMeshProUGUI Level;

        [SerializeField]
        TextMeshProUGUI Elo;

        [SerializeField]
        Button button;

        [SerializeField]
        Image seasonIcon;

        [SerializeField]
        GameObject DisabledGO;

        [SerializeField]
        TextMeshProUGUI beatenText;

        [SerializeField]
        CharacterInfoWidget[] infoWidgets;

        /// <summary>
        /// Starts as an empty delegate so SetSelected can invoke it with no subscribers; Dispose
        /// resets it the same way to drop listeners.
        /// </summary>
        public Action<ArenaRival> OnSelectedEvent = delegate (ArenaRival rival) { };

		zaltanix.corebase.IGameStaticModel _gameStaticModel;
        ArenaRival rival;

		int MAX_RIVALS = 4;

		public void Init(IAssetProvider assetProvider, zaltanix.corebase.IGameStaticModel _gameStaticModel, ArenaRival rival)
        {
            this.rival = rival;
       
            avatar.Init(assetProvider, rival.avatar);
			// The shown name is the text before the first '#', so "name#123" shows "name" and a
			// nick without '#' shows in full.
			string[] tokens = rival.nick.Split('#');
			if(tokens.Length > 0){
				this.Name.text = tokens [0];
			}else{
				this.Name.text = rival.nick;
			}

			this.Elo.text = rival.elo.ToString();
			// The level is shown one higher than stored, so level 0 displays as 1.
			this.Level.text = (rival.level + 1).ToString();

            this.seasonIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(rival.arena_rank, false);
            // The icon is hidden when no sprite is found for arena_rank.
            this.seasonIcon.enabled = seasonIcon.sprite != null;

			// Needs at least MAX_RIVALS info widgets; slots past the rival's character count are
			// hidden.
			for (int i = 0; i < MAX_RIVALS; ++i) 
			{
				var widget = infoWidgets[i];
				if (i < rival.characters.Count) 
				{
					var rivalCharacter = rival.characters[i];
					widget.Init (assetProvider, _gameStaticModel, rivalCharacter);
					widget.gameObject.SetActive (true);
				}
				else 
				{
					widget.gameObject.SetActive (false);
				}
			}

            if (rival.defeated)
            {
                SetNotElegible();
            }
            else
            {
                SetElegible();
            }
        }

        public void SetRankingPosition (int rankingPosition) 
        {
            avatar.SetLevel (rankingPosition);
        }

        public void SetSelected()
        {
            OnSelectedEvent (rival);
        }

        public void SetElegible()
        {
            DisabledGO.SetActive(false);
            button.interactable = true;
            avatar.SetEnabled();
        }

        public void SetNotElegible()
        {
            DisabledGO.SetActive(true);
            button.interactable = false;
            avatar.SetDisabled();
            beatenText.text = LanguageWrapper.Get ("BU_BEATEN", LanguageSheetType.BUILDER);
        }

		public void DisableAsButton()
		{
			this.button.interactable = false;
		}

        private void OnDestroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            OnSelectedEvent = delegate (ArenaRival rivalDelegate) { };

			if (this.infoWidgets != null && this.rival != null && this.rival.characters != null) 
			{
				for (int i=0; i < this.infoWidgets.Length; ++i) 
				{
					// Only the cards that Init filled are disposed and hidden.
					if (i < this.rival.characters.Count) 
					{
						this.infoWidgets [i].Dispose ();
						this.infoWidgets [i].gameObject.SetActive (false);
					}
				}
			}
		}
	}
}
