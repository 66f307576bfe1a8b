/*
 * Shows one character as a selectable card, with portrait, role and element icons, level,
 * localised name and rarity stars, and reports taps to a callback with the character's dynamic id.
 * Small state objects (default, selected, not selectable, locked) set its look and behaviour. Each
 * subscribes to message-bus events on Enter and unsubscribes on Exit, so bus events switch widgets
 * between states when a team fills or frees up. A positive tower time starts a countdown on the
 * first frame the widget is active, keeps it locked, and frees it when the timer expires. Long
 * presses open the single-character menu.
 */
using System;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.ExtensionMethods;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.States;
using Zaltanix.Tasks;
using Zaltanix.UI.Widgets;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class CharacterInfoWidget : MonoBehaviour, IDisposable
    {
        DragManager dragManager;

        [SerializeField]
        internal Image portraitSprite;

        [SerializeField]
        internal Image rolSprite;

        [SerializeField]
        internal TextMeshProUGUI Level;

        [SerializeField]
        internal TextMeshProUGUI nameLabel;

        [SerializeField]
        internal Image[] stars;

        [SerializeField]
        internal Image elementColor;

        [SerializeField]
        internal Image elementIcon;

        [SerializeField]
        internal Image Selected;

        [SerializeField]
        private Button button;

        [SerializeField]
        internal GameObject lockedGo;

        [SerializeField]
        internal CountDown countDown;

        [SerializeField]
        private TextMeshProUGUI timeleftLabel;

        IAssetProvider assetProvider;
        IGameStaticModel _gameStaticModel;

        internal IMessageBus bus;

        System.Action<string> callback;
        string templateId;
        string dynamicId;
        static UnityEngine.Camera doozyCamera;
        CharacterInfoWidgetState currentState;
        CharacterInfoWidgetState SelectedState;
        CharacterInfoWidgetState NotSelectableState;
        CharacterInfoWidgetState defaultState;
        LockedState lockedState;
        internal bool ignoreState;

        int towerTime;
        bool towerTimeInitialized;

        IDisposable triggerHandler;

        /// <summary>
        /// The bus and the states are set up before delegating to the shorter Init, because
        /// entering the default state subscribes to the bus. The shorter overload called alone
        /// leaves currentState null, so ChangeState and SetSelected then do nothing.
        /// </summary>
        public void Init(IAssetProvider assetProvider, IGameStaticModel _gameStaticModel, ArenaRivalCharacter character, IMessageBus bus, DragManager dragManager = null, Action<string> callback = null, bool _ignoreState = false, int towerTime = 0)
        {
            this.dragManager = dragManager;
            this.bus = bus;
            this.ignoreState = _ignoreState;
            this.towerTime = towerTime;
            this.towerTimeInitialized = false;

            if(this.lockedGo != null)
                this.lockedGo.SetActive(false);

            SetupStates(towerTime);
            button.gameObject.name = "CharacterInfoWidget" + character.staticId;
            this.Init(assetProvider, _gameStaticModel, character, dragManager, callback, towerTime);
        }

        void Update()
        {
            // Runs once, on the first frame the widget is active with a positive tower time, so a
            // widget built while hidden starts its countdown only when shown. towerTime is read as
            // seconds: 90 becomes 1 min 30 s.
            if(!towerTimeInitialized && towerTime > 0 && gameObject.activeInHierarchy)
			{
                TimeSpan timeToStart = new TimeSpan(0, 0, 0, towerTime);
				this.countDown.Stop();
				this.countDown.Init(timeToStart, RefreshCooldown, OnTimeExpire);

				countDown.StartCountDown();
                // The locked state is entered before ignoreState is set, because ChangeState does
                // nothing while ignoreState is true. After that, no bus event can change the state
                // until the timer expires. If Init was given _ignoreState true, the locked state
                // is never entered.
                ChangeState(lockedState);
				this.ignoreState = true;
                towerTimeInitialized = true;
			}
        }

        public void Init(IAssetProvider assetProvider, IGameStaticModel _gameStaticModel, ArenaRivalCharacter character, DragManager dragManager = null, Action<string> callback = null, int towerTime=0)
        {
            this.assetProvider = assetProvider;

            templateId = character.staticId;
            dynamicId = character.dynamicId;
            this.callback = callback;
            this.towerTime = towerTime;

            if (doozyCamera == null)
            {
                doozyCamera = GameObject.Find("UI Camera").GetComponent<UnityEngine.Camera>();
            }

            var template = (RingsCharacterStaticModel)_gameStaticModel.GetCharacter(character.staticId);

            SetupPortrait(assetProvider, template);
            SetupRol(assetProvider, template);
            SetupTexts(character, template);
            SetupStars(character, template);

            elementColor.color = ConfigUI.GetElementColor(template.Element);
            if (elementIcon != null)
                elementIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(template.Element.ToString()));

            ManageLongTap();
        }

        private void RefreshCooldown(TimeSpan time)
        {
            this.timeleftLabel.text = time.ToUnits();
		}

		private void OnTimeExpire()
		{
			// ignoreState is cleared before the notification so the resulting switch back to the
			// default state is not blocked. The event goes out on the shared bus, so any other
			// widget in the locked state whose ignoreState is cleared also returns to default.
			countDown.Stop();
			this.timeleftLabel.text = string.Empty;
			this.ignoreState = false;
			bus.Notify(new NotLockedSelected());
		}

		private void ManageLongTap()
		{
			var trigger = button.GetComponent<ObservableLongPointerDownTrigger>();
			// The trigger emits true for a long press and false otherwise. A short press counts as
			// a click only when no drag manager was given, or when it reports no drag in progress.
			triggerHandler = trigger.OnLongPointerDownAsObservable().Subscribe(longTap =>
			{
				if (longTap)
				{
					HandleOn_LongTap();
				}
				else if (dragManager == null || !dragManager.IsOnDrag())
				{
					OnButtonClick();
				}
			});
		}

		/// <summary>
		/// All four states are built per widget. currentState ends up as the default state, which
		/// ChangeState exits and re-enters; the locked state is applied later by Update.
		/// </summary>
		private void SetupStates(int towerTime=0)
        {
            NotSelectableState = new NotSelectable(this);
            SelectedState = new Selected(this);
            defaultState = new DefaultState(this);
            lockedState = new LockedState(this);

            if(towerTime<=0)
                currentState = defaultState;
            else
                currentState = lockedState;

            currentState = defaultState;

            ChangeState(currentState);
        }


        private void SetupStars(ArenaRivalCharacter character, RingsCharacterStaticModel template)
        {
            for (int i = 0; i < stars.Length; ++i)
            {
                // The number of stars shown equals the higher of the template rarity and the
                // instance rarity: rarity 3 with five star images shows the first three.
                if(i < Mathf.Max(template.rarity, character.rarity))
                    stars[i].gameObject.SetActive(true);
                else
                {
                    stars[i].gameObject.SetActive(false);
                }
            }
        }

        private void SetupTexts(ArenaRivalCharacter character, RingsCharacterStaticModel template)
        {
            // The displayed level is the stored value plus one, so a stored 0 shows as 1.
            Level.text = (character.level+1).ToString();
            // A name that already contains "_NAME" is used as the key directly; otherwise "hero"
            // becomes "HERO_NAME".
            string localization_key = template.name.Contains("_NAME") ? template.name : template.name.ToUpper()+"_NAME";
            nameLabel.text = LanguageWrapper.Get(localization_key, LanguageSheetType.CHARACTERS); 
        }

        private void SetupRol(IAssetProvider assetProvider, RingsCharacterStaticModel template)
        {
            var rolAsset = ConfigResources.GetIconDefault(template.ROL.ToString());
            var rolSprite = assetProvider.ProvideResourceByName<Sprite>(rolAsset);

            if (rolSprite != null)
            {
                // The Image is renamed to the asset name so Dispose can unload the sprite by that
                // name. If no sprite was provided, the name and sprite are left unchanged.
                this.rolSprite.name = rolAsset;
                this.rolSprite.sprite = rolSprite;
            }
        }

        private void SetupPortrait(IAssetProvider assetProvider, RingsCharacterStaticModel template)
        {
            var portraitAssetName = ConfigResources.GetIconCharacter(template.view, ConfigResources.TYPE_ICON.QUAD);
            var charSprite = assetProvider.ProvideResourceByName<Sprite>(portraitAssetName);
            
            if (charSprite != null)
            {
                portraitSprite.name = portraitAssetName;
                portraitSprite.sprite = charSprite;
                // Resetting to unselected here enters the default state, and this happens only
                // when a portrait sprite was found.
                SetSelected(false);
            }
        }
        

        /// <summary>
        /// Long presses are ignored while the tutorial runs, when the menu is already open, or when
        /// the widget has no click callback.
        /// </summary>
        void HandleOn_LongTap()
        {
            if (TaskInitTutorial.TutorialRunnig)
            {
                return;
            }

            OneCharMenuUI menu = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);
            if (!menu.gameObject.activeSelf)
            {
                if (callback != null)
                {
                    menu.SetCharacterId(templateId, dynamicId, true);
                    MenuProvider.GoNextMenu(menu);
                }
            }
        }
        
        public void SetSelected(bool selected)
        {
            if(selected)
                ChangeState(SelectedState);
            else
            {
                ChangeState(defaultState);
            }
        }

        internal void SetupUnAvailable()
        {
            ChangeState(NotSelectableState);
        }

        internal void SetupAvailable()
        {
            ChangeState(defaultState);
        }

        /// <summary>
        /// Returns without change while ignoreState is set, or after Dispose has cleared
        /// currentState. Otherwise the old state exits first, so its bus subscription is removed
        /// before the new state subscribes.
        /// </summary>
        internal void ChangeState(CharacterInfoWidgetState newState)
        {
            if (ignoreState)
                return;

            if (currentState == null)
                return;
            
            currentState.Exit();
            currentState = newState;
            currentState.Enter();
        }

        #region ClickEvents

        public void OnButtonClick()
        {
            if(AudioCollection._instance!=null) AudioCollection._instance.Play("ui_click");
            // The click sound plays even for a locked widget, but the callback fires only outside
            // the locked state.
            if (callback != null && currentState != lockedState)
            {
                callback(dynamicId);
            }
        }

        #endregion

        public string GetTemplateId()
        {
            return templateId;
        }

        public string GetDynamicId()
        {
            return dynamicId;
        }

        /// <summary>
        /// Unloads both sprites by the names stored on their Images, drops the callback and the
        /// long-press subscription, and exits the current state so its bus handler is removed.
        /// Nulling currentState then makes later ChangeState calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (assetProvider != null)
            {
                assetProvider.UnloadResource(portraitSprite.name);
                assetProvider.UnloadResource(rolSprite.name);
            }

            if (callback != null)
                callback = null;
            
            if(triggerHandler != null)
                triggerHandler.Dispose();
            
            if(currentState!=null)
                currentState.Exit();
            currentState = null;
        }

        private void OnDestroy()
        {
            Dispose();
        }
    }

    /// <summary>
    /// Base for the widget's states: Enter applies a state's visuals and bus subscriptions, and
    /// Exit must undo them, because ChangeState always pairs the two calls.
    /// </summary>
    internal abstract class CharacterInfoWidgetState : Zaltanix.Rings.States.IState
    {
        public abstract void Enter();

        public abstract void Exit();
    }

    internal class DefaultState : CharacterInfoWidgetState
    {
        CharacterInfoWidget widget;

        public DefaultState(CharacterInfoWidget widget)
        {
            this.widget = widget;
        }

        /// <summary>
        /// While unselected, a FullSelected event moves the widget to the not-selectable state.
        /// </summary>
        public override void Enter()
        {
            widget.bus.Subscribe<FullSelected>(OnFullSelected);
        }

        public override void Exit()
        {
            widget.bus.UnSubscribe<FullSelected>(OnFullSelected);
        }

        private void OnFullSelected(IMessageBusEvent obj)
        {
            widget.SetupUnAvailable();
        }
    }
}

