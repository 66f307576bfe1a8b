using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils.Pools
{
    // Instantiates prefabs ahead of use, inactive, under the pool's object.
    public class GameObjectPool : MonoBehaviour
    {
        [Serializable]
        public class PooledPrefabModel
        {
            public GameObject prefab;
            public int minimumCount = 1;
        }

        private readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();

        public void PreInstantiate(PooledPrefabModel[] models)
        {
            foreach (PooledPrefabModel model in models)
            {
                if (model.prefab == null)
                    continue;
                List<GameObject> instances;
                if (!pooled.TryGetValue(model.prefab, out instances))
                    pooled[model.prefab] = instances = new List<GameObject>();
                while (instances.Count < model.minimumCount)
                {
                    GameObject instance = Instantiate(model.prefab, transform);
                    instance.SetActive(false);
                    instances.Add(instance);
                }
            }
        }
    }
}
