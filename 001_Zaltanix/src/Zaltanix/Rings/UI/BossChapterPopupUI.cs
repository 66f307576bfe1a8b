/*
 * Shows a popup presenting a boss character chapter: star rarity, description, and render and
 * element sprites, looked up by character id and zone. Initialize loads the chapter first, and
 * only wires the buttons and fills the widgets if that lookup succeeds; otherwise it leaves at
 * once. The close and accept buttons both run the same handler, which plays a sound, invokes the
 * caller's callback and goes back. On teardown it can re-initialize the game menu when the popup
 * data asks for it.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.RingsCharacter;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI {
    public class BossChapterPopupUI : BasePopupUI {
        public TMP_Text descriptionLabel;
        public List<Image> stars;
        public Image render;
        public Image role;
        public Button acceptButton;

        [Inject]
        private IGameStaticModel _gameStaticModel;
        [Inject]
        private IAssetProvider _assetProvider;

        private RingsCharacterStaticModel currentStaticChar;
        private WidgetHelpers.PresentChapter bossChapter;

        /// <summary>
        /// Typed view over baseData; the explicit cast throws if the popup was opened with another
        /// data type.
        /// </summary>
        private BossChapterPopupData data {
            get { return (BossChapterPopupData) baseData; }
            set { baseData = value; }
        }

        public override void Initialize() {
            base.Initialize();

            bool success = InitChar();
            if (success) {
                DoButtons();
                Refresh();
            }
            else {
                GoBackMenu();
            }
        }

        public override void FreeResources() {
            base.FreeResources();
            
            var gameMenu = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
            // The game menu is rebuilt and asked to check for a menu change only when one exists
            // and the opener set forceGameMenuInitialize.
            if (gameMenu != null && data.forceGameMenuInitialize) {
                gameMenu.Initialize();
                gameMenu.CheckChangeMenu();
            }
        }
        
        bool InitChar() {
            bossChapter = WidgetHelpers.GetPresentChapterData(
                data.charId, data.keyZone, _gameStaticModel, _assetProvider);
            return bossChapter.success;
        }

        void DoStars() {
            for (int i = 0; i < stars.Count; i++) {
                // Shows the first rarity stars: with rarity 3 and five images, indices 0 to 2 are
                // active and 3 and 4 are hidden.
                stars[i].gameObject.SetActive(i < bossChapter.rarity);
            }
        }

        void Refresh() {
            DoStars();
            descriptionLabel.text = bossChapter.description;
            render.sprite = bossChapter.renderSprite;
            role.sprite = bossChapter.elementSprite;
        }

        private void DoButtons() {
            if (closeButton != null) {
                closeButton.onClick.AddListener(OnAccept);    
            }
            
            if (acceptButton != null) {
                acceptButton.onClick.AddListener(OnAccept);    
            }
        }

        private void OnAccept() {
            if (AudioCollection._instance != null) {
                AudioCollection._instance.Play("ui_confirm");
            }

            // The sound plays only if the audio collection instance exists, and the callback runs
            // before the popup goes back.
            if (data.callback != null) {
                data.callback();
            }
            GoBackMenu();
        }
    }

    public class BossChapterPopupData : BasePopupData {
        public Action callback;
        public string charId;
        public string keyZone;
        public bool forceGameMenuInitialize;

        public BossChapterPopupData(
            string _charId, 
            string _keyZone, 
            bool _forceGameMenuInitialize, 
            Action _callback
        ) {
            keyZone = _keyZone;
            callback = _callback;
            charId = _charId;
            forceGameMenuInitialize = _forceGameMenuInitialize;
        }
    }
}
