using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
	// Keeps a pool of views for each model type; its pools are made ready at boot by TaskInitControllers.
	public class PooledByTypeController : MonoBehaviour
	{
		private Dictionary<Type, Stack<GameObject>> pools;

		public bool IsInitialized
		{
			get { return pools != null; }
		}

		public void Initialize()
		{
			pools = new Dictionary<Type, Stack<GameObject>>();
		}
	}
}
