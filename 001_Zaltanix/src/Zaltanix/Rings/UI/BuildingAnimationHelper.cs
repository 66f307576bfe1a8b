/*
 * Plays a building's orb invocation animation and reports back with an id when the orb signals the
 * end. PlayAnimation records the orb's pose and triggers the animator. The orb's callback leads to
 * the stored finish callback one second later, and StopAnim triggers the stop state and puts the
 * orb back where it started.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
	public class BuildingAnimationHelper : MonoBehaviour
	{
		public OrbInvocation orbInvocation;
		public Animator animator;
		public string trigger, stopTrigger;
		private Action<string> finishCallback;
		private string id;
		private Vector3 orbStartPosition;
		private Quaternion orbStartRotation;


		/// <summary>
		/// The orb pose is saved here, so StopAnim restores the pose from the most recent call.
		/// </summary>
		public void PlayAnimation(string _id, Action<string> _finishCallback = null)
		{
			orbStartPosition = orbInvocation.transform.position;
			orbStartRotation = orbInvocation.transform.rotation;
			finishCallback = _finishCallback;
			orbInvocation.SetCallback(FinishAnim);
			id = _id;
			orbInvocation.gameObject.SetActive(true);
			animator.SetTrigger(trigger);
		}

		public void StopAnim()
        {
			animator.SetTrigger(stopTrigger);
			StartCoroutine(DisableOrb());
        }

		/// <summary>
		/// The orb is disabled first and moved back only after 0.5 s, letting the stop animation
		/// play out before the reset.
		/// </summary>
		private IEnumerator DisableOrb()
        {
			orbInvocation.Disable();
			yield return new WaitForSeconds(0.5f);
			orbInvocation.transform.position = orbStartPosition;
			orbInvocation.transform.rotation = orbStartRotation;
		}

		/// <summary>
		/// Invoke looks CallCallback up by name, so renaming that method silently stops the 1 s
		/// delayed notification.
		/// </summary>
		private void FinishAnim()
		{
			Invoke("CallCallback",1);
		}

		private void CallCallback()
        {
			if (finishCallback != null)
			{
				finishCallback(id);
			}
		}
	}
}
