/*
 * Moves a Unity camera toward a target point within a time limit, and can then orbit a look-at
 * point. MoveCamera records the start, target, look-at point and a constant speed, then starts
 * CameraMovement. Each frame that coroutine steps the camera in the mode chosen by typeMovement,
 * and when it stops it invokes the completion callback. OrbitCam starts a second coroutine that
 * circles the look-at point while flag is true; MoveCamera clears flag, which ends the orbit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Projectile;
using UnityEngine;

namespace Zaltanix.Rings.Camera
{
	public class CinematicCamera : MonoBehaviour
	{
        public CurvesProjectile parabole;
        public TYPE_SHOOT typeMovement;
		Vector3 finalPos;
		Vector3 startPos;
		Vector3 direction;
		Vector3 finalTargetLookAt;
		Vector3 startTargetLookAt;
		float currentDistance;
		float totalDistance;
		float paraboleIndex;
		float currentTime;
		float totalTime;
		float speed;
		Vector3 dir;

        Action OnCameraPositioned;

		private float CalculateDistance()
		{
			return Vector3.Distance(finalPos, transform.position);
		}

		/// <summary>
		/// Speed is distance over time: a target 20 units away with _totalTime 4 gives 5 units per
		/// second.
		/// </summary>
		public void MoveCamera(Vector3 _target, Vector3 _targetLookAt, float _totalTime, Action _OnCameraPositioned)
		{
            flag = false;

			totalTime = _totalTime;
			finalTargetLookAt = _targetLookAt;

            startPos = transform.position;
			finalPos = _target;
            OnCameraPositioned = _OnCameraPositioned;

			startTargetLookAt = transform.InverseTransformDirection(transform.forward);

			direction = finalPos - startPos;
            currentDistance = totalDistance = CalculateDistance();
			speed = (currentDistance / totalTime);

            currentTime = 0;

            StartCoroutine(CameraMovement());
		}

        IEnumerator CameraMovement()
		{
            Vector3 lookAt = finalTargetLookAt;

            // Runs while the camera is at least 1 unit from the target and the elapsed time has
            // not passed totalTime; the first test uses the distance computed in MoveCamera.
            while(ConditionExit())
            {
                currentDistance = CalculateDistance();
                switch (typeMovement)
                {
                    case TYPE_SHOOT.NORMAL:
                        // step serves both as the move distance and as the Slerp fraction, which
                        // Unity clamps to 1.
                        float step = speed * UnityEngine.Time.deltaTime;
                        transform.position = Vector3.MoveTowards(transform.position, finalPos, step);
                        var targetRotation = Quaternion.LookRotation(lookAt - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, step);
                        break;
                    case TYPE_SHOOT.DEFAULT_PARABOLIC:
                        step = speed * UnityEngine.Time.deltaTime;
                        // Moves along the camera's current forward while turning toward the
                        // look-at point, so the path bends as the rotation changes.
                        transform.Translate(transform.forward * speed * UnityEngine.Time.deltaTime, Space.World);
                        targetRotation = Quaternion.LookRotation(lookAt - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, step);
                        break;
                    case TYPE_SHOOT.CURVE_PARABOLIC:
                        transform.LookAt(finalTargetLookAt);
                        paraboleIndex = CalculateIndexParabole();
                        // The target direction is converted to local space because Translate(x, y,
                        // z) moves in Space.Self; the curve values at the progress index add an
                        // offset on each local axis.
                        dir = transform.InverseTransformDirection((finalPos - transform.position).normalized);
	                    float Xtranslation = parabole.x.Evaluate(paraboleIndex);
		                float Ytranslation = parabole.y.Evaluate(paraboleIndex);
                        float Ztranslation = parabole.z.Evaluate(paraboleIndex);

                        float x = (dir.x * speed * Time.deltaTime) + Xtranslation;
		                float y = (dir.y * speed * Time.deltaTime) + Ytranslation;
		                float z = (dir.z * speed * Time.deltaTime) + Ztranslation;
                        transform.Translate(x, y, z);
                        break;
                }
                yield return null;
                currentTime += Time.deltaTime;
            }

            if (OnCameraPositioned != null)
            {
                OnCameraPositioned();
            }
		}

        bool ConditionExit()
        {
            if (currentDistance < 1 || currentTime > totalTime)
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Progress runs from 0 at the start to 1 at the target: 20 units left of 50 gives
		/// 20*100/50 = 40, then 0.4, so the index is 0.6.
		/// </summary>
		float CalculateIndexParabole()
		{
			var indexDistance = currentDistance * 100 / totalDistance;
			indexDistance = indexDistance * 0.01f;

			var index = 1 - indexDistance;

			return index;
		}

        bool flag;
        public void OrbitCam(Vector3 _targetLookAt, bool _reverse = false)
        {
			finalTargetLookAt = _targetLookAt;
			// Reuses currentDistance and totalTime from the last MoveCamera, so a move that ended
			// 0.8 units away with totalTime 2 gives speed 0.4 and an orbit of 8 degrees per
			// second.
			speed = (currentDistance / totalTime);
            flag = true;
	        StartCoroutine(OrbitRoutine(_reverse));
        }

        IEnumerator OrbitRoutine(bool _isReverse)
        {
            // The reverse flag flips the rotation axis between up and down.
            Vector3 dir = _isReverse ? Vector3.up : Vector3.down;
            while(flag)
            {
                transform.RotateAround(finalTargetLookAt, dir, 20 * Time.deltaTime * speed);
		        transform.LookAt(finalTargetLookAt);
                yield return null;
            }
        }
	}

	public class SplineNode
	{
		public Vector3 Point;
		public Quaternion Rot;
		public float Time;

		public SplineNode(Vector3 p, Quaternion q, float t)
		{
            this.Point = p;
            this.Rot = q;
            this.Time = t;
        }

        public SplineNode(SplineNode o)
		{
            Point = o.Point;
            Rot = o.Rot;
            Time = o.Time;
        }
    }	
}
