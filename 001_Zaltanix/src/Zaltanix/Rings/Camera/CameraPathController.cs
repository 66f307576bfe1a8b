/*
 * Moves the camera along a looping path built from two node sets, one zoomed out and one zoomed
 * in, with a zoom value blending between them. CameraPathInterpolator does the evaluation, and
 * this class feeds it time and zoom changes. Start collects the child transforms of both spline
 * roots, loads them into the interpolator and calls Resume, which subscribes to EasyTouch swipe
 * and pinch events. Each frame, Update runs one movement mode and eases toward _targetZoom. The
 * modes are chasing _targetTime (swipe or auto move) and coasting on the last delta (inertia).
 * AutoMoveCamera tweens _targetTime and shuts off touch input until the tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Zaltanix.Rings.Camera {

	[RequireComponent(typeof(CameraPathInterpolator))]
	public partial class CameraPathController : MonoBehaviour {

		public GameObject zoomInSplineRoot;
		public GameObject zoomOutSplineRoot;
		public bool drawGizmos;

		private CameraPathInterpolator _cameraInterpolator;
		/// <summary>
		/// UpdateAutoZoom runs until currentZoom equals this exactly.
		/// </summary>
		private float _targetZoom = 0.6f;

		private Transform[] mZoomInTransforms;
		private Transform[] mZoomOutTransforms;
		public float currentTime { get {return _cameraInterpolator.currentTime;}}
		public float currentZoom { get {return _cameraInterpolator.currentZoom;}}

		private bool _isResumed = false;
		private bool _isZooming = false;
		/// <summary>
		/// Path-time change from the latest swipe frame; UpdateInertia reuses it as a decaying
		/// velocity.
		/// </summary>
		private float _lastMove = 0f;
		/// <summary>
		/// MoveTo may set this outside the path range so the camera takes the shorter way around.
		/// </summary>
		private float _targetTime = 0f;

		private bool enableInteraction = true;

		private const float MOVEMENT_INPUT_FACTOR = 0.0005f;
		private const float DURATION = 1f;
		private const float MIN_MOVEMENT_INERTIA = 0.0005f;
		private const float MIN_AUTOMOVE = 0.001f;
		private const float MOVEMENT_SPEED = 15f;
		private const float INERTIA_FALLOFF = 0.2f;
		private const float ZOOM_INPUT_FACTOR = 0.001f;
		private const float ZOOM_SPEED = 5f;
		private const float MIN_ZOOM_INERTIA = 0.001f;
		private enum MovementStatus {NONE, SWIPE, INERTIA, AUTOMOVE};
		private MovementStatus movementStatus = MovementStatus.NONE;
		public float targetTimee = 0;

		/// <summary>
		/// Runs in edit mode only. Draws each path as 100 segments, zoom-out at zoom 0 and zoom-in
		/// at zoom 1. Longer segments get more red.
		/// </summary>
		private void OnDrawGizmos() {
			if (Application.isPlaying || !drawGizmos) {
				return;
			}
			Transform[] zoomInTrans = GetZoomInTransforms();
			Transform[] zoomOutTrans = GetZoomOutTransforms();
			if (zoomInTrans == null || zoomInTrans.Length < 2 || zoomOutTrans == null || zoomOutTrans.Length < 2 || zoomInTrans.Length != zoomOutTrans.Length) {
				return;
			}
			CameraPathInterpolator interp = GetComponent (typeof(CameraPathInterpolator)) as CameraPathInterpolator;
			SetupInterpolator (interp, zoomInTrans, zoomOutTrans);
			interp.Initialize ();
			DrawPathGizmos (interp, zoomOutTrans, 0f);
			DrawPathGizmos (interp, zoomInTrans, 1f);
		}

		private void DrawPathGizmos(CameraPathInterpolator interp, Transform[] trans, float zoom) {
			Vector3 prev = trans [0].position;
			for (int i = 1; i <= 100; i++) {
				float pct = i * 1f / 100;
				Vector3 current = interp.GetHermiteAtTime (pct, zoom);
				float diff = (current - prev).magnitude * 2;
				Gizmos.color = new Color (diff, zoom, 0f, 1f);
				Gizmos.DrawLine (prev, current);
				prev = current;
			}
		}

		/// <summary>
		/// _cameraInterpolator is fetched only in Start, so here this just clears _isResumed.
		/// </summary>
		private void Awake() {
			Reset ();
		}

		// Use this for initialization
		private void Start () {
			_cameraInterpolator = GetComponent (typeof(CameraPathInterpolator)) as CameraPathInterpolator;
			mZoomInTransforms = GetZoomInTransforms ();
			mZoomOutTransforms = GetZoomOutTransforms ();
			InitializeAndStartInterpolator ();
		}

		/// <summary>
		/// Needs three nodes per path, more than InitializeAndStartInterpolator requires. One or
		/// two nodes still load but get no touch input. _isResumed prevents double subscription.
		/// </summary>
		public void Resume() {
			if (_isResumed || mZoomInTransforms.Length < 3 || mZoomOutTransforms.Length < 3 || mZoomInTransforms.Length != mZoomOutTransforms.Length) {
				return;
			}
			_isResumed = true;
			HedgehogTeam.EasyTouch.EasyTouch.On_Swipe += HandleOn_Swipe;
			HedgehogTeam.EasyTouch.EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
			HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn += HandleOn_PinchIn;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut += HandleOn_PinchOut;
			HedgehogTeam.EasyTouch.EasyTouch.On_Pinch += HandleOn_Pinch;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd += HandleOn_PinchEnd;
			_cameraInterpolator.UpdateCamera ();
		}

		/// <summary>
		/// Pins _targetZoom to the current zoom so no auto zoom continues after input is detached.
		/// </summary>
		public void Stop() {
			if (!_isResumed) {
				return;
			}
			_isResumed = false;
			HedgehogTeam.EasyTouch.EasyTouch.On_Swipe -= HandleOn_Swipe;
			HedgehogTeam.EasyTouch.EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
			HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
			HedgehogTeam.EasyTouch.EasyTouch.On_Pinch -= HandleOn_Pinch;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn -= HandleOn_PinchIn;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut -= HandleOn_PinchOut;
			HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd -= HandleOn_PinchEnd;
			if (_isZooming) {
				HandleOn_PinchEnd (null);
			}
			StopMovement ();
			_targetZoom = currentZoom;
		}

		public void Reset () {
			_isResumed = false;
			if (_cameraInterpolator != null) {
				_cameraInterpolator.Reset ();
			}
		}

		/// <summary>
		/// Picks the shorter wrap direction. With maxTime 1, current 0.9 and target 0.1, the target
		/// becomes 1.1, a distance of 0.2 instead of 0.8. With current 0.1 and target 0.9, it
		/// becomes -0.1.
		/// </summary>
		public void MoveTo(float newtime, float newZoom) {
			_targetTime = newtime;
			_targetZoom = newZoom;

			if(Mathf.Abs(_cameraInterpolator.maxTime + _targetTime - currentTime) < Mathf.Abs(currentTime - _targetTime)){
				_targetTime = _cameraInterpolator.maxTime + _targetTime;
			}else if(Mathf.Abs(currentTime - (_targetTime - _cameraInterpolator.maxTime)) < Mathf.Abs(currentTime - _targetTime)){
				_targetTime = _targetTime - _cameraInterpolator.maxTime ;
			}
			movementStatus = MovementStatus.AUTOMOVE;
		}

		/// <summary>
		/// Nodes sit at i/count, and the loop leaves i equal to count, so the path closes at 1.
		/// Four nodes give 0, 0.25, 0.5 and 0.75, closing at 1. Both loops use the zoom-in count,
		/// which is why callers require equal counts.
		/// </summary>
		private void SetupInterpolator(CameraPathInterpolator interp, Transform[] zoomInTrans, Transform[] zoomOutTrans) {
			interp.Reset ();
			float nodeIncrement = 1f / zoomInTrans.Length;
			int i;
			for (i = 0; i < zoomOutTrans.Length; i++) {
				interp.AddZoomOutNode (zoomOutTrans [i].position, zoomOutTrans [i].rotation, nodeIncrement * i);
			}
			for (i = 0; i < zoomInTrans.Length; i++) {
				interp.AddZoomInNode (zoomInTrans [i].position, zoomInTrans [i].rotation, nodeIncrement * i);
			}
			interp.SetAutoCloseMode (nodeIncrement * i);
		}

		private Transform[] GetZoomInTransforms() {
			return GetPathTransforms (zoomInSplineRoot);
		}

		private Transform[] GetZoomOutTransforms() {
			return GetPathTransforms (zoomOutSplineRoot);
		}

		/// <summary>
		/// GetComponentsInChildren also returns the root, which is removed. Every deeper descendant
		/// becomes a node, in hierarchy order.
		/// </summary>
		private Transform[] GetPathTransforms(GameObject splineRoot) {
			if (splineRoot != null) {
				List<Component> tStamps = new List<Component> (splineRoot.GetComponentsInChildren (typeof(Transform)));
				List<Transform> tl = tStamps.ConvertAll (c => (Transform)c);
				tl.Remove(splineRoot.transform);
				return tl.ToArray ();
			}
			return null;
		}

		private void InitializeAndStartInterpolator() {
			if(mZoomInTransforms.Length > 0 && mZoomOutTransforms.Length > 0 && mZoomInTransforms.Length == mZoomOutTransforms.Length) {
				SetupInterpolator (_cameraInterpolator, mZoomInTransforms, mZoomOutTransforms);
				_cameraInterpolator.Initialize ();
				Resume ();
			} else {
				Debug.LogError ("The number of node transforms for each path has to be the same, and higher than 0");
			}
		}

		/// <summary>
		/// Does nothing while interaction is disabled, so it cannot cancel an AutoMoveCamera tween.
		/// </summary>
		private void StopMovement() {
			if (!enableInteraction)
				return;
			movementStatus = MovementStatus.NONE;
			_lastMove = 0f;
		}

		private void HandleOn_SwipeStart (HedgehogTeam.EasyTouch.Gesture gesture) {
			if (_isZooming || !enableInteraction) {
				return;
			}
			movementStatus = MovementStatus.SWIPE;
			_targetTime = _cameraInterpolator.currentTime;
			_targetZoom = currentZoom;
			HandleOn_Swipe (gesture);
		}

		/// <summary>
		/// Tweens _targetTime linearly over DURATION while SWIPE mode chases it. Swapping a start
		/// of 0 to 1 for goals above 0.5, and 1 to 0 for goals below, gives the shorter span: a
		/// goal of 0.8 from 1 covers 0.2. Completion turns interaction back on regardless of
		/// SetEnableInteraction.
		/// </summary>
		public void AutoMoveCamera(float finalValue,System.Action callback = null)
		{
			movementStatus = MovementStatus.SWIPE;
			enableInteraction = false;

			//logic for buildings very close to the limits
			if (finalValue> 0.5f && _targetTime == 0) {
				_targetTime = 1;
			}else if (finalValue< 0.5f && _targetTime == 1){
				_targetTime = 0;
			}

			DG.Tweening.DOTween.To (TweenSetter, _targetTime, finalValue, DURATION)
				.SetEase(DG.Tweening.Ease.Linear).OnComplete(()=>{ TweenPositionCompleted();if(callback !=null){callback();}});
		}

		private void TweenSetter(float currentValue)
		{
			_targetTime = currentValue;
		}

		private void TweenPositionCompleted()
		{
			movementStatus = MovementStatus.NONE;
			enableInteraction = true;
		}

		/// <summary>
		/// Switches to coasting on the final swipe delta.
		/// </summary>
		private void HandleOn_SwipeEnd(HedgehogTeam.EasyTouch.Gesture gesture) {
			if (_isZooming || !enableInteraction) {
				return;
			}
			movementStatus = MovementStatus.INERTIA;
		}

		private void HandleOn_Pinch(HedgehogTeam.EasyTouch.Gesture gesture) {
			if (!enableInteraction)
				return;
			_isZooming = true;
			StopMovement ();
		}

		private void HandleOn_PinchOut (HedgehogTeam.EasyTouch.Gesture gesture) {
			if (!enableInteraction)
				return;
			// A deltaPinch of 50 adds 0.05 zoom. The target follows so UpdateAutoZoom does not
			// pull it back.
			float pinch = gesture.deltaPinch * ZOOM_INPUT_FACTOR;
			_cameraInterpolator.AddZoom (pinch);
			_targetZoom = currentZoom;
		}

		private void HandleOn_PinchIn (HedgehogTeam.EasyTouch.Gesture gesture) {
			if (!enableInteraction)
				return;
			float pinch = -gesture.deltaPinch * ZOOM_INPUT_FACTOR;
			_cameraInterpolator.AddZoom (pinch);
			_targetZoom = currentZoom;
		}

		private void HandleOn_PinchEnd(HedgehogTeam.EasyTouch.Gesture gesture) {
			if (!enableInteraction)
				return;
			_isZooming = false;	
		}

		// Update is called once per frame
		void Update () {
			switch (movementStatus) {
				case MovementStatus.SWIPE:
					UpdateSwipe ();
					break;
				case MovementStatus.INERTIA:
					UpdateInertia ();
					break;
				case MovementStatus.AUTOMOVE:
					UpdateAutoMove ();
					break;
				default:
					break;
			}
			if (_targetZoom != currentZoom) {
				UpdateAutoZoom ();
			}
		}

		private void UpdateSwipe () {
			// At 60 fps the factor is about 0.25, so each frame closes a quarter of the remaining
			// gap.
			float newTime = Mathf.Lerp(currentTime, _targetTime, Mathf.Clamp(MOVEMENT_SPEED * Time.deltaTime, 0, 1));
			_lastMove= newTime - currentTime;

			_cameraInterpolator.AddTime(_lastMove);

			// For each wrap past the end, the target shifts by maxTime to keep its lead. With
			// maxTime 1, a target of 1.1 becomes 0.1.
			if(_lastMove > 0){
				for (int i = 0; i < _cameraInterpolator.loopsLastAddition; i++) {
					_targetTime -=  _cameraInterpolator.maxTime;
				}
			}else if(_lastMove < 0){
				for (int i = 0; i < _cameraInterpolator.loopsLastAddition; i++) {
					_targetTime +=  _cameraInterpolator.maxTime;
				}
			}
		}

		private void UpdateInertia () {
			_cameraInterpolator.AddTime (_lastMove);

			// Decays by deltaTime/0.2 per frame, about 8% at 60 fps.
			_lastMove= Mathf.Lerp(_lastMove, 0, Mathf.Clamp(Time.deltaTime / INERTIA_FALLOFF, 0, 1));

			if (Mathf.Abs (_lastMove) < MIN_MOVEMENT_INERTIA) {
				movementStatus = MovementStatus.NONE;
			}
		}

		private void UpdateAutoMove () {
			UpdateSwipe ();
			// Near the goal, inertia coasts off the small last step.
			if (Mathf.Abs (_targetTime - currentTime) < MIN_AUTOMOVE) {
				movementStatus = MovementStatus.INERTIA;
			}
		}

		private void UpdateAutoZoom () {
			float zoomValue = 0;
			// Snaps the last tiny gap so the zoom ends exactly on target and Update stops calling
			// this.
			if (Mathf.Abs (_targetZoom - currentZoom) < MIN_ZOOM_INERTIA) {
				zoomValue = _targetZoom - currentZoom;
			} else {
				float newZoom = Mathf.Lerp(currentZoom, _targetZoom, Mathf.Clamp(ZOOM_SPEED * Time.deltaTime, 0, 1));
				zoomValue = newZoom - currentZoom;
			}
			_cameraInterpolator.AddZoom (zoomValue);
		}

		public void SetEnableInteraction(bool interaction)
		{
			enableInteraction = interaction;
		}
	}
}
