// Battle_Rings (scene id 3) and the additive battle scenes: the battle manager and its installer, the character pool,
// the behaviour-tree manager (ticked by the AI, not each frame), the battle canvas with its widgets and buttons, the
// menu canvas (the end screen, the chat, the popups and the GameMenuUI the menus expect), the tasks that load the
// terrain, start and leave the battle. Each additive scene holds a BattleTerrain with its sections and a LightingData.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using zaltanix.ar;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;
using Zenject;

namespace Host
{
    public static class BattleRings
    {
        /// <summary>The terrain sections of every battle scene (BattleWaveStaticModel.battleTerrainSection picks one).</summary>
        const int Sections = 3;
        /// <summary>Places for each team in a section, and skill buttons of the acting character.</summary>
        const int TeamPlaces = 5, SkillButtons = 4, TurnIcons = 12;

        /// <summary>The additive scenes the battle loads: the AR and arena ones, and each zone's battle_scene.</summary>
        public static void RegisterBattleScenes(RingsGameStaticModel data)
        {
            var names = new List<string> { "arena", "chapter_ar" };
            if (data != null)
                names.AddRange(data.Zones().Select(z => z.battle_scene).Where(n => !string.IsNullOrEmpty(n)));
            foreach (var name in names.Distinct())
                if (!EngineLoop.SceneNames.Contains(name))
                    EngineLoop.RegisterScene(name, BuildTerrainScene);
        }

        public static void Build(Scene scene)
        {
            var data = Game.StaticData;
            RegisterBattleScenes(data);
            Host.Build.BeginScene(MenuCanvas.ListElements);
            try
            {
                var managerObject = Host.Build.Object("BattleManager");
                // its terrain is found by name once the additive scene is in (BattleManager.LoadBattleAssets)
                var battleManager = Host.Build.Share(Host.Build.WireExcept(managerObject.AddComponent<BattleManager>(), "battleTerrain"));
                Host.Build.Object("CharactersPool").AddComponent<RingsCharactersPool>();
                // the AI ticks its trees itself (RingsBattleAIController.SelectSkill)
                Host.Build.Object("Behavior Manager").AddComponent<BehaviorManager>().UpdateInterval = UpdateIntervalType.Manual;

                var gameCamera = Host.Build.Object("GameCamera").AddComponent<Camera>();
                gameCamera.enabled = false;
                var arCamera = Host.Build.Object("ARCamera").AddComponent<Camera>();
                arCamera.enabled = false;
                var arManager = Host.Build.Wire(Host.Build.Object("ARManager").AddComponent<ARManager>());

                var ui = BattleCanvas(out var uiBattleController, out var widgetInfoPlaceAR);
                Host.Build.Share(uiBattleController);

                // the UI prefab every scene carries; the battle has no island, so the main menu's city is an empty stand-in
                var noCity = Host.Build.Object("City");
                BuilderStandIns();
                MenuCanvas.Build(noCity, data, battle: true);

                var context = Host.Build.Object("SceneContext");
                var sceneContext = context.AddComponent<SceneContext>();
                sceneContext.Installers.Add(context.AddComponent<Zaltanix.Messaging.DIMessageBusInstaller>());
                sceneContext.Installers.Add(Host.Build.Add<DIBattleInstaller>(context, ("battleManager", battleManager), ("uiBattleController", uiBattleController)));
                sceneContext.Installers.Add(BuilderInstaller());

                var tasks = Host.Build.Object("Tasks");
                tasks.AddComponent<TaskList>().tasks = new Task[]
                {
                    Host.Build.Add<TaskLoadAdittiveSceneAndWait>(tasks, ("SetLightingData", true)),
                    Host.Build.Add<TaskChangeLighting>(tasks, ("sceneLightConfig", Host.Build.Asset<SceneLightingConfig>()),
                        ("skybox", new Material(Shader.Find("Skybox"))), ("sun", Host.Build.Object("Sun").AddComponent<Light>())),
                    tasks.AddComponent<TaskInitBattle>(),
                    tasks.AddComponent<TaskLoadChatInBattle>(),
                    Host.Build.Add<TaskStartBattle>(tasks, ("arManager", arManager), ("hideUIForAR", new[] { ui }),
                        ("widgetInfoPlaceAR", widgetInfoPlaceAR)),
                };
                var exitTasks = Host.Build.Object("ExitTasks");
                var exit = exitTasks.AddComponent<TaskList>();
                exit.runOnExit = true;
                exit.tasks = new Task[]
                {
                    exitTasks.AddComponent<TaskFreeSkillManager>(),
                    Host.Build.Add<TaskDisableAR>(exitTasks, ("arManager", arManager)),
                    exitTasks.AddComponent<TaskUnloadAdittiveBattleScene>(),
                };
            }
            finally
            {
                Host.Build.EndScene();
            }
        }

