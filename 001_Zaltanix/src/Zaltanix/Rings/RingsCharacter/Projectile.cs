using System;
using Projectile;
using UnityEngine;
using zaltanix.game.test;

namespace Zaltanix.Rings.RingsCharacter
{
	// A shot that flies from where it is launched to its target's receiving point, then reports the hit.
	public class Projectile : MonoBehaviour
	{
		public float speed = 10f;
		public float height = 2f;
		public TYPE_SHOOT typeShoot;
		public CurvesProjectile curves = new CurvesProjectile();

		AnimationObjects.ProjectileObject projectileObject;
		RingsBattleCharacterController target;
		Action<AnimationObjects.ProjectileObject, RingsBattleCharacterController, int> onHit;
		int index;
		bool isBounce;
		bool flying;
		Vector3 startPosition;
		float flightTime;
		float elapsed;

		// _index is the projectile's place among several launched at once, -1 when it flies alone.
		public void Launch(AnimationObjects.ProjectileObject _projectileObject, RingsBattleCharacterController _target, Action<AnimationObjects.ProjectileObject, RingsBattleCharacterController, int> _onHit, bool _isBounce, int _index = -1)
		{
			projectileObject = _projectileObject;
			target = _target;
			onHit = _onHit;
			isBounce = _isBounce;
			index = _index;
			startPosition = transform.position;
			elapsed = 0f;
			flightTime = Vector3.Distance(startPosition, TargetPosition()) / Mathf.Max(0.01f, speed);
			flying = true;
			if (flightTime <= 0f)
			{
				Hit();
			}
		}

		void Update()
		{
			if (!flying)
			{
				return;
			}

			elapsed += Time.deltaTime;
			float progress = Mathf.Clamp01(elapsed / flightTime);
			Vector3 end = TargetPosition();
			Vector3 position = Vector3.Lerp(startPosition, end, progress);

			// Bounces hop straight from one target to the next.
			if (!isBounce)
			{
				if (typeShoot == TYPE_SHOOT.DEFAULT_PARABOLIC)
				{
					position += Vector3.up * (height * 4f * progress * (1f - progress));
				}
				else if (typeShoot == TYPE_SHOOT.CURVE_PARABOLIC)
				{
					position += new Vector3(curves.x.Evaluate(progress), curves.y.Evaluate(progress), curves.z.Evaluate(progress));
				}
			}

			if (position != transform.position)
			{
				transform.LookAt(position);
			}
			transform.position = position;

			if (progress >= 1f)
			{
				Hit();
			}
		}

		Vector3 TargetPosition()
		{
			if (target == null || target.view == null)
			{
				// the skills test scene (no battle) aims at its target dummy
				SkillsAnimationTestController test = SkillsAnimationTestController._instance;
				return test != null && test.target != null ? test.target.transform.position : transform.position;
			}

			AnimationEventHandler animationEvent = target.view.animationEvent;
			if (animationEvent != null && animationEvent.animObjects != null && animationEvent.animObjects.receiveProjectileTransform != null)
			{
				return animationEvent.animObjects.receiveProjectileTransform.position;
			}
			return target.view.transform.position;
		}

		void Hit()
		{
			flying = false;
			gameObject.SetActive(false);
			if (onHit != null)
			{
				onHit(projectileObject, target, index);
			}
			if (projectileObject != null && projectileObject.usingPool)
			{
				Destroy(gameObject);
			}
		}
	}
}
