/*
 * Moves one character portrait along the turn-progress bar. Configure caches the RectTransform,
 * CanvasGroup and bar ends and hides the icon. Initialize binds the icon to a character, shifts
 * both ends sideways to the local or opposing side and shows it; UnLoad hides it and undoes the
 * shift. UpdateProgress turns the character's progress into a position and starts a DOTween move,
 * and lastTweenCompleted makes the queued coroutines tween one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Player;
using Zaltanix.Rings.RPG.TurnManager;

namespace Zaltanix.Rings.UI
{
    public class ProgressBarIcon : MonoBehaviour
    {

        #region INJECT
        [Inject]
        private Zaltanix.Rings.Battle.BattleManager battleManager;
        #endregion

        #region SERIALIZE
        [SerializeField] Image image;
        [SerializeField] GameObject leftArrow;
        [SerializeField] GameObject rightArrow;
        #endregion

        #region PROPERTIES
        float currentProgress = 0;
        RingsBattleCharacterController target;
        RectTransform UI_Element;
        CanvasGroup canvasGroup;
        Vector2 startPosition;
        Vector2 finishPosition;
        bool upper; //Is the progress bar animations is in up or down side
        float updatePositionSpeed = 2;
        float xPositionDiference = 56;   //X offset to the up or down progress bar
        
        public bool active = false;
        public string characterId;

        #endregion

        #region PUBLIC

        /// <summary>
        /// True when no move or fade tween is running, and both animation coroutines wait on it.
        /// </summary>
        bool lastTweenCompleted = true;

        public void Configure(Vector2 startPosition, Vector2 finishPosition) {
            
            gameObject.SetActive(false);
            UI_Element = GetComponent<RectTransform>();
            canvasGroup = GetComponent<CanvasGroup>();
            this.startPosition = startPosition;
            this.finishPosition = finishPosition;
        }

        public void Initialize(string targetId, Sprite sprite) {
            characterId = targetId;
            gameObject.SetActive(true);
            target = battleManager.GetActiveCharacterById(targetId);    
            canvasGroup.alpha = 1;
            // Reset so coroutines started after reuse don't wait on a tween from the icon's
            // previous character.
            lastTweenCompleted = true;          

            // Icons with a local owner shift by +56 on x and show the left arrow; all others shift
            // by -56 and show the right arrow.
            if (target.Owner.local) {    //set the icon in the upper bar or lower bar
                upper = true;
                startPosition.x += xPositionDiference;
                finishPosition.x += xPositionDiference;
                leftArrow.gameObject.SetActive(true);
                rightArrow.gameObject.SetActive(false);

            }
            else {
                upper = false;
                startPosition.x -= xPositionDiference;
                finishPosition.x -= xPositionDiference;
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(true);
            }

            active = true;
            currentProgress = 0;

            //Set the portrait image
            if (sprite!=null) {                
                image.sprite = sprite;
            }
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Waits frame by frame until the previous tween finishes, so moves queue instead of
        /// overlapping. It then slides to the target over 0.75 s with ease-in-out.
        /// </summary>
        IEnumerator AnimateToPosition(Vector2 finishMovementPosition) {
            while (lastTweenCompleted == false) yield return null;

            lastTweenCompleted = false;
            UI_Element.DOAnchorPos(finishMovementPosition, 0.75f).SetEase(Ease.InOutQuad).OnComplete(() => { lastTweenCompleted = true; });            
        }

        /// <summary>
        /// Fades out over 0.5 s, jumps to the start while invisible, then fades back in over 0.5 s.
        /// The flag is freed only after the fade-in.
        /// </summary>
        IEnumerator AnimateToStart() {
            while (lastTweenCompleted == false) yield return null;

            lastTweenCompleted = false;
            canvasGroup.DOFade(0, 0.5f).OnComplete(() => {
                UI_Element.anchoredPosition = startPosition;
                canvasGroup.DOFade(1, 0.5f).OnComplete(() => { lastTweenCompleted = true; });
            });
        }

        #endregion

        #region PUBLIC

        public void UpdateProgress() {
            float progress = battleManager.GetActiveCharacterById(characterId).GetProgress();

            // The ratio runs from 0 to 1, and Vector2.Lerp clamps it, so values past MAX_PROGRESS
            // stop at the finish end. Half of MAX_PROGRESS lands midway between the shifted ends.
            float lerpProgress = progress / TurnManager.MAX_PROGRESS;

            Vector2 finishMovementPosition = Vector2.Lerp(startPosition, finishPosition, lerpProgress);
            //if a character reaches the end of the progress bar we make it look like it goes back to the start to avoid weird movements
            if (progress == 0 && currentProgress == TurnManager.MAX_PROGRESS) {
                StartCoroutine(AnimateToStart());
            }
            else {
                StartCoroutine(AnimateToPosition(finishMovementPosition));
            }
            // Stored so the next call can detect a wrap from the end back to 0.
            currentProgress = progress;
            
            //change the hierarchy index between progress bar icons to avoid overlaping sprites
            transform.SetSiblingIndex(battleManager.GetActiveCharacterRelativeProgressIndexById(target.ID));
        }

        public void UnLoad() {    
            active = false;
            gameObject.SetActive(false);
            // Reverses Initialize's shift so repeated Initialize and UnLoad cycles keep the ends
            // where Configure put them: a start x of 0 becomes 56 for a local owner and returns to
            // 0 here.
            if (upper) {
                startPosition.x -= xPositionDiference;
                finishPosition.x -= xPositionDiference;
            }
            else {
                startPosition.x += xPositionDiference;
                finishPosition.x += xPositionDiference;
            }
            UI_Element.anchoredPosition = startPosition;
        }
        #endregion

    }
}