/// <summary>
/// A state whose Enter and Exit do nothing.
/// </summary>
internal class EmptyState : Zaltanix.Rings.UI.CharacterInfoWidgetState
{
    public EmptyState()
    {
    }

    public override void Enter()
    {
    }

    public override void Exit()
    {
    }
}

namespace Zaltanix.Rings.UI
{
    internal class LockedState : CharacterInfoWidgetState
    {
        CharacterInfoWidget widget;

        public LockedState(CharacterInfoWidget widget)
        {
            this.widget = widget;
        }

        public override void Enter()
        {
            widget.bus.Subscribe<NotLockedSelected>(OnNotLockedSelected);

            // Dims the portrait to 25% grey and shows the lock overlay; Exit reverses both by
            // restoring white and hiding the overlay.
            widget.portraitSprite.color = new Color(0.25f, 0.25f, 0.25f);
			if (widget.lockedGo != null)
			{
                widget.lockedGo.SetActive(true);
            }
        }

        public override void Exit()
        {
            widget.portraitSprite.color = Color.white;
			if (widget.lockedGo != null)
			{
                widget.lockedGo.SetActive(false);
            }

            widget.bus.UnSubscribe<NotLockedSelected>(OnNotLockedSelected);

        }

		private void OnNotLockedSelected(IMessageBusEvent obj)
		{
            widget.SetupAvailable();

		}

	}

