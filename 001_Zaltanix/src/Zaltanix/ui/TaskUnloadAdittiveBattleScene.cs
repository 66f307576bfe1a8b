/*
 * Unloads the battle scene, choosing its name from the battle config bound in the project
 * container. That is the arena scene for the Arena area, otherwise the zone model's battle scene
 * for the config's chapter, and the AR scene for an AR config. The task completes right after
 * starting the unload, without waiting for it.
 */
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using zaltanix.corebase;
using zaltanix.taskmanager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace zaltanix.ui
{
    public class TaskUnloadAdittiveBattleScene : Task
    {
        [Inject]
        private IGameStaticModel gameModel;

        private RingsGameStaticModel ringsModel;
        private string sceneToLoad;

        protected override void DoStart()
        {
            ringsModel = (RingsGameStaticModel)gameModel;
            BattleLevelConfig gloBattleLevelConfigbalStaticModel = ProjectContext.Instance.Container.Resolve<BattleLevelConfig>();

            if (gloBattleLevelConfigbalStaticModel.levelAreaId == "Arena")
            {
                sceneToLoad = "arena";
            }
            else
            {
                sceneToLoad = ringsModel.GetZoneModel(gloBattleLevelConfigbalStaticModel.chapterId).battle_scene;
            }

            if (gloBattleLevelConfigbalStaticModel.isAR)
                sceneToLoad = "chapter_ar";

            SceneManager.UnloadSceneAsync(sceneToLoad);

            Complete();
        }
    }
}
