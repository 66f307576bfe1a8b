/*
 * Arena defense screen where the player picks up to MAX_CHARACTER_SELECTED owned characters.
 * Initialize fills a double grid with one widget per owned character, then preselects the current
 * defense from arenaSystem; all lookups are keyed by the character's dynamic id. A click toggles a
 * character: selecting loads and places its battle view in the selection zone and fills a
 * placeholder widget, deselecting undoes this. The ok button sends the chosen ids to arenaSystem,
 * waits for the call and then goes back, which is refused with a notice while the defense is not
 * ready. FreeResources tears all of this down so that Initialize can rebuild it.
 */
using Zaltanix.Messaging;
using UnityEngine;
using DoozyUI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ExtensionMethods;
using zaltanix.corebase;
using System.Collections.Generic;
using UnityEngine.UI;
using Zaltanix.Rings.Calls.Arena;
using System.Collections;
using Rings.Widgets;
using Zaltanix.Rings.Base;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.core.model.character;

namespace Zaltanix.Rings.UI
{
    public class SetDefenseMenu : BaseMenuUI
    {
        [Inject] private ArenaSystem arenaSystem;
        [Inject] private RingsUserModel userModel;
        [Inject] private IAssetProvider assetProvider;
        [Inject] private IGameStaticModel gameStaticModel;
        [Inject(Id = "localplayer")] private zaltanix.corebase.IGameDynamicModel gameDynamicModel;
        [Inject] private IWarehouse<Character> charactreWarehouse;
        [Inject] private IMessageBus bus;
        [SerializeField] private GameObject characterInfoWidgetPrefab;
        [SerializeField] private CharacterSelectionManager characterSelectionManager;
        [SerializeField] private GameObject selectionZone;
        /// <summary>
        /// When the selection reaches this count, further picks are ignored and FullSelected is
        /// published.
        /// </summary>
        [SerializeField] private int MAX_CHARACTER_SELECTED = 4;
        [SerializeField] private DoubleGridWidget doubleGrid;
        [SerializeField] private Button okButton;
        [SerializeField] private CharacterInfoWidget[] selectedCharactersInfoWidget;
        public DragManager dragManager;
        /// <summary>
        /// Every owned character as an ArenaRivalCharacter; it also limits which saved defense
        /// entries are preselected.
        /// </summary>
        private Dictionary<string, ArenaRivalCharacter> rivals = new Dictionary<string, ArenaRivalCharacter>();
        private Dictionary<string, CharacterInfoWidget> ownedCharacters = new Dictionary<string, CharacterInfoWidget>();
        /// <summary>
        /// Current selection, each entry holding the static id, the spawned view and the
        /// placeholder slot.
        /// </summary>
        private Dictionary<string, CharacterViewInfo> charactersSelected = new Dictionary<string, CharacterViewInfo>();
        private RingsGameDynamicModel ringsDynamicModel;

        /// <summary>
        /// Called by the scene-load task; the selection manager is taken from the zone object
        /// itself.
        /// </summary>
        public void SetSelectionZone(GameObject selectionZone)
        {
            CharacterSelectionManager characterSelectionManager = selectionZone.GetComponent<CharacterSelectionManager>();
            this.selectionZone = selectionZone;
            this.characterSelectionManager = characterSelectionManager;
        }

        /// <summary>
        /// The grid must be filled before the previous defense is applied, because preselection
        /// needs the rivals and ownedCharacters entries. The ok listener added here is removed
        /// again in FreeResources.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ringsDynamicModel = (RingsGameDynamicModel)gameDynamicModel;
            selectionZone.SetActive(true);

            AdOwnedCharactersToGrid();
            SetPreviousDefenseSelected();
            doubleGrid.Initialize();

            okButton.onClick.AddListener(SetDefense);
            CheckToEnableOkButton();
        }

