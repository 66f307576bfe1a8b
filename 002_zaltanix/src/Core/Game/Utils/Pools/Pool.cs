/*
 * Generic counterpart of the GameObject pool that stores components of type T and creates
 * instances through a Zenject DiContainer. The container is the one injected with id
 * MainContainer, unless Initialize replaces it with sceneContext's container, so instances created
 * before that call use the injected one. Provide hands out the first free element or grows the
 * pool by one, Free hides an element and moves it back under pooledParent at pooledPosition, and
 * Register and Unregister add or destroy elements by reference. There is no initialized flag, so
 * every Initialize call marks all elements free again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Utils.Pools
{
    public class Pool<T> : MonoBehaviour where T : MonoBehaviour {
        #region Injection
        [Header("Injection")]
        public SceneContext sceneContext;
        [Inject(Id = "MainContainer")]
        DiContainer _zenject;
        #endregion
        
        #region Parameters
        [Header("Parameters"), SerializeField]
        public Vector3 pooledPosition;
        public int initialElements;
        #endregion
        
        #region References

        [Header("References")]
        public Transform pooledParent;
        
        #endregion
        
        #region Resources

        [Header("Resources")]
        public T prefab;
        
        #endregion
        
        [Serializable]
        public class PoolElement
        {
            public T sceneObject;
            public bool isUsed;
        }

        /// <summary>
        /// Inspector-listed and runtime-created elements together; list order decides which free
        /// element Provide returns.
        /// </summary>
        public List<PoolElement> pooledElements;

        public virtual void Initialize() {
            // Use the scene context's container when one is assigned
            if(sceneContext != null) {
                _zenject = sceneContext.Container;
            }
            

            // Listed elements are marked free and moved under pooledParent at pooledPosition;
            // unlike Register, this loop leaves their active state as it is.
            for (int i = 0; i < pooledElements.Count; i++)
            {
                PoolElement element = pooledElements[i];
                element.isUsed = false;
                element.sceneObject.transform.position = pooledPosition;
                element.sceneObject.transform.SetParent(pooledParent);
            }
            
            // Example: initialElements 4 with 1 listed element creates 3 more; a zero or negative
            // difference creates none.
            var extra = initialElements - pooledElements.Count;
            
            Expand(extra);
        }
        
        // Register new existing object into the Pool
        // If returns false, something wrong happened
        public bool Register(T obj) {
            PoolElement poolElement = new PoolElement();
            poolElement.sceneObject = obj;
            poolElement.isUsed = false;
            
            obj.transform.position = pooledPosition;
            obj.transform.SetParent(pooledParent);
            obj.gameObject.SetActive(false);
            
            // Register always returns true; Expand reads the element it just appended from the end
            // of the list.
            pooledElements.Add(poolElement);
            return true;
        }

        public bool Unregister(T obj) {
            for (int i = 0; i < pooledElements.Count; i++) {
                var element = pooledElements[i];
                // The matched object is removed from the list and its GameObject destroyed, so any
                // reference to it is invalid afterwards.
                if (element.sceneObject == obj) {
                    pooledElements.Remove(element);
                    Destroy(obj.gameObject);
                    return true;
                }
            }
            return false;
        }

        public T Provide() {
            // When no element is free the pool grows by one, and the new instance is found by
            // reference before being activated.
            PoolElement element = FindFree();
            if (element == null) {
                var created = Expand();
                element = Find(created);
            }
            
            element.isUsed = true;
            element.sceneObject.gameObject.SetActive(true);
            return element.sceneObject;
        }
        
        // Adds a new element to the pool
        public T Expand()
        {
            // InstantiatePrefab creates the instance and injects it through the container;
            // GetComponent<T> takes the T on the instance's root, and Register then hides and
            // parents it.
            T go = _zenject.InstantiatePrefab(prefab).GetComponent<T>();

            Register(go);
            
            return pooledElements[pooledElements.Count-1].sceneObject;
        }
        
        // Expands the pool to provided size
        public void Expand(int amount) {
            for (int i = 0; i < amount; i++) {
                Expand();
            }
        }

        public bool Free(T obj) {
            PoolElement element = Find(obj);
            // Returns false for objects this pool does not hold; otherwise the element is
            // deactivated and always moved back under pooledParent at pooledPosition.
            if (element != null) {
                element.isUsed = false;
                element.sceneObject.gameObject.SetActive(false);
                element.sceneObject.transform.SetParent(pooledParent);
                element.sceneObject.transform.position = pooledPosition;
                
                return true;
            }
            return false;
        }

        public void FreeAll() {
            // Snapshots every element's object, used or not, then frees each one.
            var list = new List<T>();
            
            for (int i = 0; i < this.pooledElements.Count; i++) {
                list.Add(this.pooledElements[i].sceneObject);
            }

            for (int i = 0; i < list.Count; i++) {
                this.Free(list[i]);
            }
        }

        private PoolElement Find(T obj) {
            for (int i = 0; i < pooledElements.Count; i++)
            {
                if (pooledElements[i].sceneObject == obj)
                {
                    return pooledElements[i];
                }
            }
            
            // If we stayed here, element was not found
            return null;
        }
        
        private PoolElement FindFree() {
            for (int i = 0; i < pooledElements.Count; i++)
            {
                if (!pooledElements[i].isUsed)
                {
                    return pooledElements[i];
                }
            }
            
            // If we stayed here, no free element found
            return null;
        }
    }
}
