/*
 * Fills a GameObjectPool in three passes when the task starts: prefabs assigned in the inspector,
 * prefabs loaded one by one from Resources paths, and every asset found under each Resources path
 * in pooledPrefabTypes. Each pass hands an array of prefab and minimumCount pairs to
 * PreInstantiate, and Complete is called at the end of DoStart.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.Pools;
using UnityEngine;

namespace zaltanix.kernel {
    public class TaskLoadObjectsPool : taskmanager.Task {
        [System.Serializable]
        public class PooledPrefabNameModel {
            public string prefabName;
            public int minimumCount = 1;
        }

        #region SERIALIZABLE FIELDS

        [SerializeField] GameObjectPool pool;
        [SerializeField] GameObjectPool.PooledPrefabModel[] pooledPrefabModels;
        [SerializeField] PooledPrefabNameModel[] pooledPrefabNameModels;
        /// <summary>
        /// Here prefabName is a Resources folder path, and every asset under it becomes a separate
        /// entry with the node's minimumCount.
        /// </summary>
        [SerializeField] PooledPrefabNameModel[] pooledPrefabTypes;


       
        #endregion

        #region TASK FUNCTIONS

        protected override void DoStart() {
            // -- instantiate objects
            pool.PreInstantiate(pooledPrefabModels);

            // -- load from paths
            var loadedPrefabModels = new GameObjectPool.PooledPrefabModel[pooledPrefabNameModels.Length];
            for (int i = 0; i < loadedPrefabModels.Length; i++) {
                var pooledPrefabModel = loadedPrefabModels[i] = new GameObjectPool.PooledPrefabModel();
                var pooledPrefabModelName = pooledPrefabNameModels[i];
                // Resources.Load returns null for a missing path, and the as cast gives null for
                // an asset that is not a GameObject; such entries are passed on with a null
                // prefab.
                pooledPrefabModel.prefab = Resources.Load(pooledPrefabModelName.prefabName) as GameObject;
                pooledPrefabModel.minimumCount = pooledPrefabModelName.minimumCount;
            }

            pool.PreInstantiate(loadedPrefabModels);
            // -- Load from UnitType
            
            List<GameObjectPool.PooledPrefabModel> poolByTypePrefabModels = new List<GameObjectPool.PooledPrefabModel>();
            foreach (var element in pooledPrefabTypes) {
                // Example: a path holding four prefabs yields four entries, each with that node's
                // minimumCount.
                Object[] allRes = Resources.LoadAll(element.prefabName);
                
                foreach (var res in allRes) {
                    GameObjectPool.PooledPrefabModel resModel = new GameObjectPool.PooledPrefabModel();
                    resModel.prefab = res as GameObject;
                    resModel.minimumCount = element.minimumCount;
                    poolByTypePrefabModels.Add(resModel);
                }
            }
            
            pool.PreInstantiate(poolByTypePrefabModels.ToArray());

            Complete();
        }

        #endregion
    }
}
