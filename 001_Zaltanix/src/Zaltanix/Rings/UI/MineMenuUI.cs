/*
 * Menu for one building. It shows the current level, production and storage from the template's
 * per-level arrays, and the upgrade cost compared with the user's stock of that resource. Setup
 * must run before Initialize, because Refresh reads the building models it stores. ImproveBuilding
 * disables the controls, sends the build request and plays spawn particles. A coroutine waits
 * until both the server callback and the particles have finished, then refreshes the view. Going
 * back also hides the building's portrait camera.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DoozyUI;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.buildings;
using System.Collections;
using Zaltanix.ExtensionMethods;
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Utils;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class MineMenuUI : BaseMenuUI
    {
        [Inject] public IGameStaticModel _gameStaticModel;
        /// <summary>
        /// Null when the injected model is not a RingsGameStaticModel.
        /// </summary>
        public RingsGameStaticModel _ringsStaticModel => _gameStaticModel as RingsGameStaticModel;
        [Inject] public IAssetProvider _assetProvider;
        [Inject] private UserController userController;
        [Inject] private BuildingSystem buildingSystem;
        [Inject] private BuildingConstructorManager buildingConstructorManager;
        
        [SerializeField] private TextMeshProUGUI titleText = null;
        [SerializeField] private TextMeshProUGUI titleLevelText = null;
        [SerializeField] private BuildingPortraitCamera cameraPortrait = null;

        [SerializeField] private TextMeshProUGUI improveText = null;
        [SerializeField] private TextMeshProUGUI currentProduction = null;
        [SerializeField] private TextMeshProUGUI nextProduction = null;
        [SerializeField] private TextMeshProUGUI currentStorage = null;
        [SerializeField] private TextMeshProUGUI nextStorage = null;
        [SerializeField] private Image resourceProductionIcon = null;
        [SerializeField] private Image resourceStorageIcon = null;
        [SerializeField] private TextMeshProUGUI costImproveValue = null;
        [SerializeField] private Image costImproveIcon = null;
        [SerializeField] private TextMeshProUGUI currentResourceValue = null;
        [SerializeField] private Image currentResourceIcon = null;
        [SerializeField] private Button improveButton = null;
        [SerializeField] private GameObject maxLevelText;
        [SerializeField] private GameObject currentResourcesWidget;
        /// <summary>
        /// The player's instance of the building, set by Setup.
        /// </summary>
        private BuildingDynamicModel buildingD;
        /// <summary>
        /// The building template, looked up by the instance's templateId in Setup.
        /// </summary>
        private BuildingStaticModel buildingS;
        [Inject]private NavActionsCollector navCollector;

        /// <summary>
        /// Cleared by the build callback. The view refreshes only after both this flag and
        /// waitingForParticles are false.
        /// </summary>
        private bool waitingForServer;
        private bool waitingForParticles;


        /// <summary>
        /// Must be called before Initialize, because Refresh dereferences both models.
        /// </summary>
        public void Setup(BuildingDynamicModel _building)
        {
            buildingD = _building;
            buildingS = _gameStaticModel.GetBuilding(buildingD.templateId);
        }

        public override void Initialize()
        {
            base.Initialize();
            Refresh();
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
        }

        /// <summary>
        /// Levels are zero-based indices into the template arrays, and the label shows level + 1.
        /// For example, stored level 0 shows as level 1, and the improve text shows level + 2, the
        /// next displayed level.
        /// </summary>
        void Refresh()
        {
            closeButton.interactable = true;
            titleText.text = LanguageWrapper.Get(buildingS.id.ToUpper() + "_TITLE", LanguageSheetType.BUILDER);
            titleLevelText.text = string.Format(LanguageWrapper.Get("BU_LEVEL", LanguageSheetType.BUILDER), buildingD.level + 1);

            //resource produced
            var _icon = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(buildingS.resource_produced[buildingD.level]));
            resourceProductionIcon.sprite = _icon;
            resourceStorageIcon.sprite = _icon;
            currentProduction.text = buildingS.resource_production[buildingD.level].ToResource();
            currentStorage.text = buildingS.resource_storage[buildingD.level].ToResource();

            // The maximum level is the last index of build_cost_1. With a length of 5, levels 0 to
            // 3 show upgrade data and level 4 shows the max-level state. Index level + 1 is also
            // read from the production, storage and build-resource arrays, so they must be at
            // least as long as build_cost_1.
            if (buildingD.level < BuildingMaxLevel()) //Max level
            {
                currentResourcesWidget.SetActive(true);
                maxLevelText.SetActive(false);
                // Shows the gain rather than the new total. For example, production of 10 now and
                // 15 at the next level gives "+" followed by 5 formatted with ToResource.
                nextProduction.text = "+" + (buildingS.resource_production[buildingD.level + 1] - buildingS.resource_production[buildingD.level]).ToResource();
                nextStorage.text = "+" + (buildingS.resource_storage[buildingD.level + 1] - buildingS.resource_storage[buildingD.level]).ToResource();

                var _resourceSprite = _assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(buildingS.build_resource_1[buildingD.level + 1]));
                costImproveIcon.sprite = _resourceSprite;
                var costImprove = buildingS.build_cost_1[buildingD.level + 1];
                costImproveValue.text = costImprove.ToResource();
                var userResource = userController.GetResourceAmount(buildingS.build_resource_1[buildingD.level + 1]);
                currentResourceValue.text = userResource.ToResource();
                currentResourceIcon.sprite = _resourceSprite;
                improveButton.gameObject.SetActive(true);
                // The button is enabled only when the user holds at least the cost in that
                // resource; an equal amount is enough.
                if (userResource >= costImprove)
                {
                    improveText.text = string.Format(LanguageWrapper.Get("BU_MINE_RESOURCES_ENOUGHT", LanguageSheetType.BUILDER), buildingD.level + 2);
                    improveButton.interactable = true;
                }
                else
                {
                    improveText.text = string.Format(LanguageWrapper.Get("BU_MINE_RESOURCES_NOT_ENOUGHT", LanguageSheetType.BUILDER), buildingD.level + 2);
                    improveButton.interactable = false;
                }
            }
            else
            {
                // At max level the cost widget, improve button and next values are hidden or
                // blanked.
                currentResourcesWidget.SetActive(false);
                maxLevelText.SetActive(true);
                improveText.text = string.Empty;
                improveButton.gameObject.SetActive(false);
                nextProduction.text = string.Empty;
                nextStorage.text = string.Empty;
            }
        }

        int BuildingMaxLevel()
        {
            return buildingS.build_cost_1.Length - 1;
        }

        /// <summary>
        /// Disables both buttons and sets both wait flags before the request, so the player cannot
        /// close or repeat the upgrade while it is pending.
        /// </summary>
        public void ImproveBuilding()
        {
            KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", 
                navCollector.Collect("Improve building", "Mine Menu", "improves a building"));
                
            improveButton.interactable = false;
            closeButton.interactable = false;
            waitingForServer = true;
            waitingForParticles = true;
            // Started before the request. Both flags are already true, so the coroutine reaches
            // its first yield at once and is waiting when the callbacks arrive.
            StartCoroutine("WaitForFinishBuilding");

            // Any status other than 200 clears both flags and refreshes at once. The coroutine
            // then also exits on its next check and refreshes a second time. On failure no
            // particles are started.
            var _status = buildingSystem.Build(buildingD.id, buildingD.level, true, OnImproveFinish);
            if (_status != 200)
            {
                waitingForServer = false;
                waitingForParticles = false;
                Refresh();
                return;
            }

            var particle = buildingConstructorManager.GetSpawnBuildingParticles();
            // The particles are placed on the placeholder that POSITION_BY_BUILDING assigns to
            // this template id.
            particle.transform.position = buildingConstructorManager.placeholders[buildingConstructorManager.POSITION_BY_BUILDING[buildingD.templateId]].transform.position;
            particle.StartParticles(null, OnparticlesFinish);
        }

        /// <summary>
        /// Polls at each frame end. The final Refresh re-enables the close button and sets the
        /// improve button according to the new level's cost.
        /// </summary>
        IEnumerator WaitForFinishBuilding()
        {
            while (waitingForServer || waitingForParticles)
                yield return new WaitForEndOfFrame();
            Refresh();
        }

        void OnImproveFinish()
        {
            waitingForServer = false;
        }

        void OnparticlesFinish()
        {
            waitingForParticles = false;
        }

        /// <summary>
        /// The portrait camera is hidden after the base navigation back.
        /// </summary>
        public override void GoBackMenu()
        {
            base.GoBackMenu();
            cameraPortrait.HidePortraitCamera();
        }

        /// <summary>
        /// Empty overrides replace the base blocking and unblocking hooks, so they leave this
        /// menu's controls unchanged.
        /// </summary>
        protected override void BlockingMenu()
        {

        }

        protected override void UnBlockingMenu()
        {

        }
    }
}
