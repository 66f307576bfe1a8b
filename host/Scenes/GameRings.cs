// Game_Rings, the island and its menus (scene id 1): the camera rig, the city with its building placeholders, boss
// island, island populator and the explorer's boat, the building manager and its installer, the tutorial, the menu
// canvas, and the tasks the Kernel runs on entering it. Also registers the game's scenes (see Game.cs) and adds to
// Start_Rings the boot tasks that load the player's data.
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.corebase;
using zaltanix.game;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Bosses;
using Zaltanix.Rings.Base.Sales;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Rings.Island;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Utils;
using Zaltanix.Tasks;
using Zenject;

namespace Host
{
    public static partial class Game
    {
        /// <summary>The game's scenes (Start_Rings is registered first, as build index 0) and the resources they load.</summary>
        static partial void RegisterGameScenes(ref bool registered)
        {
            EngineLoop.RegisterScene("Game_Rings", GameRings.Build);
            EngineLoop.RegisterScene("Tower_Rings", TowerRings.Build);
            EngineLoop.RegisterScene("Battle_Rings", BattleRings.Build);
            EngineLoop.RegisterScene(GameRings.ArenaSelectionZoneScene, GameRings.BuildArenaSelectionZone);
            BattleRings.RegisterBattleScenes(null);
            Views.Register();
            registered = true;
        }

        /// <summary>The game's static data (loaded by the boot tasks; null before).</summary>
        public static RingsGameStaticModel StaticData
        {
            get
            {
                var container = ProjectContext.HasInstance ? ProjectContext.Instance.Container : null;
                return container != null && container.HasBinding<IGameStaticModel>() ? container.Resolve<IGameStaticModel>() as RingsGameStaticModel : null;
            }
        }
    }

    public static partial class StartRings
    {
        /// <summary>
        /// The boot tasks that bring the player's data: the region of the chat, the login, the warehouses and leveling
        /// from the player's data, Kongregate's session (its event reads that data), and the chat's connection (once a
        /// game: TaskChat completes when the channels are subscribed, and its ChatReconnect object then stays).
        /// </summary>
        static partial void AddGameBootTasks(GameObject tasks, List<Task> boot)
        {
            boot.Add(tasks.AddComponent<TaskInitRegionChat>());
            boot.Add(tasks.AddComponent<zaltanix.game.TaskAuthenticate>());
            boot.Add(tasks.AddComponent<zaltanix.coreserver.TaskLogin>());
            boot.Add(tasks.AddComponent<Zaltanix.Rings.Base.Warehouses.TaskInitWarehousesRings>());
            boot.Add(tasks.AddComponent<zaltanix.video.TaskInitVideoAds>());
            boot.Add(tasks.AddComponent<zaltanix.inapp.TaskInitInApps>());
            boot.Add(tasks.AddComponent<TaskInitPlayerLeveling>());
            boot.Add(tasks.AddComponent<TaskInitKongregate>());
            boot.Add(Host.Build.Add<TaskChat>(tasks, ("chatReconnect", Host.Build.Object("ChatReconnect").AddComponent<ChatReconnect>())));
        }
    }

    public static class GameRings
    {
        /// <summary>The additive scene holding the 3D team placeholders of the team selection and arena defence menus.</summary>
        public const string ArenaSelectionZoneScene = "ArenaCharacterSelectionZone";
        /// <summary>Building slots: BuildingConstructorManager.POSITION_BY_BUILDING uses 0 to 16.</summary>
        const int Placeholders = 17;

