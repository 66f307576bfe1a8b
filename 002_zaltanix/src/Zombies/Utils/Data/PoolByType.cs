/*
 * Groups ObjectPools under string type keys and forwards initialization, provide and free calls to
 * the matching pool; lookups compare the type string exactly and take the first matching node.
 */
using System;
using Zaltanix.Core.Game.Utils.Pools;
using UnityEngine;

namespace Zaltanix.Zombies.Utils.Data {
    [Serializable]
    public class PoolByTypeNode {
        public string Type;
        public ObjectPool Pool;
    }
    
    public class PoolByType : MonoBehaviour {
        public PoolByTypeNode[] pools;

        public virtual void Initialize() {
            for (int i = 0; i < pools.Length; i++) {
                pools[i].Pool.Initialize();
            }
        }

        public ObjectPool FindPool(string type) {
            for (int i = 0; i < pools.Length; i++) {
                if (pools[i].Type == type) {
                    return pools[i].Pool;
                }
            }

            return null;
        }

        /// <summary>
        /// The type must name a configured pool, because FindPool returns null for any other string
        /// and the result is used directly.
        /// </summary>
        public GameObject Provide(string type) {
            var pool = this.FindPool(type);
            return pool.Provide();
        }
        
        public bool Free(string type, GameObject obj) {
            var pool = this.FindPool(type);
            return pool.Free(obj);
        }

        /// <summary>
        /// Tries each pool in array order and stops at the first one that holds obj; false means no
        /// pool holds it.
        /// </summary>
        public bool Free(GameObject obj) {
            bool result = false;
            for (int i = 0; i < pools.Length; i++) {
                result = pools[i].Pool.Free(obj);
                if (result) {
                    return result;
                }
            }
            return result;
        }
    }
}
