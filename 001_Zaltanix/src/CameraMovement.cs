/*
 * Tweens the camera for one second to the world or under-world anchor. Any target other than
 * UNDER_WORLD counts as WORLD, and asking again for the current target starts no new tween.
 */
using Zaltanix.Core;
using zaltanix.coreserver.controllers;
using Zaltanix.Messaging;
using DG.Tweening;
using DoozyUI;
using UnityEngine;

public class CameraMovement : MonoBehaviour {
	
	public Transform  worldPosition;
	public Transform underWorldPosition;

	CameraPositionTarget current;

	public void MoveTo(CameraPositionTarget target) {
		if(target != current) {
			if(target == CameraPositionTarget.UNDER_WORLD) {
				current = CameraPositionTarget.UNDER_WORLD;
				this.transform.DOMove(underWorldPosition.position, 1.0f);
			} else {
				current = CameraPositionTarget.WORLD;
				this.transform.DOMove(worldPosition.position, 1.0f);
			}
		}
	}	
}