        /// <summary>
        /// The objects DIBuilderInstaller binds, for the menus of the UI prefab that inject them (GameMenuUI, the map):
        /// a building manager with no island, shared before the menus are wired. The installer (which also binds the
        /// construction menu) is made after them, by BuilderInstaller.
        /// </summary>
        public static void BuilderStandIns()
        {
            var managers = Host.Build.Object("BuildingsManager");
            Host.Build.Share(managers.AddComponent<BuildingsButtonsWarehouse>());
            Host.Build.Share(Host.Build.Add<BuildingConstructorManager>(managers, ("placeholders", new List<BuildingPlaceholder>()),
                ("bossIslandManager", Host.Build.Add<BossIslandManager>(Host.Build.Object("BossIsland", managers.transform),
                    ("bossPlaceHolders", new List<BossIslandManager.BossPlaceHolder>())))));
            Host.Build.Share(Host.Build.Object("ParticlesToResources").AddComponent<ParticlesToResources>());
        }

        public static DIBuilderInstaller BuilderInstaller()
        {
            return Host.Build.Add<DIBuilderInstaller>(Host.Build.Object("BuilderContext"),
                ("buildingsButtonsWarehouse", Host.Build.Shared[typeof(BuildingsButtonsWarehouse)]),
                ("buildingManager", Host.Build.Shared[typeof(BuildingConstructorManager)]),
                ("buildingConstruction", Host.Build.Shared[typeof(BuildingConstruictionMenuUI)]),
                ("particlesToResources", Host.Build.Shared[typeof(ParticlesToResources)]));
        }

