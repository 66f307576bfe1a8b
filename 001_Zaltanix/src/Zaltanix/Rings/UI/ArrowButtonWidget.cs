#pragma warning disable 0649
using Zaltanix.RingsCharacter;
using Zaltanix.Rings.Tutorial.Actions;
using DG.Tweening;
using zaltanix.corebase;
using Zaltanix.Rings.Arena.Falling;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;
using zaltanix.corecommons.translator;
using zaltanix.coreserver.calls.arena;
using zaltanix.core.model.arena;
using Zaltanix.Rings.Arena;
using zaltanix.corebase.user;
using zaltanix.core.model.game;
using zaltanix.core.model.character;
using zaltanix.core.model.monster;
using zaltanix.core.model.trophy;
using zaltanix.core.model.ability;
using zaltanix.coreserver;
using Zaltanix.Events;
using zaltanix.Events;
using zaltanix.coreserver.calls.game;
using zaltanix.corebase.utils;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Warehouse;
using Zaltanix.Core.Game.Base.Controllers;
using Zaltanix.Core.Game.Base.Manager;
using Zaltanix.FairPlaying;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Calls.Session;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.Connection;
using Zaltanix.Rings.Core.Services;
using Zaltanix.Rings.Core.Services.Battle;
using Zaltanix.Rings.Core.Services.Factories;
using Zaltanix.Rings.Effects;
using Zaltanix.Rings.Gameplay.AbilityActions;
using Zaltanix.Rings.Managers;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Rings.Utils;
using zaltanix.Sources.Game.Calls;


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
            if(tweener!=null)
                tweener.Kill();
            UI_Element.localPosition = originalPosition;
            this.SetPositionByGameObject(owner.view.GetHealthBarPlaceholder(), true);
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
            float end = UI_Element.localPosition.y+10f;
            UI_Element.DOComplete();
            tweener = UI_Element.DOLocalMoveY(end,0.9f).SetEase(Ease.InOutQuad).SetLoops(int.MaxValue,LoopType.Yoyo);
        }
    }
}
