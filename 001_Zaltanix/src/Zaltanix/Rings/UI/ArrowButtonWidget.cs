/*
 * Shows a bobbing arrow over a battle character's health bar, coloured by team and by element
 * comparison. Awake records the arrow's starting local position. Each Show call restores that
 * position before it starts a new endless up-and-down tween, so repeated calls do not drift.
 */
#pragma warning disable 0649
using Zaltanix.Rings.Tutorial.Actions;
using DG.Tweening;
using zaltanix.corebase;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.corebase.user;
using zaltanix.core.model.character;
using zaltanix.coreserver;
using Zaltanix.Events;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Rings.Utils;


namespace Zaltanix.Rings.UI
{
    public class ArrowButtonWidget : UIWidget
    {
        [SerializeField]
        private Image background;
        [SerializeField]
        private Sprite greenArrow;
        [SerializeField]
        private Sprite yellowArrow;
        [SerializeField]
        private Sprite redArrow;
        [SerializeField]
        private RectTransform UI_Element;

        private RingsBattleCharacterController owner;

        private Vector3 originalPosition;

        private Tweener tweener;

        void Awake()
        {
            originalPosition = UI_Element.localPosition;
        }

        public void Show(RingsBattleCharacterController owner,ConfigGameplay.ELEMENT_COMPARISION compare,bool team)
        {
            this.owner = owner;
            // Killing the old tween and resetting the position stops offsets from piling up across
            // calls.
            if(tweener!=null)
                tweener.Kill();
            UI_Element.localPosition = originalPosition;
            this.SetPositionByGameObject(owner.view.GetHealthBarPlaceholder(), true);
            // Teammates always get the green arrow. For others, EQUAL gives yellow, STRONGER green
            // and WEAKER red, and any other value keeps the previous sprite.
            if(team)
            {
                background.sprite = greenArrow;
            }
            else if(compare == ConfigGameplay.ELEMENT_COMPARISION.EQUAL)
            {
                background.sprite = yellowArrow;
            }
            else if(compare == ConfigGameplay.ELEMENT_COMPARISION.STRONGER)
            {
                background.sprite = greenArrow;
            }
            else if(compare == ConfigGameplay.ELEMENT_COMPARISION.WEAKER)
            {
                background.sprite = redArrow;
            }
            // The arrow rises 10 units above its reset height and back, 0.9 seconds each way; from
            // y 0 it moves to 10. DOComplete first finishes any other tween on this transform, and
            // int.MaxValue loops keep the motion going indefinitely.
            float end = UI_Element.localPosition.y+10f;
            UI_Element.DOComplete();
            tweener = UI_Element.DOLocalMoveY(end,0.9f).SetEase(Ease.InOutQuad).SetLoops(int.MaxValue,LoopType.Yoyo);
        }
    }
}
