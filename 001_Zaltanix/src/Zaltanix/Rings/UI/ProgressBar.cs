/*
 * Manages a fixed pool of ProgressBarIcon objects that show each battle character's turn progress.
 * Show configures every pooled icon with the bar's start and finish positions, and it must run
 * before AddCharacter because configuring caches the components Initialize uses. AddCharacter
 * claims the first inactive icon and records it in activeIcons by character id. Remove, update and
 * clear then work only through that map.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Player;

namespace Zaltanix.Rings.UI
{
    public class ProgressBar :MonoBehaviour
    {
        #region INJECTS
        [Inject]
        public IAssetProvider assetProvider;
        [Inject]
        BattleManager battleManager;
        #endregion

        #region SERIALIZEFIELDS
        [SerializeField] GameObject bar;
        [SerializeField] RectTransform startPosition, finishPosition;
        /// <summary>
        /// The pool's size caps how many characters can be on the bar at once.
        /// </summary>
        public List<ProgressBarIcon> characterIcons = new List<ProgressBarIcon>();

        #endregion

        #region PRIVATE
        Dictionary<string, ProgressBarIcon> activeIcons = new Dictionary<string, ProgressBarIcon>();
        #endregion

        #region PUBLIC

        public void Show() {
            for (int i=0;i<characterIcons.Count;i++) {
                characterIcons[i].Configure(startPosition.anchoredPosition, finishPosition.anchoredPosition);
            }
        }

        public void Clear() {
            foreach (ProgressBarIcon p in activeIcons.Values) {
                p.UnLoad();
            }
            // Unloaded icons are inactive again, so AddCharacter can claim them.
            activeIcons.Clear();
        }

        public void AddCharacter(string id) {                    
            // If every icon is active, the loop finds none and nothing is added.
            for (int i=0;i<characterIcons.Count;i++) {
                if (characterIcons[i].active==false) {
                    RingsBattleCharacterController battleCharacterController = battleManager.GetActiveCharacterById(id);
                    Sprite portrait = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(battleCharacterController.GetViewId(),ConfigResources.TYPE_ICON.HEXAGON));
                    characterIcons[i].Initialize(id,portrait);
                    // An id already in the map keeps its first icon there.
                    if (!activeIcons.ContainsKey(id)) activeIcons.Add(id, characterIcons[i]);
                    break;
                }
            }
        }

        public void RemoveCharacter(string id) 
        {
            // Unknown ids are ignored, as in UpdateProgress.
            if (activeIcons.ContainsKey(id)) {
                activeIcons[id].UnLoad();
                activeIcons.Remove(id);
            }
        }

        public void UpdateAllProgress() {
            foreach (ProgressBarIcon p in activeIcons.Values) {
                p.UpdateProgress();                
            }
        }

        public void UpdateProgress(string id) {
            if (!activeIcons.ContainsKey(id)) return;
            activeIcons[id].UpdateProgress();
        }
        #endregion
    }
}
