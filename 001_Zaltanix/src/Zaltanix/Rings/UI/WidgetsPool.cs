/*
 * Pools UI widget instances per widget type, keyed by the generic type argument, so the same T
 * must be used to load and to unload a widget. Load reuses a waiting instance or clones the prefab
 * named after the type from Resources, activates it and gives it the injected BattleManager.
 * Unload finishes the widget, parents it under the pool and queues it for reuse; UnloadAndDestroy
 * finishes and destroys it instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using Zaltanix.Rings.UI;
using System;
using Zaltanix.Rings.Battle;


namespace Zaltanix.Rings.UI
{
	public class WidgetsPool : MonoBehaviour
	{
		/// <summary>
		/// Both collections are reference types, so the struct copies returned by the dictionary
		/// indexer still change the shared list and queue.
		/// </summary>
		private struct PooleableObj
		{
			public List<GameObject> activeGOs;
			public Queue<GameObject> waitingGOs;
			
			public PooleableObj(Type id, GameObject obj)
			{
				activeGOs = new List<GameObject>();
				waitingGOs = new Queue<GameObject>();
				waitingGOs.Enqueue(obj); 
			}
		}
		
		[Inject]
		BattleManager battleManager;
		
		private Dictionary<Type, PooleableObj> pooledObjs = new Dictionary<Type, PooleableObj>();
		
		public T Load<T>() where T : UIWidget
		{
			Type objId = typeof(T);
			
			if(pooledObjs.ContainsKey(objId))
			{
				if(pooledObjs[objId].waitingGOs.Count == 0)
				{
					GameObject newObj = LoadPrefab(objId);
					pooledObjs[objId].waitingGOs.Enqueue(newObj);
				}
				
			}
			else
			{
				GameObject newObj = LoadPrefab(objId);
				
				PooleableObj obj = new PooleableObj(objId, newObj);
				pooledObjs.Add(objId, obj);
			}
			
			GameObject activeObj = pooledObjs[objId].waitingGOs.Dequeue();
			pooledObjs[objId].activeGOs.Add(activeObj);
			activeObj.SetActive(true);
			activeObj.GetComponent<T>().SetBattleManager(battleManager);
			return activeObj.GetComponent<T>();
		}
		
		public void Unload<T>(T go) where T : UIWidget
		{
			Type objId = typeof(T);
			
			go.Finish();
			go.transform.SetParent(this.transform);
			
			if(pooledObjs.ContainsKey(objId))
			{
				if(pooledObjs[objId].activeGOs.Contains(go.gameObject))
				{
					pooledObjs[objId].activeGOs.Remove(go.gameObject);				
				}
				
				// Both Contains checks make a repeated Unload harmless: the instance is queued
				// only once.
				if(!pooledObjs[objId].waitingGOs.Contains(go.gameObject))
				{
					pooledObjs[objId].waitingGOs.Enqueue(go.gameObject);	
				}
			}
			else
			{
				// A widget of a type that was never loaded starts a new pool as its first waiting
				// instance.
				PooleableObj obj = new PooleableObj(objId, go.gameObject);
				pooledObjs.Add(objId, obj);
			}
		}
		
		public void UnloadAndDestroy<T>(T go) where T : UIWidget
		{
			go.StopAllCoroutines();
			Type objId = typeof(T);
			
			go.Finish();
			
			if(pooledObjs.ContainsKey(objId))
			{
				if(pooledObjs[objId].activeGOs.Contains(go.gameObject))
				{
					pooledObjs[objId].activeGOs.Remove(go.gameObject);				
				}
			}
			
			Destroy(go.gameObject);
		}
		
		private GameObject LoadPrefab(Type type)
		{
			GameObject newObj = (GameObject.Instantiate(Resources.Load("TestUIWidget/" +type.Name,typeof(GameObject))) as GameObject);
			
			newObj.gameObject.name = type.Name;
			
			newObj.SetActive(false);
			
			return newObj;
		}
	}
}
