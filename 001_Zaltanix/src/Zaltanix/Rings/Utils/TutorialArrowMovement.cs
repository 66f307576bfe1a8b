/*
 * On every enable, resets this transform's local position, kills UI_Element's tweens so they don't
 * stack, and yoyos its local y to 55 endlessly, 0.3 seconds each way.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Rings.Utils
{
    public class TutorialArrowMovement : MonoBehaviour
    {
        public RectTransform UI_Element;
        
        public void OnEnable()
        {
            transform.localPosition = new Vector3(0, 70, 0);
            UI_Element.DOKill();
            UI_Element.DOLocalMoveY(55, 0.3f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
