// The game's project-wide installers on the ProjectContext prefab (see Game.BuildProjectContext), with the objects
// their inspector fields name. Where a generic installer of the first commit and a Rings one bind the same contracts,
// the Rings one is used (DIGameDataInstaller, DIWarehousesInstaller, DIBuildingInstaller, DIItemInstaller,
// DICharacterInstaller, DISalesInstaller, DIQuestsSystemInstaller and DISkillCallsInstaller are left out).
using UnityEngine;
using zaltanix.buildings;
using zaltanix.inapp;
using zaltanix.input;
using zaltanix.kernel;
using zaltanix.taskmanager;
using zaltanix.video;
using Zaltanix.Assets.Game.Scripts.Installers;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game;
using Zaltanix.Game.Installers;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Bosses;
using Zaltanix.Rings.Calls;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.InApp;
using Zaltanix.Rings.Kernel;
using Zaltanix.Rings.Resource;
using Zaltanix.Rings.Sales;
using Zaltanix.Rings.Util;
using Zaltanix.Tasks;
using zaltanix.rings.chat;

namespace Host
{
    public static partial class Game
    {
        static partial void AddGameInstallers(GameObject go)
        {
            // the framework's own: the model's services (JSON, the player's resources) and the game server's client
            go.AddComponent<zaltanix.corebase.DICoreBaseInstaller>();
            go.AddComponent<zaltanix.coreserver.DICoreServerInstaller>();
            // a device without AR (no installer binds the engine the battle and the team selection ask)
            Build.Add<BindInstance>(go, ("contract", BindInstance.Names(typeof(zaltanix.ar.IAREngine))),
                ("concrete", typeof(zaltanix.ar.NoAREngine).AssemblyQualifiedName));

            go.AddComponent<DIRingsGameStaticModelInstaller>();
            go.AddComponent<DIRingsServerCallsInstaller>();
            go.AddComponent<DIRingsItemInstaller>();
            go.AddComponent<DIRingsBuildingInstaller>();
            // the purchases: the game's in-app system over the device store (no store here: it answers that a purchase failed)
            var inApp = Build.Wire(Build.Object("RingsInAppSystem", go.transform).AddComponent<RingsInAppSystem>());
            Build.Add<DIRingsSalesInstaller>(go, ("_ringsInAppSystem", inApp));
            Build.Add<BindInstance>(go, ("instance", inApp), ("contract", BindInstance.Names(typeof(InAppSystem), typeof(IInAppSystem))));
            Build.Add<BindInstance>(go, ("instance", Build.Wire(Build.Object("NativeInAppSystem", go.transform).AddComponent<NativeInAppSystemAppStore>())),
                ("contract", BindInstance.Names(typeof(INativeInAppSystem))));
            Build.Add<BindInstance>(go, ("contract", BindInstance.Names(typeof(IInGameSystem), typeof(Zenject.IInitializable))),
                ("concrete", typeof(InGameSystem).AssemblyQualifiedName));
            Build.Add<BindInstance>(go, ("contract", BindInstance.Names(typeof(InAppSettings))), ("concrete", typeof(InAppSettings).AssemblyQualifiedName));
            Build.Add<DIRingsQuestSystemInstaller>(go, ("statisticsSettings", Build.Asset<StatisticsSettings>()));
            Build.Add<DIChatControllerInstaller>(go, ("privateChatController", Build.Wire(Build.Object("PrivateChatController", go.transform).AddComponent<PrivateChatController>())));
            // the summons' system the end screen asks for
            Build.Add<BindInstance>(go, ("contract", BindInstance.Names(typeof(zaltanix.gacha.GachaSpinSystem))),
                ("concrete", typeof(zaltanix.gacha.GachaSpinSystem).AssemblyQualifiedName));
            // the region chat's controller is the same Photon chat controller (one single instance)
            Build.Add<BindInstance>(go, ("contract", BindInstance.Names(typeof(zaltanix.core.game.chat.ChatController))),
                ("concrete", typeof(zaltanix.chat.PhotonChatController).AssemblyQualifiedName));
            Build.Add<DIKongregateInstaller>(go, ("kongregateController", Build.Wire(Build.Object("Kongregate", go.transform).AddComponent<KongregateRingsController>())));
            Build.Add<DIInputControllerInstaller>(go, ("inputController", Build.Wire(Build.Object("InputController", go.transform).AddComponent<InputController>())));
            Build.Add<DIResourcesProviderInstaller>(go, ("resourcesProvider", Build.Wire(Build.Object("ResourcesProvider", go.transform).AddComponent<ResourcesProvider>())));
            var videoAds = Build.Wire(Build.Object("VideoAdSystem", go.transform).AddComponent<VideoAdSystem>());
            Meta.VideoAds(videoAds);
            Meta.Notifications(go);
            Build.Add<DIVideoAdInstaller>(go, ("IronSourceSettings", Build.Asset<IronSourceSettings>()), ("videoAdSystem", videoAds));
            // two installers are internal to the game's assembly (a scene links them all the same)
            go.AddComponent(typeof(DIRingsItemInstaller).Assembly.GetType("Zaltanix.Assets.Game.Scripts.Installers.DIFriendSystemInstaller", true));
            go.AddComponent<DISeasonsInstaller>();
            go.AddComponent<DIInboxSystemInstaller>();
            go.AddComponent<DIChestInstaller>();
            go.AddComponent<DIRankingInstaller>();
            go.AddComponent<DIBossCallInvokeInstaller>();
            go.AddComponent(typeof(DIRingsItemInstaller).Assembly.GetType("Zaltanix.Rings.Characters.DICharacterCallInvokeInstaller", true));
            go.AddComponent<DIBuildingsEventsDispatcher>();
            // the platform's achievements container (Android's here) and the player: bound, though nothing asks for them
            go.AddComponent<zaltanix.game.Achievements.DiAchievementSystemInstallerExampe>();
            go.AddComponent<zaltanix.game.DIPlayerInstaller>();

            // the restart: on a sync error or a long pause the game stops what runs and starts over
            var restart = Build.Object("RestartManager", go.transform);
            var restartTasks = Build.Object("RestartTasks", restart.transform);
            var list = restartTasks.AddComponent<TaskList>();
            list.tasks = new Task[]
            {
                restartTasks.AddComponent<TaskStopAllTutorials>(),
                restartTasks.AddComponent<TaskStopCallbacks>(),
                restartTasks.AddComponent<zaltanix.kernel.TaskRestartGame>(),
            };
            var manager = Build.Add<RingsRestartManager>(restart, ("restartTasks", list));
            Build.Add<BindInstance>(go, ("instance", manager), ("contract", BindInstance.Names(typeof(RestartManager))));
        }
    }
}