        public static void Build(Scene scene)
        {
            var data = Game.StaticData;
            Host.Build.BeginScene(MenuCanvas.ListElements);
            try
            {
                var portrait = CameraRig();
                var city = Host.Build.Object("City");

                // the building slots, in a ring around the main building
                var buildingsRoot = Host.Build.Object("Buildings", city.transform);
                Host.Build.Set(portrait, "buildingsRoot", buildingsRoot);
                var placeholders = new List<BuildingPlaceholder>();
                for (int i = 0; i < Placeholders; i++)
                {
                    var slot = Host.Build.Object("Placeholder_" + i, buildingsRoot.transform);
                    float angle = i * Mathf.PI * 2f / Placeholders;
                    slot.transform.localPosition = i == 0 ? Vector3.zero : new Vector3(Mathf.Cos(angle) * 30f, 0f, Mathf.Sin(angle) * 30f);
                    slot.AddComponent<BoxCollider>();
                    var target = Host.Build.Object("CamTarget", slot.transform);
                    placeholders.Add(Host.Build.Add<BuildingPlaceholder>(slot, ("camTarget", target.transform)));
                }

                // the boss island: a place for each boss of the game data
                var bossIsland = Host.Build.Object("BossIsland", city.transform);
                var bosses = Host.Build.Add<BossIslandManager>(bossIsland, ("cam", portrait),
                    ("bossPlaceHolders", (data != null ? data.GetAllBossInfoKeys() : new List<string>()).Select(id =>
                    {
                        var place = Host.Build.Object(id, bossIsland.transform);
                        return new BossIslandManager.BossPlaceHolder
                        {
                            id = id,
                            transform = place.transform,
                            camPos = Host.Build.Object("CamPos", place.transform).transform,
                        };
                    }).ToList()));

                var spawn = Host.Build.Object("SpawnBuildingParticles", city.transform);
                var spawnParticles = Host.Build.Object("Particles", spawn.transform).AddComponent<ParticleSystem>();
                var spawnEvents = Host.Build.Add<ParticlesEvents>(spawn, ("events", new List<ParticlesEvents.ParticlesEvent>
                {
                    new ParticlesEvents.ParticlesEvent { time = 0f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.PLAY, particles = new List<ParticleSystem> { spawnParticles } },
                    new ParticlesEvents.ParticlesEvent { time = 1f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.PLAY, customCallback = true },
                    new ParticlesEvents.ParticlesEvent { time = 2f, typeEvent = ParticlesEvents.PARTICLES_EVENT_TYPE.STOP, particles = new List<ParticleSystem> { spawnParticles } },
                }));

                var island = Island(city);

                // the managers DIBuilderInstaller binds
                var managers = Host.Build.Object("BuildingsManager");
                var buttons = managers.AddComponent<BuildingsButtonsWarehouse>();
                var manager = Host.Build.Add<BuildingConstructorManager>(managers, ("placeholders", placeholders),
                    ("bossIslandManager", bosses), ("spawnBuildingParticles", spawnEvents));
                var particlesToResources = ParticlesToResources();
                Host.Build.Share(manager);
                Host.Build.Share(buttons);
                Host.Build.Share(particlesToResources);

                var easyTouch = Host.Build.Object("EasyTouch");
                easyTouch.SetActive(false);

                // the tutorial (its progress is "tutorial_RingsTutorial", as the analytics read it): its state machine is
                // started by TutorialController.Enable
                var tutorialObject = Host.Build.Object("Tutorial");
                var fsm = tutorialObject.AddComponent<PlayMakerFSM>();
                fsm.enabled = false;
                var tutorial = Host.Build.Share(Host.Build.Add<TutorialController>(tutorialObject, ("fsm", fsm), ("tutorialId", "RingsTutorial")));
                // the condition the controller asks its object for (CanBeEnabled)
                tutorialObject.AddComponent<Zaltanix.Rings.Tutorial.Conditions.BasicTutorialCondition>();

                MenuCanvas.Build(city, data);
                Host.Build.Wire(tutorial);
                Host.Tutorial.Build(tutorial);
                Host.Chat.Build();

                var context = Host.Build.Object("SceneContext");
                var sceneContext = context.AddComponent<SceneContext>();
                sceneContext.Installers.Add(context.AddComponent<Zaltanix.Messaging.DIMessageBusInstaller>());
                sceneContext.Installers.Add(Host.Build.Add<DIBuilderInstaller>(context, ("buildingsButtonsWarehouse", buttons),
                    ("buildingManager", manager), ("buildingConstruction", Shared<BuildingConstruictionMenuUI>()),
                    ("particlesToResources", particlesToResources)));

                var tasks = Host.Build.Object("Tasks");
                tasks.AddComponent<TaskList>().tasks = new Task[]
                {
                    tasks.AddComponent<TaskCreateBuildings>(),
                    tasks.AddComponent<TaskInitBosses>(),
                    Host.Build.Add<TaskPopulateIsland>(tasks, ("islandPopulator", island)),
                    Host.Build.Add<TaskLoadArenaCharacterSelectionZone>(tasks, ("sceneName", ArenaSelectionZoneScene),
                        ("defenseMenu", Shared<SetDefenseMenu>()), ("battleMenu", Shared<BattleCharacterSelectionMenu>())),
                    tasks.AddComponent<TaskRefreshSales>(),
                    tasks.AddComponent<TaskShowSalesPopup>(),
                    Host.Build.Add<TaskInitTutorial>(tasks, ("tutorial", tutorial), ("easyTouch", easyTouch), ("city", city),
                        ("intro", Shared<IntroPopup>())),
                };
            }
            finally
            {
                Host.Build.EndScene();
            }
        }

        static T Shared<T>() where T : Component
        {
            return (T)Host.Build.Shared[typeof(T)];
        }

