/*
 * Moves the tower camera around a vertical circle, driven by one angle in degrees. Swipes, their
 * inertia and an automatic tween to the player's saved tower level all change that angle.
 * NewSliderValue is where every change ends up: it clamps the angle, places and aims the camera,
 * and shows only the level holders near that height. Update runs inertia frames or starts the
 * automatic move, depending on currentState. Touch or swipe start cancels inertia, swipe end
 * starts it, and RefreshTowerPosition arms the automatic move.
 */
using System.Collections;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Tower.UI;
using zaltanix.kernel;
using zaltanix.corebase;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Zenject;
using UnityEngine;

    public partial class DragHandler : MonoBehaviour
    {
        /// <summary>
        /// currentState gates input: swipe end acts only in NORMAL and swipe start only cancels
        /// INERTIA, so a swipe cannot interrupt an AUTO move.
        /// </summary>
        public enum CAMERA_STATE { NORMAL, INERTIA, AUTO, LOCKED }
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicModel;

        public Camera cameraMain;
        /// <summary>
        /// Both swipe axes feed the same angle, so a horizontal or a vertical drag turns the
        /// camera, and the negative signs reverse the drag direction.
        /// </summary>
        float Xspeed = -0.06F, Yspeed = -0.038F;

        CAMERA_STATE currentState;

        float lastSlideValue = 0F;
        float slideMaxValue;

        float currentInertiaDuration = 0F;
        float inertiaDuration = 0F, inertiaTimeFactor = 0.0005F;
        Vector2 lastSwipeGesture = Vector2.zero;

        [SerializeField] TowerConfig config = null;


        float lastLevelSliderValue = 0f;
        float currentLevelSliderValue = 0f;

        [SerializeField] CreateLevels createLevels;

        void Start()
        {
            // With the TowerConfig defaults of 100 levels and 8 per circle, this is 99 / 8 * 360 =
            // 4455 degrees, about twelve turns.
            this.slideMaxValue = ((float)config.levelsToCreate - 1f) / (float)config.levelsPerCircle * 360f;

            // if the model is not null we take the current level
            ProgressDynamicModel actual = dynamicModel.GetProgressByTemplateId("TOWER");
            if (actual != null)
            {
                // Each level takes 360 / levelsPerCircle degrees, so level 4 with 8 per circle
                // gives 180 degrees.
                this.lastLevelSliderValue = (float)actual.currentLevel / (float)this.config.levelsPerCircle * 360f;
            }
            else //this is only for the editor, never way to having data of tower if you don't have a menu refresh.
            {
                this.lastLevelSliderValue = 0f;
            }

            NewSliderValue(lastLevelSliderValue);
            currentState = CAMERA_STATE.NORMAL;
        }

        void OnEnable()
        {
            // Touch start and swipe start share one handler, so any new touch stops an inertia
            // glide.
            EasyTouch.On_TouchStart += HandleOn_SwipeStart;
            EasyTouch.On_Swipe += HandleOn_Swipe;
            EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
            EasyTouch.SetUICompatibily(false);
        }


        void OnDisable()
        {
            EasyTouch.On_TouchStart -= HandleOn_SwipeStart;
            EasyTouch.On_Swipe -= HandleOn_Swipe;
            EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
            EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
            EasyTouch.SetUICompatibily(true);
        }
        /// <summary>
        /// called when we enter the menu or after fight!
        /// </summary>
        public void RefreshTowerPosition()
        {
            float currentLevel = 0f;
            ProgressDynamicModel actual = dynamicModel.GetProgressByTemplateId("TOWER");
            if (actual != null)
            {
                currentLevel = actual.currentLevel;
            }

            currentLevelSliderValue = currentLevel / this.config.levelsPerCircle * 360f;

            // The camera first snaps to the level shown last time; Update then tweens it to the
            // new level while the state is AUTO.
            NewSliderValue(lastLevelSliderValue);
            if (currentLevelSliderValue != lastLevelSliderValue)
            {
                currentState = CAMERA_STATE.AUTO;
            }
        }

        void Update()
        {
            if (currentState == CAMERA_STATE.INERTIA)
            {
                HandleInertia();
            }

            if ((currentState == CAMERA_STATE.AUTO) && (lastLevelSliderValue != currentLevelSliderValue))
            {
                // AutoRotateCamera sets lastLevelSliderValue to the target before its first yield,
                // so this condition fails from the next frame on and only one coroutine starts.
                StartCoroutine(AutoRotateCamera());
            }
        }

        void HandleOn_SwipeStart(Gesture gesture)
        {
            if (currentState == CAMERA_STATE.INERTIA)
            {
                currentState = CAMERA_STATE.NORMAL;
                currentInertiaDuration = 0F;
                inertiaDuration = 0F;
                lastSwipeGesture = Vector3.zero;
            }
        }

        void HandleOn_SwipeEnd(Gesture gesture)
        {
            if (currentState == CAMERA_STATE.NORMAL)
            {
                // A longer swipe or a shorter frame gives a longer glide: a 100-unit swipe at
                // 0.016 s per frame gives 100 * 0.0005 / 0.016 = 3.125 s, which halves the swipe
                // and is then capped at 2 s.
                inertiaDuration = lastSwipeGesture.magnitude * inertiaTimeFactor / Time.deltaTime;

                if (inertiaDuration > 2F)
                {
                    lastSwipeGesture *= 0.5F;
                }
                inertiaDuration = Mathf.Clamp(inertiaDuration, 0F, 2F);
                currentInertiaDuration = 0F;

                currentState = CAMERA_STATE.INERTIA;
            }
        }

        void HandleInertia()
        {
            currentInertiaDuration += Time.deltaTime;

            // The velocity fades linearly to zero; with a zero duration the ratio is infinite,
            // Lerp clamps it to 1, and the glide ends on its first frame.
            Vector2 inertsGesture = Vector2.Lerp(lastSwipeGesture, Vector2.zero, currentInertiaDuration / inertiaDuration);

            float newValue = lastSlideValue + inertsGesture.x * Xspeed + inertsGesture.y * Yspeed;

            NewSliderValue(newValue);

            if (currentInertiaDuration >= inertiaDuration)
            {
                currentState = CAMERA_STATE.NORMAL;
                currentInertiaDuration = 0F;
                inertiaDuration = 0F;
                lastSwipeGesture = Vector3.zero;
            }
        }

        public void NewSliderValue(float value)
        {
            for (int i = 0; i < 10; i++)
            {
                // The full range is split into ten pages: with slideMaxValue 4455, an angle of
                // 2227.5 gives page 5, so holders 4, 5 and 6 stay active and the other seven are
                // hidden.
                int currentPage = (int)(value / slideMaxValue * 10);
                if (i == (currentPage - 1) || i == currentPage || i == (currentPage + 1))
                {
                    createLevels.levelsHolder[i].gameObject.SetActive(true);
                }
                else
                {
                    createLevels.levelsHolder[i].gameObject.SetActive(false);
                }
            }
            value = Mathf.Clamp(value, 0.0F, this.slideMaxValue);
            this.lastSlideValue = value;

            // The camera orbits at radiusCamera and rises levelUpY per level: 180 degrees with 8
            // per circle and levelUpY 3.4 puts it 0.5 * 27.2 = 13.6 units up.
            cameraMain.transform.position =
                    new Vector3(
                        Mathf.Cos(Mathf.Deg2Rad * value) * config.radiusCamera,
                        value / 360f * (config.levelUpY * config.levelsPerCircle),
                        Mathf.Sin(Mathf.Deg2Rad * value) * config.radiusCamera);

            cameraMain.transform.LookAt(new Vector3(0f, cameraMain.transform.position.y, 0f));
        }

        IEnumerator AutoRotateCamera()
        {
            float auxLastLevel = lastLevelSliderValue;
            lastLevelSliderValue = currentLevelSliderValue;
            //wait to rotate until create the levels
            yield return new WaitForSeconds(0.7f);

            // The angle passes through NewSliderValue at every tween step, so page visibility
            // follows the camera, and control returns to NORMAL only when the tween completes.
            DOTween.To(NewSliderValue, auxLastLevel, currentLevelSliderValue, 1f)
            .SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                currentState = CAMERA_STATE.NORMAL;
            });
        }
    }
