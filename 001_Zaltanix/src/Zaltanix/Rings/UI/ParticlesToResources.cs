using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.UI
{
	// Resources collected on the island fly as particles from where they were to their counter in the top bar.
	public class ParticlesToResources : MonoBehaviour
	{
		[Serializable]
		public class ResourceTarget
		{
			public RESOURCE_TYPE resource;
			public Transform target;
		}

		public GameObject particlePrefab;
		public List<ResourceTarget> targets = new List<ResourceTarget>();
		public float flightTime = 0.8f;
		public float delayBetween = 0.1f;

		public void Show3D(Vector3 _position, RESOURCE_TYPE _resource, int _amount)
		{
			ResourceTarget target = targets.Find(t => t.resource == _resource);
			if (target == null || target.target == null)
			{
				Debug.Log("#ParticlesToResources# No counter for " + _resource);
				return;
			}
			for (int i = 0; i < _amount; i++)
			{
				GameObject particle = Instantiate(particlePrefab, _position + UnityEngine.Random.insideUnitSphere * 0.5f, Quaternion.identity, transform);
				particle.SetActive(true);
				particle.transform.DOMove(target.target.position, flightTime).SetDelay(i * delayBetween).SetEase(Ease.InExpo)
					.OnComplete(() => Destroy(particle));
			}
		}
	}
}