        // The battle canvas: the widgets pool, the turn bar, the boss bar, the skill buttons, the wave banner, the skill
        // and buff panels, and the auto, pause and speed buttons with the pause menu (the buttons wired as in the scene).
        static GameObject BattleCanvas(out UIBattleController controller, out GameObject widgetInfoPlaceAR)
        {
            var canvasObject = Host.Build.UIObject("BattleCanvas", null);
            var canvas = canvasObject.AddComponent<Canvas>();
            var pool = Host.Build.UIObject("WidgetsPool", canvasObject.transform).AddComponent<WidgetsPool>();
            Host.Build.Add<BattleCanvas>(canvasObject, ("widgetsPool", pool), ("canvas", canvas));
            var t = canvasObject.transform;

            var progress = Host.Build.UIObject("ProgressBar", t);
            var progressBar = progress.AddComponent<ProgressBar>();
            progressBar.characterIcons = Enumerable.Range(0, TurnIcons)
                .Select(i => Host.Build.Child<ProgressBarIcon>(progress.transform, "TurnIcon" + i, new[] { typeof(CanvasGroup) })).ToList();
            Host.Build.Wire(progressBar);

            var skills = Host.Build.UIObject("Skills", t).AddComponent<UIBattleSkills>();
            skills.buttons = Enumerable.Range(0, SkillButtons).Select(i =>
            {
                var button = Host.Build.Child<SkillBattleButton>(skills.transform, "Skill" + i, new[] { typeof(Button), typeof(Image) });
                button.GetComponent<Button>().onClick.AddListener(button.OnButtonClick);
                // hidden until ShowButtons shows the skills of the player's character on its turn
                button.gameObject.SetActive(false);
                return button;
            }).ToList();

            var manualAuto = Host.Build.Child<ManualAutoButton>(t, "AutoButton", new[] { typeof(Button) });
            manualAuto.GetComponent<Button>().onClick.AddListener(manualAuto.OnManualAutoButton);
            var time = Host.Build.Child<TimeButton>(t, "SpeedButton", new[] { typeof(Button) });
            time.GetComponent<Button>().onClick.AddListener(time.OnTimeButton);

            var pauseMenuObject = Host.Build.UIObject("PauseBattleMenu", t);
            var pauseElement = pauseMenuObject.AddComponent<UIElement>();
            pauseElement.elementName = "PauseBattleMenu";
            var pauseMenu = pauseMenuObject.AddComponent<PauseBattleMenu>();
            var pause = Host.Build.Child<PauseButton>(t, "PauseButton", new[] { typeof(Button) }, ("pauseBattleMenu", pauseMenu));
            pause.GetComponent<Button>().onClick.AddListener(pause.OnButtonClick);
            foreach (var icon in new[] { "pauseIcon", "playIcon" }) pause.transform.Find(icon).gameObject.AddComponent<Image>();
            Host.Build.Set(pauseMenu, "pauseButton", pause);
            Host.Build.Set(pauseMenu, "uiElement", pauseElement);
            var continueButton = Host.Build.UIObject("Continue", pauseMenuObject.transform).AddComponent<Button>();
            continueButton.onClick.AddListener(pauseMenu.OnContinueButtonClick);
            var leaveButton = Host.Build.UIObject("Leave", pauseMenuObject.transform).AddComponent<Button>();
            leaveButton.onClick.AddListener(pauseMenu.OnLeaveButtonClick);
            pauseMenuObject.SetActive(false);

            var banner = Host.Build.UIObject("NewWaveBanner", t);
            var bannerElement = banner.AddComponent<UIElement>();
            bannerElement.elementName = "NewWaveBanner";
            var waveText = Host.Build.UIObject("NewWaveText", banner.transform).AddComponent<TMPro.TextMeshProUGUI>();
            banner.SetActive(false);

            var background = Host.Build.UIObject("Background", t).AddComponent<Button>();
            controller = Host.Build.Add<UIBattleController>(canvasObject, ("progressBar", progressBar), ("battleSkills", skills),
                ("manualAutoButton", manualAuto), ("newWaveBanner", bannerElement), ("newWaveText", waveText));
            background.onClick.AddListener(controller.BackgroundClicked);
            Host.Build.Wire(controller);

            widgetInfoPlaceAR = Host.Build.UIObject("WidgetInfoPlaceAR", t);
            return canvasObject;
        }

        /// <summary>
        /// An additive battle scene: its BattleTerrain (found by name) with the terrain effects and the sections, each
        /// with the places of both teams, their pivots and centres, and its cameras (the active one is the main camera),
        /// and the LightingData the battle applies.
        /// </summary>
        static void BuildTerrainScene(Scene scene)
        {
            Host.Build.BeginScene(MenuCanvas.ListElements);
            try
            {
                BuildTerrain(scene);
            }
            finally
            {
                Host.Build.EndScene();
            }
        }

        static void BuildTerrain(Scene scene)
        {
            var terrainObject = Host.Build.Object("BattleTerrain");
            var sections = Enumerable.Range(0, Sections).Select(i => Section(terrainObject.transform, i)).ToList();
            Host.Build.Add<BattleTerrain>(terrainObject, ("id", scene.name), ("sections", sections),
                ("effects", Host.Build.Wire(terrainObject.AddComponent<BattleTerrainEffects>())));

            var lighting = Host.Build.Object("LightingData");
            Host.Build.Add<SceneLightingData>(lighting, ("lightData", Host.Build.Asset<SceneLightingConfig>()),
                ("skybox", new Material(Shader.Find("Skybox"))), ("sun", Host.Build.Object("Sun", lighting.transform).AddComponent<Light>()));
        }

