/*
 * Orbits a camera around this object from EasyTouch gestures: swipes turn a yaw root and a pitch
 * root, pinches move the camera along its local axis, and the object's height follows the pitch. A
 * state field decides which input is honoured: LOCKED until the intro tween or a scripted move
 * finishes, NORMAL for swipes, ZOOM during pinches, INERTIA for the decaying spin after a swipe,
 * and AUTO for a timed turn toward a target. Update drives INERTIA and AUTO each frame. A static
 * flag shared by every instance can switch off gesture handling and inertia. Poses captured in
 * Awake are restored by InitialCameraAnimation and serve as the reference for height and zoom
 * limits.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;

namespace Zaltanix.Rings.Camera
{
    public class CameraRotationController : MonoBehaviour
    {
        public enum CAMERA_STATE {NORMAL, DETAIL, INERTIA, AUTO, LOCKED, ZOOM };
        
        [SerializeField] private GameObject cameraMain = default;
        [SerializeField] private GameObject cameraMainTargetPosition = default;
        [SerializeField] private GameObject yRotationRoot = default;
        [SerializeField] private GameObject xRotationRoot = default;

        [Header("Parameters")]

        [SerializeField] private float rotationMultiplier = 0.1f;
        [SerializeField] private float maxRotationX = 5;
        [SerializeField] private float minRotationX = -50;
        [SerializeField] private float zoomMultiplier = 0.1f;
        /// <summary>
        /// Both zoom limits are compared with squared distances.
        /// </summary>
        [SerializeField] private float sqrMaxZoom = 120;
        [SerializeField] private float sqrMinZoom = 80;
        [SerializeField] private float changeMinRotationXByDistance = default;
        [SerializeField] private float inertiaTimeFactor = 0.0005f;
        [SerializeField] private float cameraYPositionMultiplier = -0.3f;
        /// <summary>
        /// Length of the current inertia spin in seconds, set on swipe end and capped at 2.
        /// </summary>
        private float inertiaDuration;
        private float currentInertiaDuration;
        /// <summary>
        /// Scale on the auto-rotate timer, taken only on the first AutoRotateCamera call of a turn.
        /// </summary>
        private float rotateVelocity = 1;

        /// <summary>
        /// Smoothed swipe delta that seeds inertia; zero means no swipe has been recorded.
        /// </summary>
        private Vector2 lastSwipeGesture = Vector2.zero;

        /// <summary>
        /// Pitch ceiling before any zoom widens it; -1 until Awake copies maxRotationX.
        /// </summary>
        private float initialMaxRotationX = -1;
        
        /// <summary>
        /// Squared distance from this object to the camera at Awake, the reference for widening the
        /// pitch ceiling when zoomed in.
        /// </summary>
        private float initialCameraDistance;
        private float initialYPosition;
        private Vector3 initialRotationX;
        private Vector3 initialRotationY;
        private Vector3 initialPosition;
        
        /// <summary>
        /// Static, so one call to SetEnableInteraction affects every instance.
        /// </summary>
        private static bool enableInteraction = true;
        
        /// <summary>
        /// Starts locked so gestures are ignored until the intro animation hands over to NORMAL.
        /// </summary>
        private CAMERA_STATE currentState = CAMERA_STATE.LOCKED;

        public bool AutoRotate = false;

        /// <summary>
        /// Set when the intro animation could not start or was interrupted while the object was
        /// inactive; Update replays it once the object is active and still locked.
        /// </summary>
        private bool repeatAnimation = false;

        private Quaternion lookRotationY;
        private Quaternion lookRotationX;
        
        void Awake()
        {
            cameraMain.transform.LookAt(this.transform);

            // TouchStart shares the swipe-start handler, so any touch stops a running inertia
            // spin.
            EasyTouch.On_TouchStart += HandleOn_SwipeStart;
            EasyTouch.On_Swipe += HandleOn_Swipe;
            EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
            EasyTouch.On_PinchIn += HandleOn_PinchIn;
            EasyTouch.On_PinchOut += HandleOn_PinchOut;
            EasyTouch.On_PinchEnd += HandleOn_PinchEnd;

            // These assignments replace inspector values for the same fields, so the limits in
            // effect are the ones below, while changeMinRotationXByDistance keeps its inspector
            // value.
            rotationMultiplier = 0.1f;
            maxRotationX = 5;
            minRotationX = -50;
            zoomMultiplier = 0.1f;
            sqrMaxZoom = 25000;
            sqrMinZoom = 6000;
            inertiaTimeFactor = 0.0005f;
            cameraYPositionMultiplier = -0.32f;
            
            // Captured after the limits are set; initialCameraDistance below is squared like the
            // zoom limits.
            initialMaxRotationX = maxRotationX;

            initialYPosition = this.transform.position.y;
            initialCameraDistance = Vector3.SqrMagnitude(this.transform.position - cameraMain.transform.position);
            initialPosition = cameraMain.transform.localPosition;
            initialRotationX = xRotationRoot.transform.localRotation.eulerAngles;
            initialRotationY = yRotationRoot.transform.localRotation.eulerAngles;  

            cameraMain.transform.LookAt(this.transform);                  
        }

        /// <summary>
        /// Puts both roots and the camera back to the Awake pose and locks input. Coroutines cannot
        /// start on an inactive object, so it either starts the intro tween or flags
        /// repeatAnimation for Update to retry.
        /// </summary>
        public void InitialCameraAnimation()
        {
            cameraMain.GetComponent<BuildingPortraitCamera>().ResetCamera();

            currentState = CAMERA_STATE.LOCKED;
            var newPosition = this.transform.position;
            newPosition.y = initialYPosition;
            this.transform.position = newPosition;
            xRotationRoot.transform.localRotation = Quaternion.Euler(initialRotationX);
            yRotationRoot.transform.localRotation = Quaternion.Euler(initialRotationY);
            cameraMain.transform.localPosition = initialPosition;
            cameraMain.transform.LookAt(this.transform);

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("DoInitialCameraAnimation");
            }
            else
            {
                repeatAnimation = true;
            }
        }

        /// <summary>
        /// The move lasts 0.75 s and re-aims the camera on each tween step, but the state turns
        /// NORMAL after 0.5 s, so input returns during the final quarter second of the move.
        /// </summary>
        private IEnumerator DoInitialCameraAnimation()
        {
            cameraMain.transform.localPosition = initialPosition;
            cameraMain.transform.DOLocalMove(cameraMainTargetPosition.transform.localPosition, 0.75f).OnUpdate(() =>
            {
                cameraMain.transform.LookAt(this.transform);
            }).SetEase(Ease.OutSine); 

            yield return new WaitForSeconds(0.5f);

            currentState = CAMERA_STATE.NORMAL;
        }

        private void OnDestroy()
        {
            RemoveCallbacks();
        }

        public void RemoveCallbacks()
        {
            EasyTouch.On_TouchStart -= HandleOn_SwipeStart;
            EasyTouch.On_Swipe -= HandleOn_Swipe;
            EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
            EasyTouch.On_PinchIn -= HandleOn_PinchIn;
            EasyTouch.On_PinchOut -= HandleOn_PinchOut;
            EasyTouch.On_PinchEnd -= HandleOn_PinchEnd;
        }

        /// <summary>
        /// Disabling while locked stops the intro coroutine before it can unlock and marks it for
        /// replay; in any other state nothing is stopped.
        /// </summary>
        void OnDisable()
        {
            if (currentState == CAMERA_STATE.LOCKED)
            {
                repeatAnimation = true;
                StopAllCoroutines();
            }
        }

        /// <summary>
        /// AUTO re-enters AutoRotateCamera with firstCall false, so the target and callback stored
        /// on the first call are reused each frame.
        /// </summary>
        private void Update()
        {
            if (currentState == CAMERA_STATE.INERTIA)
            {
                HandleInertia();
            }
            if (currentState == CAMERA_STATE.AUTO)
            {
                AutoRotateCamera(autoRotateTarget, autoRotateCallback, false);
            }
            if (currentState == CAMERA_STATE.LOCKED && gameObject.activeInHierarchy && repeatAnimation)
            {
                repeatAnimation = false;
                InitialCameraAnimation();
            }            
        }

        /// <summary>
        /// Replays the last smoothed swipe, shrinking linearly to zero over inertiaDuration; e.g.
        /// with a 1 s duration, after 0.25 s the applied delta is 75% of the swipe. If
        /// inertiaDuration is 0 the ratio is infinite, Lerp clamps it to a zero gesture and the
        /// state returns to NORMAL that frame.
        /// </summary>
        private void HandleInertia()
        {
            if (!enableInteraction)
            {
                return;
            }

            currentInertiaDuration += Time.deltaTime;
            Vector2 lastGesture = Vector2.Lerp(lastSwipeGesture, Vector2.zero, currentInertiaDuration / inertiaDuration);
            ChangeCameraRotation(lastGesture);

            if (currentInertiaDuration >= inertiaDuration)
            {
                currentState = CAMERA_STATE.NORMAL;
                currentInertiaDuration = 0;
                inertiaDuration = 0;
                lastSwipeGesture = Vector2.zero;       
            }
        }

        private void HandleOn_Swipe(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }

            if (currentState == CAMERA_STATE.NORMAL)
            {
                // Exponential smoothing keeps 60% of the old value and adds 40% of the new one,
                // e.g. (10,0) then (20,0) gives (14,0); the camera itself turns by the raw delta.
                if (lastSwipeGesture != Vector2.zero)
                {
                    lastSwipeGesture *= 0.6f;
                    lastSwipeGesture += gesture.deltaPosition * 0.4f;
                }
                else
                {
                    lastSwipeGesture = gesture.deltaPosition;
                }

                ChangeCameraRotation(gesture.deltaPosition);
            }
        }

        /// <summary>
        /// Horizontal delta yaws the outer root; vertical delta pitches the inner root within
        /// [minRotationX, maxRotationX].
        /// </summary>
        private void ChangeCameraRotation(Vector2 gestureDeltaPosition)
        {
            var temp = Vector2.zero;
            temp.y = gestureDeltaPosition.x * rotationMultiplier;
            yRotationRoot.transform.Rotate(temp);

            // eulerAngles.x is in [0, 360); these steps map it to a signed angle, e.g. 350 becomes
            // -10 and 10 stays 10, so the clamp works on both sides of zero.
            var computedRotationX = xRotationRoot.transform.localRotation.eulerAngles.x - 360;
            if (computedRotationX <= -180)
            {
                computedRotationX += 360;
            }

            var delta = Vector2.zero;
            delta.x = computedRotationX + gestureDeltaPosition.y * rotationMultiplier;
            delta.x = Mathf.Clamp(delta.x, minRotationX, maxRotationX);
            // Assigning a two-component vector leaves the root's y and z angles at zero.
            xRotationRoot.transform.localEulerAngles = delta;
            
            var newPosition = this.transform.position;
            // Both branches add the pitch's absolute value times the multiplier; with -0.32, a
            // pitch of -20 lowers this object by 6.4 and a pitch of 5 lowers it by 1.6.
            if (delta.x < 0)
            {   
                newPosition.y = initialYPosition - (delta.x) * cameraYPositionMultiplier;
            }
            else 
            {
                newPosition.y = initialYPosition + (delta.x) * cameraYPositionMultiplier;
            }
            this.transform.position = newPosition;
        }

        /// <summary>
        /// Also bound to touch start, so any touch cancels a running inertia spin and clears its
        /// data.
        /// </summary>
        private void HandleOn_SwipeStart(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }

            if (currentState == CAMERA_STATE.INERTIA)
            {
                currentState = CAMERA_STATE.NORMAL;
                currentInertiaDuration = 0;
                inertiaDuration = 0;
                lastSwipeGesture = Vector2.zero;                
            }
        }

        private void HandleOn_SwipeEnd(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }

            if (currentState == CAMERA_STATE.NORMAL)
            {
                // Duration grows with the smoothed per-frame swipe size; e.g. a magnitude of 40 at
                // 60 fps gives 40 × 0.0005 × 60 = 1.2 s. A result over 2 s halves the gesture
                // before the cap applies.
                inertiaDuration = lastSwipeGesture.magnitude * inertiaTimeFactor / Time.deltaTime;
                if (inertiaDuration > 2.0f)
                    lastSwipeGesture *= 0.5f;
                inertiaDuration = Mathf.Clamp(inertiaDuration, 0.0f, 2.0f);
                currentInertiaDuration = 0;
                currentState = CAMERA_STATE.INERTIA;
            } 
        }

        private void HandleOn_PinchIn(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }
            // Any pinch drops the swipe memory so no inertia follows.
            lastSwipeGesture = Vector3.zero;

            if ((currentState == CAMERA_STATE.NORMAL) || (currentState == CAMERA_STATE.ZOOM))
            {
                currentState = CAMERA_STATE.ZOOM;
                // The distance check comes before the move, so a single step can pass the bound;
                // PinchIn moves only while under sqrMaxZoom and PinchOut only while over
                // sqrMinZoom.
                if (Vector3.SqrMagnitude(this.transform.position - cameraMain.transform.position) < sqrMaxZoom)
                {
                    var direction = this.transform.worldToLocalMatrix.MultiplyVector(this.transform.forward);
                    cameraMain.transform.Translate(-direction * gesture.deltaPinch * zoomMultiplier);

                    var newDistance = Vector3.SqrMagnitude(this.transform.position - cameraMain.transform.position);
                    // When closer than at Awake, the ceiling becomes the Awake value plus the
                    // square root of the difference of squared distances times
                    // changeMinRotationXByDistance, e.g. 10000 and 6400 give 60 × factor; this
                    // branch only updates a ceiling already raised (by PinchEnd), otherwise it
                    // resets to the Awake value. ChangeCameraRotation with zero delta then
                    // reclamps the pitch to the new ceiling.
                    if ((newDistance < initialCameraDistance) && (maxRotationX > initialMaxRotationX))
                    {
                        maxRotationX = initialMaxRotationX + Mathf.Sqrt(initialCameraDistance - newDistance) * changeMinRotationXByDistance;
                        ChangeCameraRotation(Vector2.zero);
                    }
                    else if (maxRotationX != initialMaxRotationX)
                    {
                        maxRotationX = initialMaxRotationX;
                        ChangeCameraRotation(Vector2.zero);
                    }
                }
            }
        }

        private void HandleOn_PinchOut(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }
            lastSwipeGesture = Vector3.zero;

            if ((currentState == CAMERA_STATE.NORMAL) || (currentState == CAMERA_STATE.ZOOM))
            {
                currentState = CAMERA_STATE.ZOOM;
                if (Vector3.SqrMagnitude(this.transform.position - cameraMain.transform.position) > sqrMinZoom)
                {
                    var direction = this.transform.worldToLocalMatrix.MultiplyVector(this.transform.forward);
                    cameraMain.transform.Translate(direction * gesture.deltaPinch * zoomMultiplier);                    
                }
            }
        }

        /// <summary>
        /// Ends zoom and recomputes the pitch ceiling from the final distance with the same
        /// formula, without the already-raised condition and without reclamping the current pitch.
        /// </summary>
        private void HandleOn_PinchEnd(Gesture gesture)
        {
            if (!enableInteraction)
            {
                return;
            }

            if ((currentState == CAMERA_STATE.NORMAL) || (currentState == CAMERA_STATE.ZOOM))
            {
                currentState = CAMERA_STATE.NORMAL;
                var newDistance = Vector3.SqrMagnitude(this.transform.position - cameraMain.transform.position);
                if (newDistance < initialCameraDistance)
                {
                    maxRotationX = initialMaxRotationX + Mathf.Sqrt(initialCameraDistance - newDistance) * changeMinRotationXByDistance;
                }
                else
                {
                    maxRotationX = initialMaxRotationX;
                }
            }
        }

        public CAMERA_STATE GetState()
        {
            return currentState;
        }

        /// <summary>
        /// Any target state other than INERTIA discards pending inertia, so a spin cannot resume
        /// after a scripted move.
        /// </summary>
        public void SetState(CAMERA_STATE state)
        {
            if (state != CAMERA_STATE.INERTIA)
            {
                currentInertiaDuration = 0;
                inertiaDuration = 0;
                lastSwipeGesture = Vector2.zero;
            }
            currentState = state;
        }


        /// <summary>
        /// Polls once per frame end until the state leaves LOCKED, then runs the deferred
        /// auto-rotate with the original arguments.
        /// </summary>
        private IEnumerator WaitToStateNormal(GameObject target, System.Action callback = null, bool firstCall = true)
        {
            while (currentState == CAMERA_STATE.LOCKED)
            {
                yield return new WaitForEndOfFrame();
            }

            AutoRotateCamera(target, callback, firstCall);
        }

        /// <summary>
        /// Locks input and tweens everything over 1 s: yaw toward the target with pitch and roll
        /// dropped, pitch from the target direction, this object's local y to ypos, and the
        /// camera's local pose to pos and rot. The state returns to NORMAL when the yaw tween
        /// completes, and callback runs when the camera rotation tween completes.
        /// </summary>
        public void RotateCameraForBuildingSelection(GameObject target, Vector3 pos, Vector3 rot, float xrot, float ypos, System.Action callback = null)
        {
            SetState(CAMERA_STATE.LOCKED);

            var direction = (target.transform.position - this.transform.position).normalized;
            lookRotationY = Quaternion.LookRotation(direction);
            var euler = lookRotationY.eulerAngles;
            euler.x = 0;
            euler.z = 0;

            lookRotationX = Quaternion.LookRotation(direction);
            var eulerX = lookRotationX.eulerAngles;
            // DeltaAngle turns e.g. 350 into -10 before clamping; the pitch is then held at -1 or
            // lower, and a nonzero xrot replaces it without any clamp.
            eulerX.x = Mathf.Clamp(Mathf.DeltaAngle(0, eulerX.x), minRotationX, maxRotationX);
            if (eulerX.x > -1)
            {
                eulerX.x = -1;
            }
            if (xrot != 0)
            {
                eulerX.x = xrot;
            }
            eulerX.y = 0;
            eulerX.z = 0;

            this.transform.DOLocalMoveY(ypos, 1f).SetEase(Ease.InOutCubic);
            yRotationRoot.transform.DOLocalRotate(euler, 1, RotateMode.Fast).OnComplete(() => {
                SetState(CAMERA_STATE.NORMAL);
            }).SetEase(Ease.InOutCubic);


            xRotationRoot.transform.DOLocalRotate(eulerX, 1, RotateMode.Fast).SetEase(Ease.InOutCubic);
            cameraMain.transform.DOLocalMove(pos, 1f).SetEase(Ease.InOutCubic);
            cameraMain.transform.DOLocalRotate(rot, 1, RotateMode.Fast).SetEase(Ease.InOutCubic).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
            
        }

        private GameObject autoRotateTarget;
        private System.Action autoRotateCallback;
        private float autoRotateTimer = 0;
        /// <summary>
        /// While LOCKED the call is deferred through WaitToStateNormal. The first call stores
        /// target, callback and velocity, sets AUTO and computes the goal yaw and pitch as
        /// RotateCameraForBuildingSelection does but without xrot; later calls from Update only
        /// advance.
        /// </summary>
        public void AutoRotateCamera(GameObject target, System.Action callback = null, bool firstCall = true, float velocity = 1)
        {
            if (currentState == CAMERA_STATE.LOCKED)
            {
                StartCoroutine(WaitToStateNormal(target, callback, firstCall));
                return;
            }

            if (firstCall)
            {
                SetState(CAMERA_STATE.AUTO);
                rotateVelocity = velocity;
                autoRotateTarget = target;
                autoRotateCallback = callback;
                autoRotateTimer = 0;

                var direction = (target.transform.position - this.transform.position).normalized;
                lookRotationY = Quaternion.LookRotation(direction);
                var euler = lookRotationY.eulerAngles;
                euler.x = 0;
                euler.z = 0;
                lookRotationY.eulerAngles = euler;

                lookRotationX = Quaternion.LookRotation(direction);
                euler = lookRotationX.eulerAngles;
                euler.x = Mathf.Clamp(Mathf.DeltaAngle(0, euler.x), minRotationX, maxRotationX);
                if (euler.x > -1)
                {
                    euler.x = -1;
                }
                euler.y = 0;
                euler.z = 0;
                lookRotationX.eulerAngles = euler;
            }
            // Each frame lerps from the current rotation toward the goal by the accumulated timer,
            // so the turn eases out and lands on the goal once the timer reaches 1, e.g. after
            // about 60 frames at 60 fps with velocity 1.
            autoRotateTimer += Time.deltaTime * rotateVelocity;

            yRotationRoot.transform.localRotation = Quaternion.Lerp(yRotationRoot.transform.localRotation, lookRotationY, autoRotateTimer);
            xRotationRoot.transform.localRotation = Quaternion.Lerp(xRotationRoot.transform.localRotation, lookRotationX, autoRotateTimer);
            var newPosition = this.transform.position;
            newPosition.y = initialYPosition - (360 - xRotationRoot.transform.localEulerAngles.x) * cameraYPositionMultiplier;
            this.transform.position = newPosition;


            // The callback runs before the state returns to NORMAL, so during it the state still
            // reads AUTO.
            if (autoRotateTimer >= 1)
            {
                autoRotateCallback?.Invoke();
                SetState(CAMERA_STATE.NORMAL);
                autoRotateTimer = 0;
            }
        }

        /// <summary>
        /// Gates only the gesture handlers and inertia; the intro animation, scripted moves and
        /// auto-rotate still run.
        /// </summary>
        public static void SetEnableInteraction(bool interaction)
        {
            enableInteraction = interaction;
        }
    }
}
