/*
 * Reuses battle character view instances per prefab id instead of instantiating a new one each
 * time. Each id maps to a struct holding the active views and a queue of idle ones. Load dequeues
 * an idle view, or instantiates one through the Zenject container when none is idle, and records
 * it as active. Unload deactivates a view and queues it under its GameObject name, which
 * LoadPrefab sets to the id. UnloadAndDestroy stops tracking the view and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenject;

namespace Zaltanix.Rings.RingsCharacter
{


    /// <summary>
    /// Although this is a struct, its fields are reference-type collections, so calls made through
    /// a dictionary read such as pooledViews[id].waitingGOs.Enqueue change the stored queue.
    /// </summary>
    struct CharacterViewPooledObject
    {
        public List<RingsBattleCharacterView> activeGOs;
        public Queue<RingsBattleCharacterView> waitingGOs;

        public CharacterViewPooledObject(string id, RingsBattleCharacterView view)
        {
            this.id = id;
            activeGOs = new List<RingsBattleCharacterView>();
            waitingGOs = new Queue<RingsBattleCharacterView>();
            waitingGOs.Enqueue(view);
        }
        string id;
    }

    public class RingsCharactersPool : MonoBehaviour
    {
        Dictionary<string, CharacterViewPooledObject> pooledViews = new Dictionary<string, CharacterViewPooledObject>();

        /// <summary>
        /// Set in Awake, so it points at the most recently awakened pool.
        /// </summary>
        public static RingsCharactersPool _instance;

        private void Awake()
        {
            _instance = this;
        }

        [Inject]
        private DiContainer diContainer;


        /// <summary>
        /// The returned view is still inactive: LoadPrefab deactivates new views and Unload
        /// deactivates returned ones, so the caller has to activate it.
        /// </summary>
        public RingsBattleCharacterView Load(string id)
        {
            if (pooledViews.ContainsKey(id))
            {
                if (pooledViews[id].waitingGOs.Count == 0)
                { //new one
                    RingsBattleCharacterView view = LoadPrefab(id);
                    pooledViews[id].waitingGOs.Enqueue(view);

                }

            }
            else
            {
                RingsBattleCharacterView view = LoadPrefab(id);
                CharacterViewPooledObject e = new CharacterViewPooledObject(id, view);
                pooledViews.Add(id, e);
            }
            RingsBattleCharacterView res = pooledViews[id].waitingGOs.Dequeue();
            pooledViews[id].activeGOs.Add(res);

            return res;
        }

        public void Unload(RingsBattleCharacterView view)
        {
            // The view's name is used as the pool key, so renaming the GameObject while it is out
            // of the pool sends it back under another id.
            string id = view.gameObject.name;

            view.gameObject.SetActive(false);
            if (pooledViews.ContainsKey(id))
            {
                pooledViews[id].activeGOs.Remove(view);
                pooledViews[id].waitingGOs.Enqueue(view);

            }
            else
            {
                // A view whose id is unknown starts a new entry, with itself as the first idle
                // instance.
                CharacterViewPooledObject e = new CharacterViewPooledObject(id, view);
                pooledViews.Add(id, e);

            }
        }

        public void UnloadAndDestroy(RingsBattleCharacterView view)
        {
            string id = view.gameObject.name;

            view.gameObject.SetActive(false);
            if (pooledViews.ContainsKey(id))
            {
                pooledViews[id].activeGOs.Remove(view);
            }
            Destroy(view.gameObject);
        }

        private RingsBattleCharacterView LoadPrefab(string id)
        {
            // Instantiated through the DI container so the view's own [Inject] members are filled;
            // the name is then set to the id so Unload can find its entry.
            GameObject go = diContainer.InstantiatePrefabResource ("Pool/CharViews/Resources/" + id);
            go.gameObject.name = id;
            RingsBattleCharacterView r = go.GetComponent<RingsBattleCharacterView>();
            r.gameObject.SetActive(false);
            return r;
        }
    }

}
