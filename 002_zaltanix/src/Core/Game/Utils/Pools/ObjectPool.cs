/*
 * Keeps a list of instances of one prefab, hiding free ones at pooledPosition under pooledParent
 * and handing them out on demand. Initialize resets the elements set in the inspector, then
 * instantiates more until the list reaches initialElements. Provide reuses the first free element
 * or grows the list by one through Expand, which instantiates, injects through the Zenject
 * container and registers the new object. Free and FreeAll return objects by clearing IsUsed and
 * deactivating them, Unregister removes and destroys one, and Dispose destroys every element and
 * empties the list. Elements are matched by GameObject reference with linear scans, so each lookup
 * is one pass over the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Zaltanix.Core.Game.Utils.Pools
{
    public class ObjectPool : MonoBehaviour, IInitializable, IDisposable {
        [Header("Parameters"), SerializeField]
        public Vector3 pooledPosition;
        public int initialElements;
        
        [Header("References")]
        public Transform pooledParent;
        
        [Header("Resources")]
        public GameObject prefab;
        
        /// <summary>
        /// Holds both the elements placed in the inspector and those created at runtime; list order
        /// decides which free element Provide hands out first.
        /// </summary>
        public List<PoolElement> pooledElements;

        [Inject] private DiContainer _container;
        
        /// <summary>
        /// Set by the first Initialize call so that later calls, for example from
        /// PoolByType.Initialize, return without touching the elements again.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Re-parent and reposition an element when it is returned to the pool
        /// </summary>
        public bool reparentOnFree = true;
        
        [Serializable]
        public class PoolElement : IDisposable {
            public GameObject SceneObject;
            public bool IsUsed;
            
            public void Dispose() {
                Destroy(SceneObject);
                IsUsed = false;
            }
        }
        
        public void Initialize() {
            if (_isInitialized) {
                return;
            }
            _isInitialized = true;
            // Inspector-assigned elements are reset to free, hidden and moved under pooledParent
            // at pooledPosition, matching what Register does for new ones.
            foreach (PoolElement t in pooledElements) {
                t.IsUsed = false;
                t.SceneObject.SetActive(false);
                t.SceneObject.transform.position = pooledPosition;
                t.SceneObject.transform.SetParent(pooledParent);
            }
            
            // Example: initialElements 5 with 2 listed elements gives extra 3, so three instances
            // are created; with 7 listed, extra is -2 and Expand's loop does nothing.
            var extra = initialElements - pooledElements.Count;
            
            Expand(extra);
        }
        
        // Register new existing object into the Pool
        // If returns false, something wrong happened
        private bool Register(GameObject obj) {
            PoolElement poolElement = new PoolElement();
            poolElement.SceneObject = obj;
            poolElement.IsUsed = false;
            
            obj.transform.position = pooledPosition;
            obj.transform.SetParent(pooledParent);
            obj.SetActive(false);
            
            // Register always returns true, and Expand relies on the new element being appended
            // last.
            pooledElements.Add(poolElement);
            return true;
        }

        public bool Unregister(GameObject obj) {
            for (int i = 0; i < pooledElements.Count; i++) {
                var element = pooledElements[i];
                // Matches by reference; only the first matching element is removed, and the object
                // is destroyed with it, so callers must not use it afterwards.
                if (element.SceneObject == obj) {
                    pooledElements.Remove(element);
                    Destroy(obj.gameObject);
                    return true;
                }
            }
            return false;
        }

        public GameObject Provide() {
            // Free elements are searched in list order; when none is free the pool grows by
            // exactly one and the new element is looked up again by its object.
            PoolElement element = FindFree();
            if (element == null) {
                var created = Expand();
                element = Find(created);
            }
            
            element.IsUsed = true;
            element.SceneObject.SetActive(true);
            return element.SceneObject;
        }
        
        // Adds a new element to the pool
        private GameObject Expand()
        {
            // Instantiated straight under pooledParent, then injected through the container so its
            // components receive their dependencies before Register hides it.
            var go = Instantiate(prefab, pooledParent);
            _container.InjectGameObject(go);
            go.transform.position = pooledPosition;
            go.SetActive(false);

            Register(go);
            
            return pooledElements[pooledElements.Count-1].SceneObject;
        }
        
        // Expands the pool to provided size
        private void Expand(int amount) {
            for (int i = 0; i < amount; i++) {
                Expand();
            }
        }

        public bool Free(GameObject obj) {
            PoolElement element = Find(obj);
            if (element == null) {
                return false;
            }
            element.IsUsed = false;

            // With reparentOnFree false the object keeps its current parent and position and is
            // only deactivated.
            if (reparentOnFree) {
                element.SceneObject.transform.SetParent(pooledParent);
                element.SceneObject.transform.position = pooledPosition;
            }
            
            obj.SetActive(false);
            
            return true;
        }

        private PoolElement Find(GameObject obj) {
            foreach (var t in pooledElements)
            {
                if (t.SceneObject == obj)
                {
                    return t;
                }
            }
            
            // If we stayed here, element was not found
            return null;
        }

        private PoolElement FindFree() {
            foreach (var t in pooledElements)
            {
                if (!t.IsUsed)
                {
                    return t;
                }
            }
            
            // If we stayed here, no free element found
            return null;
        }

        public void FreeAll() {
            // Every element is freed, used or not, by gathering the scene objects first and then
            // passing each one to Free.
            var list = new List<GameObject>();
            
            foreach (var item in pooledElements) {
                list.Add(item.SceneObject);
            }

            foreach (var t in list) {
                Free(t);
            }
        }
        
        public void Dispose() {
            // Afterwards the list is empty, so a later Provide starts growing it again from zero.
            foreach (var element in pooledElements) {
                element.Dispose();
            }
            pooledElements.Clear();
        }
    }
}
