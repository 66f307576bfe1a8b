// Tower_Rings (scene id 2): the tower's 3D world with its camera (tag towerCamera), the floors laid out by
// CreateLevels and dragged by DragHandler, the tower configuration, the menu canvas (TowerMenu, TowerTutorial, the
// rank and rules popups), the team selection zone, TaskInitTutorial (which starts the main menu, as on the island, for
// the tower's menu to follow) and TaskEnterTower, which opens the tower menu or, without enough heroes, the tower tutorial.
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.taskmanager;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Tower;
using Zaltanix.Rings.UI;
using Zaltanix.Tasks;
using Zenject;

namespace Host
{
    public static class TowerRings
    {
        /// <summary>Heroes a player needs to climb the tower (each hero rests tower_lock_time hours after a floor).</summary>
        const int MinCharsToEnterTower = 3;

        public static void Build(Scene scene)
        {
            var data = Game.StaticData;
            Host.Build.BeginScene(MenuCanvas.ListElements);
            try
            {
                var config = Config(data);
                var world = Host.Build.Object("World");
                var cameraObject = Host.Build.Object("TowerCamera");
                cameraObject.tag = "MainCamera";
                var camera = cameraObject.AddComponent<Camera>();
                cameraObject.transform.localPosition = new Vector3(0f, 2f, -12f);
                var towerCamera = Host.Build.Object("TowerCameraTarget", cameraObject.transform);
                towerCamera.tag = "towerCamera";

                var levels = Host.Build.Share(Host.Build.Add<CreateLevels>(Host.Build.Object("CreateLevels"), ("config", config),
                    ("cameraMain", camera), ("world", world),
                    ("prefabLevel", Host.Build.Prefab<LevelMarkerController>("LevelMarker", m => m.gameObject.AddComponent<BoxCollider>()).transform),
                    ("dot", Host.Build.Prefab<Transform>("Dot")),
                    ("prefabTower", Host.Build.Prefab<BoxCollider>("TowerSection").transform)));
                var drag = Host.Build.Share(Host.Build.Add<DragHandler>(cameraObject, ("cameraMain", camera), ("config", config),
                    ("createLevels", levels)));

                BattleRings.BuilderStandIns();
                var easyTouch = Host.Build.Object("EasyTouch");
                easyTouch.SetActive(false);
                var tutorialObject = Host.Build.Object("Tutorial");
                var fsm = tutorialObject.AddComponent<PlayMakerFSM>();
                fsm.enabled = false;
                var tutorial = Host.Build.Share(Host.Build.Add<Zaltanix.Controllers.Tutorial.TutorialController>(tutorialObject, ("fsm", fsm), ("tutorialId", "RingsTutorial")));
                var city = Host.Build.Object("City");
                MenuCanvas.Build(city, data, menus =>
                {
                    Host.Build.Set(menus[typeof(TowerMenu)], "world", world);
                    Host.Build.Set(menus[typeof(TowerMenu)], "createLevels", levels);
                    Host.Build.Set(menus[typeof(TowerMenu)], "dragHandler", drag);
                    Host.Build.Set(menus[typeof(TowerTutorial)], "world", world);
                    Host.Build.Set(menus[typeof(TowerTutorial)], "config", config);
                });
                Host.Build.Wire(tutorial);

                var context = Host.Build.Object("SceneContext");
                var sceneContext = context.AddComponent<SceneContext>();
                sceneContext.Installers.Add(context.AddComponent<Zaltanix.Messaging.DIMessageBusInstaller>());
                sceneContext.Installers.Add(BattleRings.BuilderInstaller());

                // the team for a floor is chosen on the selection zone, as on the island
                var tasks = Host.Build.Object("Tasks");
                tasks.AddComponent<TaskList>().tasks = new Task[]
                {
                    Host.Build.Add<TaskLoadArenaCharacterSelectionZone>(tasks, ("sceneName", GameRings.ArenaSelectionZoneScene),
                        ("defenseMenu", Host.Build.Shared[typeof(SetDefenseMenu)]), ("battleMenu", Host.Build.Shared[typeof(BattleCharacterSelectionMenu)])),
                    Host.Build.Add<TaskInitTutorial>(tasks, ("tutorial", tutorial), ("easyTouch", easyTouch), ("city", city),
                        ("intro", Host.Build.Shared[typeof(IntroPopup)])),
                    Host.Build.Add<TaskEnterTower>(tasks, ("config", config)),
                };
            }
            finally
            {
                Host.Build.EndScene();
            }
        }

        // The tower's layout (a floor per TOWER level of the data, eight to a turn) and its tutorial texts.
        static TowerConfig Config(RingsGameStaticModel data)
        {
            int floors = data != null ? data.GetZoneLevelModelKeysByZoneAndDifficult("TOWER", RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count : 0;
            return Host.Build.Asset<TowerConfig>(("minCharsToEnterTower", MinCharsToEnterTower), ("levelsToCreate", Mathf.Max(floors, 1)),
                ("notCharsSteps", new TowerTutorialData { steps = new[] { "TU_TOWER_NOT_CHARS" }, data = new[] { MinCharsToEnterTower.ToString() } }),
                ("tutorialSteps", new TowerTutorialData
                {
                    steps = new[] { "TU_TOWER_1", "TU_TOWER_2", "TU_TOWER_3" },
                    data = new[] { "", "", "" },
                }));
        }
    }
}
