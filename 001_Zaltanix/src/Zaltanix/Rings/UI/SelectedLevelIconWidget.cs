/*
 * Places the player's avatar marker beside a level icon, with an arrow pointing at it. Configure
 * sets the avatar, parents the marker under the origin and offsets it left or right, then moves it
 * under another parent at the end of the frame. If the object is inactive, that move waits for
 * OnEnable. From Awake on, a looping tween nudges the marker sideways.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class SelectedLevelIconWidget : MonoBehaviour
    {
        [Inject]
        private RingsUserModel userModel = null;
        [Inject]
        private IAssetProvider assetProvider = null;

        [SerializeField]
        private Image leftArrow = null;
        [SerializeField]
        private Image rightArrow = null;
        [SerializeField]
        private Image avatar = null;
        [SerializeField]
        private RectTransform animationObject = null;

        /// <summary>
        /// Local x offsets from the origin: a left placement sits 105 units left with the right
        /// arrow shown, otherwise the marker sits 120 units right with the left arrow shown.
        /// </summary>
        float deltaLeftX = -105;
        float deltaRightX = 120;

        private Tweener loopTweener = null;
        private Transform newParentOnEnable = null;

        public void Configure(GameObject origin, bool left, Transform newParent)
        {
            avatar.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(userModel.avatar_character, ConfigResources.TYPE_ICON.HEXAGON));

            Vector3 localPosition = Vector3.zero;

            gameObject.transform.parent = origin.transform;

            if (left)
            {
                rightArrow.gameObject.SetActive(true);
                leftArrow.gameObject.SetActive(false);

                localPosition.x += deltaLeftX;
            }
            else
            {
                rightArrow.gameObject.SetActive(false);
                leftArrow.gameObject.SetActive(true);

                localPosition.x += deltaRightX;
            }

            transform.localPosition = localPosition;

            // Coroutines cannot start on an inactive object, so the parent is kept for OnEnable
            // instead.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("WaitAndChangeParent", newParent);
            }
            else
            {
                newParentOnEnable = newParent;
            }            
        }

        private void OnEnable()
        {
            if (newParentOnEnable != null)
            {
                StartCoroutine("WaitAndChangeParent", newParentOnEnable);
                newParentOnEnable = null;
            }
        }

        /// <summary>
        /// Reparents only after the frame ends. The parent setter keeps the world position, so the
        /// marker stays where Configure placed it, and its scale is reset to 1.
        /// </summary>
        private System.Collections.IEnumerator WaitAndChangeParent(Transform newParent)
        {
            yield return new WaitForEndOfFrame();
            this.transform.parent = newParent;
            this.transform.localScale = Vector3.one;
        }

        void Awake()
        {
            DoAnimation();
        }

        void DoAnimation()
        {
            animationObject.DOComplete();
            if (loopTweener != null) {
                loopTweener.Kill();
            }
            // Moves 10 units left and back, 0.5 s each way with easing, repeating practically
            // forever; any earlier loop is completed and killed first.
            loopTweener = animationObject.DOBlendableLocalMoveBy(new Vector2(-10f, 0f), 0.5f).SetLoops<Tweener>(int.MaxValue, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
    }
}
