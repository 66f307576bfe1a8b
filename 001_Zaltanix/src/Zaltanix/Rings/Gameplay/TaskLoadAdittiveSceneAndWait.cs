namespace Zaltanix.Rings.Gameplay
{
    using System.Collections;
    using Zaltanix.Rings.Base;
    using Zaltanix.Rings.Battle;
    using Zaltanix.Rings.Config;
    using zaltanix.taskmanager;
    using zaltanix.corebase;
    using Zaltanix.Messaging;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using Zenject;

    public struct EndLevel : IMessageBusEvent
    {
        public int Level;
        public EndLevel(int level)
        {
            Level = level;
        }
    }
    /// <summary>
    /// Task for load the battle scene that has already been preconfigured.
    /// </summary>
    public class TaskLoadAdittiveSceneAndWait : Task
    {
        [Inject]
        private IGameStaticModel gameModel;
        [Inject]
        IMessageBus bus;
        RingsGameStaticModel ringsModel;

        /// <summary>
        /// The scene to load. This scene must be configured previously 
        /// </summary>
        public string sceneToLoad;

        /// <summary>
        /// Indicates if the scene has lighting to be set.
        /// </summary>
        /// <remarks>
        /// This set the lighting in the scene following a Configurator which is
        /// in the scene. 
        ///
        /// NOTE: The DEFAULT light data will be always active since this it's Additive.
        /// </remarks>
        public bool SetLightingData;

        ///<summary>
        /// The object that contains the LightingData.. This object must be configured in the Scene
        /// </summary>
        public string ObjectContainingLightingData = "LightingData";

        protected override void DoStart()
        {
            ringsModel = (RingsGameStaticModel)gameModel;
            // Started by name, so renaming WaitToComplete silently breaks the task.
            StartCoroutine("WaitToComplete");
        }

        IEnumerator WaitToComplete()
        {
            BattleLevelConfig levelConfig = ProjectContext.Instance.Container.Resolve<BattleLevelConfig>();

            // Overwrites any configured sceneToLoad. AR takes priority over arena, and otherwise
            // the zone's battle scene is used.
            if (levelConfig.isAR)
            {
                sceneToLoad = "chapter_ar";
            }
            else if (levelConfig.levelAreaId == "Arena")
            {
                sceneToLoad = "arena";
            }
            else
	        {
                sceneToLoad = ringsModel.GetZoneModel(levelConfig.chapterId).battle_scene;
            }


            //loading scene async to wait that it finishes and send complete msg.
            var loadingProccess = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);

            // Polls every frame until loading reports progress 1, then waits one more frame before
            // looking up the lighting object.
            while (loadingProccess.progress < 1)


            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();


            if (SetLightingData)
            {
                // Find searches loaded scenes for active objects only. A missing object or
                // component is logged, and the task still completes.
                GameObject lightContainer = GameObject.Find(ObjectContainingLightingData);

                if (lightContainer == null)
                {
                    Debug.LogError("Unable to set light, object SceneLightingData not found in scene");
                }
                else
                {
                    SceneLightingData lightData = lightContainer.GetComponent<SceneLightingData>();
                    if (lightData == null)
                    {
                        Debug.LogError("Unable to set light, object " + ObjectContainingLightingData + " doesnt contain SceneLightingData component!");
                    }
                    else
                    {
                        lightData.Apply();

                    }
                }
            }
            // Sent before Complete, even when lighting could not be applied.
            bus.Notify(new LoadBattleSceneComplete());
            Complete();
        }
    }
}