    // Team is full or character cannot be selected
    class NotSelectable : CharacterInfoWidgetState
    {
        CharacterInfoWidget widget;

        public NotSelectable(CharacterInfoWidget widget)
        {
            this.widget = widget;
        }

        public override void Enter()
        {
            // Waits for NotFullSelected to return to the default state. The dimmed portrait
            // matches the locked look but shows no lock overlay.
            widget.bus.Subscribe<NotFullSelected>(OnNotFullSelected);

            widget.portraitSprite.color = new Color(0.25f, 0.25f, 0.25f);
        }

        public override void Exit()
        {
            widget.portraitSprite.color = Color.white;
            widget.bus.UnSubscribe<NotFullSelected>(OnNotFullSelected);
        }

        private void OnNotFullSelected(IMessageBusEvent obj)
        {
            widget.SetupAvailable();
        }

    }

    // Selected States
    class Selected : CharacterInfoWidgetState
    {
        CharacterInfoWidget widget;

        public Selected(CharacterInfoWidget widget)
        {
            this.widget = widget;
        }

        /// <summary>
        /// Only toggles the highlight image and subscribes to nothing, so bus events leave a
        /// selected widget selected until SetSelected(false) is called.
        /// </summary>
        public override void Enter()
        {
            widget.Selected.gameObject.SetActive(true);
        }

        public override void Exit()
        {
            widget.Selected.gameObject.SetActive(false);
        }
    }

}
