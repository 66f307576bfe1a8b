using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zaltanix.Rings.Gameplay.Buff;

namespace Zaltanix.Rings.RingsCharacter
{
	// The particles, game objects and projectiles a character view shows while it animates, by index of the events.
	public class AnimationObjects : MonoBehaviour
	{
		public GroupParticles[] groupParticles = new GroupParticles[0];
		public GroupGameObjects[] groupGameObjects = new GroupGameObjects[0];
		public ProjectileObject[] groupProjectiles = new ProjectileObject[0];
		public ParticleBuffObject[] particlesBuffs = new ParticleBuffObject[0];
		public Transform receiveProjectileTransform;

		public ParticleBuffObject GetParticleByBuff(EffectType _effectType)
		{
			foreach (ParticleBuffObject particle in particlesBuffs)
			{
				if (particle.effectType == _effectType)
				{
					return particle;
				}
			}
			return null;
		}

		[Serializable]
		public class GroupParticles
		{
			public List<ParticleObject> list = new List<ParticleObject>();
		}

		[Serializable]
		public class GroupGameObjects
		{
			public List<GameObject> list = new List<GameObject>();
		}

		[Serializable]
		public class ParticleObject
		{
			public string name;
			public Transform position;
			public bool usingPool;
			public bool instantiateInTargetPos;
			public bool instantiateInCenterPos;
			public ParticleSystem particle;
			public List<ParticleSystem> particlesAux;
		}

		[Serializable]
		public class ProjectileObject
		{
			public string name;
			public Transform position;
			public bool usingPool;
			public bool forcedToCenter;
			public bool forceFinishWhenHit;
			public Projectile projectile;
			public List<Projectile> projectilesAux;
			public bool isForcedPosition;
			public Transform forcedPosition;

			public ProjectileObject()
			{
			}

			public ProjectileObject(ProjectileObject _other)
			{
				name = _other.name;
				position = _other.position;
				usingPool = _other.usingPool;
				forcedToCenter = _other.forcedToCenter;
				forceFinishWhenHit = _other.forceFinishWhenHit;
				projectile = _other.projectile;
				projectilesAux = _other.projectilesAux;
				isForcedPosition = _other.isForcedPosition;
				forcedPosition = _other.forcedPosition;
			}
		}

		// The particle shown on a character while it has a buff: for the buff's duration, or for a fixed time.
		[Serializable]
		public class ParticleBuffObject
		{
			public EffectType effectType;
			public string name;
			public Transform position;
			public bool usingTime;
			public float time;
			public ParticleSystem particle;
			[NonSerialized]
			IDisposable subscription;

			// Calls _onBuffEnd once the buff's duration runs out.
			public void Subscribe(Gameplay.Buff.Buff _buff, Action<ParticleBuffObject> _onBuffEnd)
			{
				Reset();
				subscription = _buff.Duration.Where(duration => duration <= 0).Subscribe(duration => _onBuffEnd(this));
			}

			public void Reset()
			{
				if (subscription != null)
				{
					subscription.Dispose();
					subscription = null;
				}
			}
		}
	}
}