        // The island camera: a pivot turned by CameraRotationController (two rotation roots), the main camera with its
        // portrait animation (BuildingPortraitCamera), and the cinematic camera of the boss summons.
        static BuildingPortraitCamera CameraRig()
        {
            var rig = Host.Build.Object("CameraRig");
            var yRoot = Host.Build.Object("YRotation", rig.transform);
            var xRoot = Host.Build.Object("XRotation", yRoot.transform);
            var cameraObject = Host.Build.Object("Main Camera", xRoot.transform);
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.transform.localPosition = new Vector3(0f, 40f, -90f);
            var target = Host.Build.Object("CameraTargetPosition", xRoot.transform);
            target.transform.localPosition = new Vector3(0f, 30f, -70f);
            var rotation = Host.Build.Share(Host.Build.Add<CameraRotationController>(rig, ("cameraMain", cameraObject),
                ("cameraMainTargetPosition", target), ("yRotationRoot", yRoot), ("xRotationRoot", xRoot)));
            var portrait = Host.Build.Share(Host.Build.Add<BuildingPortraitCamera>(cameraObject, ("cameraRotation", rotation),
                ("goHelper", Host.Build.Object("CameraHelper"))));

            var cinematic = Host.Build.Object("CinematicCamera");
            cinematic.AddComponent<Camera>();
            Host.Build.Share(Host.Build.Wire(cinematic.AddComponent<CinematicCamera>()));
            cinematic.SetActive(false);
            return portrait;
        }

        // The heroes walking on the island: two groups of places and one flight route for the flying ones.
        static IslandPopulator Island(GameObject city)
        {
            var islandObject = Host.Build.Object("Island", city.transform);
            var groups = new List<IslandPopulator.CharacterPlaceholdersGroup>();
            for (int g = 0; g < 2; g++)
            {
                var group = Host.Build.Object("Group" + g, islandObject.transform);
                groups.Add(new IslandPopulator.CharacterPlaceholdersGroup
                {
                    groupId = g,
                    placeholders = Enumerable.Range(0, 4).Select(i =>
                    {
                        var place = Host.Build.Object("Place" + i, group.transform);
                        place.transform.localPosition = new Vector3(g * 20f - 10f, 0f, i * 5f);
                        return place;
                    }).ToList(),
                });
            }
            var routeObject = Host.Build.Object("Route0", islandObject.transform);
            var route = new IslandPopulator.FlightCharacterRoute
            {
                idRoute = "Route0",
                loopDuration = 20f,
                aheadGO = Host.Build.Object("Ahead", routeObject.transform),
                points = Enumerable.Range(0, 4).Select(i =>
                {
                    var point = Host.Build.Object("Point" + i, routeObject.transform);
                    point.transform.localPosition = new Vector3(Mathf.Cos(i * Mathf.PI / 2f) * 25f, 12f, Mathf.Sin(i * Mathf.PI / 2f) * 25f);
                    return point;
                }).ToList(),
            };
            return Host.Build.Add<IslandPopulator>(islandObject, ("minCharacters", 2), ("maxCharacters", 6), ("entropy", 0.5f),
                ("plhGroups", groups), ("routes", new List<IslandPopulator.FlightCharacterRoute> { route }));
        }

        // Collected resources fly to their counters.
        static ParticlesToResources ParticlesToResources()
        {
            var go = Host.Build.Object("ParticlesToResources");
            var counters = Host.Build.Object("Counters", go.transform);
            var particle = Host.Build.Prefab<ParticleSystem>("ResourceParticle").gameObject;
            return Host.Build.Add<ParticlesToResources>(go, ("particlePrefab", particle), ("targets",
                new[] { RESOURCE_TYPE.GOLD, RESOURCE_TYPE.TECH, RESOURCE_TYPE.ENERGY, RESOURCE_TYPE.ARENA_TICKETS }.Select(r =>
                    new ParticlesToResources.ResourceTarget { resource = r, target = Host.Build.Object(r.ToString(), counters.transform).transform }).ToList()));
        }

        /// <summary>
        /// The additive scene with the 3D selection zone (tag ArenaCharacterSelectionZone): four team placeholders that
        /// the team selection and the arena defence menus put the chosen heroes on.
        /// </summary>
        public static void BuildArenaSelectionZone(Scene scene)
        {
            var zone = Host.Build.Object("ArenaCharacterSelectionZone");
            zone.tag = "ArenaCharacterSelectionZone";
            var places = Enumerable.Range(0, 4).Select(i =>
            {
                var place = Host.Build.Object("TeamPlaceholder" + i, zone.transform);
                place.transform.localPosition = new Vector3(i * 3f - 4.5f, 0f, 0f);
                place.AddComponent<CharacterSelectionPlaceholder>();
                return place;
            }).ToList();
            Host.Build.Add<CharacterSelectionManager>(zone, ("teamPlaceholders", places));
            Host.Build.Add<ArenaCharacterSelectionZone>(zone, ("teamPlaceholders", places));
        }
    }
}
