/*
 * Area entry that Setup fills with wave portraits, a name label and an energy cost; Setup also
 * stores the two menus that the buttons open. The battle button opens the character-selection
 * menu. The editor button, shown only in debug builds, passes this zone level's id to the battle
 * editor and opens it. Listeners are added in OnEnable and removed in OnDisable, so they exist
 * only while the widget is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;

namespace Zaltanix.UI.Widgets
{
    public class AreaWidget : MonoBehaviour
    {
        [SerializeField]
        private Button GoToBattleButton;

        [SerializeField]
        private Button GoToBattleEditorButton;

        [SerializeField]
        private PortraitsWidget portraitsWidget;

        [SerializeField]
        private EnergyWidget EnergyWidget;

        public TextMeshProUGUI nameLabel;

        private BattleEditorMenu battleEditorMenu;
        private BattleCharacterSelectionMenu battleCharacterSelectionMenu;


        private ZoneLevelModel data;

        Color[] colors = { Color.blue, Color.cyan };

        void OnEnable()
        {
            GoToBattleButton.onClick.AddListener(GoToBattle);
            if (Debug.isDebugBuild)
            {
                GoToBattleEditorButton.gameObject.SetActive(true);
                GoToBattleEditorButton.onClick.AddListener(GoToBattleEditor);
            }
            else
            {
                GoToBattleEditorButton.gameObject.SetActive(false);
            }
        }

        void OnDisable()
        {
            GoToBattleButton.onClick.RemoveListener(GoToBattle);
            if (Debug.isDebugBuild)
            {
                GoToBattleEditorButton.onClick.RemoveListener(GoToBattleEditor);
            }
        }

        public void GoToBattle()
        {
            // Setup must have run first, because both menus come from it.
            DoozyUI.UIManager.ShowUiElement(battleCharacterSelectionMenu.uiElement.elementName);
        }

        public void GoToBattleEditor()
        {
            // Uses the id of the zone level stored by Setup.
            battleEditorMenu.SetExternalZoneLevel(data.id, true);
            DoozyUI.UIManager.ShowUiElement(battleEditorMenu.uiElement.elementName);
        }

        public void Setup(ZoneLevelModel _data, int energycost, BattleCharacterSelectionMenu _battleCharacterSelectionMenu, BattleEditorMenu _battleEditorMenu, Core.Game.AssetsProviders.IAssetProvider _assetProvider)
        {
            int i = 0;
            foreach (var waveData in _data.GetWavesData())
            {
                portraitsWidget.Setup(waveData, colors[i], _assetProvider);
                // portraitsWidget.Setup is called once per wave, with colours alternating by wave:
                // waves 0, 1 and 2 get blue, cyan and blue.
                i = (i + 1) % colors.Length;
            }
            data = _data;
            nameLabel.text = data.id;
            EnergyWidget.Setup(energycost);

            battleCharacterSelectionMenu = _battleCharacterSelectionMenu;
            battleEditorMenu = _battleEditorMenu;
        }
    }
}