        /// <summary>
        /// Defense entries whose dynamic id is not among the owned characters are skipped; a saved
        /// defense of 3 with one unknown id preselects 2.
        /// </summary>
        private void SetPreviousDefenseSelected()
        {
            List<ArenaRivalCharacter> defense = arenaSystem.GetDefense();
            for (int i = 0; i < defense.Count; i++)
            {
                if (rivals.ContainsKey(defense[i].dynamicId))
                {
                    AddViews(defense[i].staticId, defense[i].dynamicId);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so rivals and ownedCharacters must be empty, as
        /// FreeResources leaves them, before this runs.
        /// </summary>
        private void AdOwnedCharactersToGrid()
        {
            List<RingsCharacterModel> characters = ringsDynamicModel.GetSortedCharacters();
            foreach(RingsCharacterModel character in characters)
            {
                GameObject charWidgetGO = Instantiate(characterInfoWidgetPrefab, transform, false);
                CharacterInfoWidget characterWidget = charWidgetGO.GetComponent<CharacterInfoWidget>();

                ArenaRivalCharacter ch = new ArenaRivalCharacter();
                ch.staticId = character.TemplateId;
                ch.dynamicId = character.Id;
                ch.rarity = character.rarity;
                ch.level = character.Level;

                characterWidget.Init(assetProvider, gameStaticModel, ch, bus, dragManager, OnCharacterClicked);

                doubleGrid.AddGameObject(characterWidget.gameObject);

                rivals.Add(ch.dynamicId, ch);
                ownedCharacters.Add(ch.dynamicId, characterWidget);
            }
        }

        /// <summary>
        /// Maps a static id to a dynamic id by scanning the sorted characters, and the last match
        /// wins; with no match the argument is used as is. The click then toggles that character;
        /// with 4 of 4 selected, an unselected click changes nothing, but the ok button check still
        /// runs.
        /// </summary>
        private void OnCharacterClicked(string staticId)
        {
            string id = staticId;
            List<RingsCharacterModel> characters = ringsDynamicModel.GetSortedCharacters();
            foreach (RingsCharacterModel character in characters)
            {
                if (character.staticId == staticId)
                {
                    id = character.dynamicModel.id;
                }
            }
            // Si ya esta seleccionado
            if (charactersSelected.ContainsKey(id))
            {
                DeleteView(id);
                charactersSelected.Remove(id);
            }
            // Si no esta seleccionado y hay lugar
            else if (charactersSelected.Count < MAX_CHARACTER_SELECTED)
            {
                AddViews(staticId, id);
            }

            CheckToEnableOkButton();
        }

        /// <summary>
        /// One selection is enough to enable ok; for example, 3 of 4 enables it and publishes
        /// NotFullSelected.
        /// </summary>
        private void CheckToEnableOkButton()
        {

            if (charactersSelected.Count > 0)
            {
                okButton.interactable = true;
            }
            else
            {
                okButton.interactable = false;
            }

            if (charactersSelected.Count == MAX_CHARACTER_SELECTED)
            {
                bus.Notify<FullSelected>();
            }
            else
            {
                bus.Notify<NotFullSelected>();
            }
        }

        /// <summary>
        /// Undoes AddViews and CreateInfoView, but leaves the charactersSelected entry for the
        /// caller to remove. Removing it here would break the loop over Keys in FreeResources.
        /// </summary>
        private void DeleteView(string id)
        {
            CharacterViewInfo viewInfo = charactersSelected[id];
            assetProvider.UnloadResource(viewInfo.id);
            characterSelectionManager.Remove(viewInfo.view.gameObject);
            selectedCharactersInfoWidget[viewInfo.placeholderIndex].Dispose();
            selectedCharactersInfoWidget[viewInfo.placeholderIndex].gameObject.SetActive(false);
            Destroy(viewInfo.view.gameObject);
            ownedCharacters[id].SetSelected(false);
        }

        /// <summary>
        /// Needs dynamicId to be present in rivals and ownedCharacters; CreateInfoView registers
        /// the selection and provides the placeholder slot.
        /// </summary>
        private void AddViews(string staticId, string dynamicId)
        {
            CharacterViewInfo viewInfo = CreateInfoView(staticId, dynamicId);
            selectedCharactersInfoWidget[viewInfo.placeholderIndex].Init(assetProvider, gameStaticModel, rivals[dynamicId], dragManager, OnCharacterClicked);
            selectedCharactersInfoWidget[viewInfo.placeholderIndex].gameObject.SetActive(true);
            ownedCharacters[dynamicId].SetSelected(true);
        }

        /// <summary>
        /// Loads the view prefab named in the static data and reads its scale before making an
        /// instance. The selection manager then places the instance and returns the placeholder
        /// index.
        /// </summary>
        private CharacterViewInfo CreateInfoView(string characterId, string dynamicId)
        {
            RingsCharacterStaticModel staticData = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(characterId);

            RingsBattleCharacterView view = assetProvider.ProvideResourceByName<RingsBattleCharacterView>(staticData.view);

            Vector3 scale = view.transform.localScale;

            view = Instantiate(view, transform, false);

            int placeholderIndex = characterSelectionManager.Add(view.gameObject, characterId, OnCharacterClicked, scale);

            CharacterViewInfo viewInfo = new CharacterViewInfo();
            viewInfo.id = characterId;
            viewInfo.dynamicId = dynamicId;
            viewInfo.placeholderIndex = placeholderIndex;
            viewInfo.view = view;

            charactersSelected.Add(dynamicId, viewInfo);

            return viewInfo;
        }

        /// <summary>
        /// Views are deleted while ownedCharacters still holds the grid widgets, because DeleteView
        /// unmarks them; the widget map is replaced only at the end.
        /// </summary>
        public override void FreeResources()
        {
            base.FreeResources();
            selectionZone.SetActive(false);

            characterSelectionManager.Clear();
            doubleGrid.Clear();
            rivals.Clear();

            foreach (string id in charactersSelected.Keys)
            {
                DeleteView(id);
            }
            charactersSelected.Clear();

            okButton.onClick.RemoveAllListeners();
            ownedCharacters = new Dictionary<string, CharacterInfoWidget>();
        }

        /// <summary>
        /// The ids are sent in the dictionary's enumeration order.
        /// </summary>
        private void SetDefense()
        {
            if (AudioCollection._instance != null)
                AudioCollection._instance.Play("ui_click");

            List<string> characters = new List<string>();
            foreach (KeyValuePair<string, CharacterViewInfo> character in charactersSelected)
                characters.Add(character.Value.dynamicId);

            arenaSystem.SetDefense(characters);

            StartCoroutine(WaitSetDefenseCall());
        }

        /// <summary>
        /// Polls every 0.1 seconds while the set-defense call is in progress. It then goes back
        /// through the override, so if the defense is still not ready the notice is shown instead.
        /// </summary>
        IEnumerator WaitSetDefenseCall()
        {
            var arena = arenaSystem;
            while (arena.Status == ArenaSystem.ArenaSystemStatus.CALLING_SET_DEFENSE)
            {
                yield return new WaitForSeconds(0.1f);
            }
            GoBackMenu();
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        /// <summary>
        /// Leaving is refused with a localized notice until arenaSystem reports the defense as
        /// ready; the close button also leads here.
        /// </summary>
        public override void GoBackMenu()
        {
            if (!arenaSystem.IsDefenseReady())
            {
                var title = LanguageWrapper.Get("ME_SET_DEFENSE_TITLE", LanguageSheetType.NOTIFICATIONS);
                var txt = LanguageWrapper.Get("ME_SET_DEFENSE_MSG", LanguageSheetType.NOTIFICATIONS);
                MenuProvider.EnablePopup(title, txt, null, this);
            }
            else
            {
                base.GoBackMenu();
            }
        }
    }
}