        static SectionBattleTerrain Section(Transform terrain, int index)
        {
            var go = Host.Build.Object("Section" + index, terrain);
            go.transform.localPosition = new Vector3(index * 100f, 0f, 0f);
            var section = go.AddComponent<SectionBattleTerrain>();
            section.localCharsPivot = Host.Build.Object("LocalPivot", go.transform).transform;
            section.enemyCharsPivot = Host.Build.Object("EnemyPivot", go.transform).transform;
            section.localCharsPivot.localPosition = new Vector3(0f, 0f, -6f);
            section.enemyCharsPivot.localPosition = new Vector3(0f, 0f, 6f);
            section.enemyCharsPivot.localRotation = Quaternion.Euler(0f, 180f, 0f);
            section.localCharactersPositions = Places(section.localCharsPivot, "Local");
            section.enemyCharactersPositions = Places(section.enemyCharsPivot, "Enemy");
            section.localEffectsPositions = section.localCharactersPositions.Select(p => Host.Build.Object("Effect", p.transform).transform).ToList();
            section.enemyEffectsPositions = section.enemyCharactersPositions.Select(p => Host.Build.Object("Effect", p.transform).transform).ToList();
            section.localCenterPosition = Host.Build.Object("LocalCenter", section.localCharsPivot).transform;
            section.enemyCenterPosition = Host.Build.Object("EnemyCenter", section.enemyCharsPivot).transform;
            section.sectionCamera = SectionCamera(go.transform, "SectionCamera", index == 0);
            section.localSkillCamera = SectionCamera(go.transform, "LocalSkillCamera", false);
            section.bossCamera = SectionCamera(go.transform, "BossCamera", false);
            section.localSkillPosition = Host.Build.Object("LocalSkillPosition", go.transform).transform;
            section.enemyBossPosition = Host.Build.Object("EnemyBossPosition", section.enemyCharsPivot);
            section.bossInfo = new BossSectionInfo
            {
                bossObjectsActivated = Host.Build.Object("BossObjectsActivated", go.transform),
                bossObjectsDeactivated = Host.Build.Object("BossObjectsDeactivated", go.transform),
            };
            section.bossInfo.bossObjectsActivated.SetActive(false);
            return section;
        }

        static List<GameObject> Places(Transform pivot, string team)
        {
            return Enumerable.Range(0, TeamPlaces).Select(i =>
            {
                var place = Host.Build.Object(team + "Place" + i, pivot);
                place.transform.localPosition = new Vector3((i - TeamPlaces / 2) * 2.5f, 0f, (i % 2) * 1.5f);
                return place;
            }).ToList();
        }

        static Camera SectionCamera(Transform section, string name, bool active)
        {
            var go = Host.Build.Object(name, section);
            go.tag = "MainCamera";
            go.transform.localPosition = new Vector3(0f, 8f, -18f);
            var camera = go.AddComponent<Camera>();
            // the camera sways between two waypoints (BattleCamera.CreateTweens)
            var waypoints = new[] { new Vector3(-1f, 8f, -18f), new Vector3(1f, 8.5f, -18f) }.Select((p, i) =>
            {
                var waypoint = Host.Build.Object("Waypoint" + i, section);
                waypoint.transform.localPosition = p;
                return waypoint;
            }).ToArray();
            Host.Build.Wire(Host.Build.Add<BattleCamera>(go, ("CameraWaypoints", waypoints), ("Duration", 6f), ("Resolution", 10)));
            go.SetActive(active);
            return camera;
        }
    }
}
