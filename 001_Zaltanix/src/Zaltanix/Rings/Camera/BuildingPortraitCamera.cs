/*
 * Flies the camera from where it is to a framed close-up of a building and, if asked, back again.
 * ShowPortrait works out the close-up pose on goHelper and one shared Bezier control point, then
 * starts DoCameraAnimation. That coroutine hides mine resources, blocks the game menu, follows a
 * quadratic curve to goHelper, fires the callback and can chain into DoCameraReturnAnimation. The
 * return uses the same control point to reach the saved origin, then releases the menu.
 * animationRunning stops runs from overlapping, and HidePortraitCamera and ResetCamera break into
 * a run by stopping every coroutine on this component.
 */
using UnityEngine;
using System.Collections;
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.Camera
{

	public class BuildingPortraitCamera : MonoBehaviour
	{
		private GameObject building;

		/// <summary>
		/// Seconds taken by the return curve. DoCameraAnimation overwrites it with 1, so after any
		/// forward run the return also lasts about a second.
		/// </summary>
		private float transitionTime = 0.75f;
		public float fowardDistance = 12;
		public float upDistance = 2;
		public float upLookat = 1.5f;
		public float rightDistance = 0;
		public float rightLookat = 0;

		[SerializeField] private CameraRotationController cameraRotation;

		/// <summary>
		/// Holds the close-up pose. Its position is read every frame as the curve's end point.
		/// </summary>
		[SerializeField] private GameObject goHelper;

		[SerializeField] private GameObject buildingsRoot;

		private Vector3 originPosition;
		private Quaternion originRotation;

		private Vector3 positionCurve;
		/// <summary>
		/// Middle control point shared by the forward and return curves, so both arcs bow the same
		/// way.
		/// </summary>
		private Vector3 positionControlCurve;

		private System.Action OnCameraPositionedCallback;

		private bool animationRunning = false;
		private float waitTime = 0f;

		private UnityEngine.Camera mainCamera;
		private Vector3 targetPosition;
		private Vector3 lookAt;

		public void Setup(float _transitionTime = 0.75f, float _fowardDistance = 12, float _upDistance = 2, float _upLookat = 1.5f, float _rightDistance = 0, float _rightLookat = 0)
		{
			this.transitionTime = _transitionTime;
			this.fowardDistance = _fowardDistance;
			this.upDistance = _upDistance;
			this.upLookat = _upLookat;
			this.rightDistance = _rightDistance;
			this.rightLookat = _rightLookat;
		}

		/// <summary>
		/// Does nothing while a run is active. The control point starts two thirds of the way from
		/// origin to close-up, then is pushed 1.7 times further from the rotation controller. For
		/// example, origin (0,0,0), close-up (3,0,0) and controller (2,-1,0) give (2,0,0) and then
		/// (2,1.7,0).
		/// </summary>
		public void ShowPortrait(GameObject target, System.Action OnCameraPositioned, bool autoReturn = true, float waitTime = 0.5f)
		{
			if (animationRunning)
				return;

			if (mainCamera == null)
				mainCamera = GetComponent<UnityEngine.Camera>();

			this.waitTime = waitTime;
			OnCameraPositionedCallback = OnCameraPositioned;

			originPosition = transform.position;
			originRotation = transform.rotation;

			goHelper.transform.position = target.transform.position + target.transform.forward * this.fowardDistance + target.transform.up * this.upDistance + target.transform.right * this.rightDistance;
			goHelper.transform.LookAt(target.transform.position + target.transform.up * this.upLookat + target.transform.right * this.rightLookat);

			targetPosition = target.transform.position + target.transform.up * this.upLookat + target.transform.right * this.rightLookat;

			this.cameraRotation.SetState(CameraRotationController.CAMERA_STATE.DETAIL);

			positionControlCurve = (2 * goHelper.transform.position + originPosition) / 3;
			positionControlCurve = positionControlCurve + (positionControlCurve - this.cameraRotation.transform.position) * 1.7f;

			// Unity runs the coroutine up to its first yield before returning, so animationRunning
			// is already true when ShowPortrait returns.
			StartCoroutine("DoCameraAnimation", autoReturn);
		}

		public CameraRotationController.CAMERA_STATE GetCamStatus()
		{
			return this.cameraRotation.GetState();
		}

		private void ShowHideResources(bool show){
			var mines = this.buildingsRoot.GetComponentsInChildren<MineViewController> ();
			for (int i = 0; i < mines.Length; i++) {
				if (show)
					mines [i].TryShowResources ();
				else
					mines [i].ForceHideResources ();
			}
		}

		private IEnumerator DoCameraAnimation(bool autoReturn)
		{
			ShowHideResources (false);
			MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI).BlockMenu ();
			animationRunning = true;
			yield return new WaitForSeconds(waitTime);

			float currentTime = 0;
			Vector3 initialPosition = this.transform.position;

			this.transitionTime = 1f;
			// Runs to 1.05 s, so the last frames clamp t at 1 and the camera lands exactly on
			// goHelper. Each axis is (1-t)²·start + 2t(1-t)·control + t²·end, so at t = 0.5 the
			// weights are 0.25, 0.5 and 0.25. The aim slides linearly from the rotation controller
			// to the target.
			while (currentTime < transitionTime + 0.05f) {
				float posCrntTm = Mathf.Clamp (currentTime, 0, 1);
				positionCurve.x = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.x + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.x + posCrntTm * posCrntTm * goHelper.transform.position.x;
				positionCurve.y = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.y + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.y + posCrntTm * posCrntTm * goHelper.transform.position.y;
				positionCurve.z = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.z + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.z + posCrntTm * posCrntTm * goHelper.transform.position.z;
				transform.position = positionCurve;
				transform.LookAt((1 - posCrntTm) * this.cameraRotation.transform.position + posCrntTm * targetPosition);

				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}

			yield return new WaitForSeconds(0.2f);
			// The callback is cleared after one call, so ResetCamera cannot fire it again.
			if (this.OnCameraPositionedCallback != null)
			{
				this.OnCameraPositionedCallback();
				this.OnCameraPositionedCallback = null;
			}
			yield return new WaitForSeconds(1.5f);

			// Without autoReturn, animationRunning stays true and later ShowPortrait calls are
			// ignored until HidePortraitCamera or ResetCamera ends the run.
			if (autoReturn)
				StartCoroutine("DoCameraReturnAnimation");
		}

		private IEnumerator DoCameraAnimationWithoutDeviation(bool autoReturn)
		{
			animationRunning = true;
			yield return new WaitForSeconds(waitTime);

			float currentTime = 0;
			Vector3 initialPosition = this.transform.position;

			this.transitionTime = 1f;
			while (currentTime < transitionTime + 0.05f) {
				float posCrntTm = Mathf.Clamp (currentTime, 0, 1);
				positionCurve.x = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.x + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.x + posCrntTm * posCrntTm * goHelper.transform.position.x;
				positionCurve.y = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.y + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.y + posCrntTm * posCrntTm * goHelper.transform.position.y;
				positionCurve.z = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.z + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.z + posCrntTm * posCrntTm * goHelper.transform.position.z;
				transform.position = positionCurve;
				transform.LookAt(lookAt);

				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}


			yield return new WaitForSeconds(0.2f);
			if (this.OnCameraPositionedCallback != null)
			{
				this.OnCameraPositionedCallback();
				this.OnCameraPositionedCallback = null;
			}
			yield return new WaitForSeconds(1.5f);

			if (autoReturn)
				StartCoroutine("DoCameraReturnAnimation");
		}

		/// <summary>
		/// Starts from wherever the camera is now and mirrors the forward curve back to
		/// originPosition. The final LookAt sets the rotation; originRotation is not applied. The
		/// menu unblocks only after the curve ends.
		/// </summary>
		private IEnumerator DoCameraReturnAnimation()
		{
			ShowHideResources (true);
			float currentTime = 0;
			Vector3 initialPosition = this.transform.position;

			while (currentTime < transitionTime+0.05f) {
				float posCrntTm = Mathf.Clamp (currentTime, 0, 1);
				positionCurve.x = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.x + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.x + posCrntTm * posCrntTm * originPosition.x;
				positionCurve.y = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.y + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.y + posCrntTm * posCrntTm * originPosition.y;
				positionCurve.z = (1 - posCrntTm) * (1 - posCrntTm) * initialPosition.z + 2 * posCrntTm * (1 - posCrntTm) * positionControlCurve.z + posCrntTm * posCrntTm * originPosition.z;
				transform.position = positionCurve;
				transform.LookAt((1 - posCrntTm) * targetPosition + posCrntTm * this.cameraRotation.transform.position);

				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}

			this.cameraRotation.SetState(CameraRotationController.CAMERA_STATE.NORMAL);

			animationRunning = false;
			MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI).UnBlockMenu ();
		}
		/// <summary>
		/// Cancels the forward run at any stage, including a callback that is still pending.
		/// </summary>
		public void HidePortraitCamera()
		{
			if (animationRunning) {
				StopAllCoroutines ();
				StartCoroutine ("DoCameraReturnAnimation");
			}
		}
		/// <summary>
		/// Snaps back with no animation, sets field of view to 30 and fires any pending callback.
		/// The controller returns to NORMAL even when no run was active.
		/// </summary>
		public void ResetCamera()
		{
			if (animationRunning) {
				StopAllCoroutines ();
				transform.position = originPosition;
				transform.rotation = originRotation;
				this.mainCamera.fieldOfView = 30;

				if (this.OnCameraPositionedCallback != null) {
					this.OnCameraPositionedCallback ();
					this.OnCameraPositionedCallback = null;
				}

				GameMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
				if (gameMenu != null) {
					gameMenu.UnBlockMenu ();
				}
			}
			this.cameraRotation.SetState(CameraRotationController.CAMERA_STATE.NORMAL);

			animationRunning = false;
		}

		/// <summary>
		/// The target is found by name with GameObject.Find; if nothing matches, null is passed on.
		/// </summary>
		public void AutoMoveCamera(string targetName,System.Action callback = null, float velocity = 1)
		{
			GameObject target = GameObject.Find(targetName);
			this.cameraRotation.AutoRotateCamera(target, callback, true, velocity);
		}

		public void AutoMoveCameraForSelection(string targetName,Vector3 pos, Vector3 rot, float xrot,float ypos, System.Action callback = null){
			GameObject target = GameObject.Find(targetName);
			this.cameraRotation.RotateCameraForBuildingSelection(target, pos, rot, xrot, ypos, callback);
		}

	}
}
