/*
 * Shows one character: a rotatable 3D preview under its own camera, stats, portrait, title, a
 * crafting widget, three equipped ring slots with their combined bonus, and a fragments bar with
 * the evolve or invoke action. SetCharacterId or SetData stores the static and dynamic ids.
 * Initialize then loads the models and builds the view and widgets, and FreeResources tears them
 * down and gives control back to the main camera. RestartMenu runs that pair again after an
 * evolve, an invoke or an error. The shared inEvolve flag blocks a second evolve or invoke until
 * the character system's callback returns.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Controllers;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using Zaltanix.Messaging;
using Zaltanix.Kernel;
using DG.Tweening;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using System;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.UI
{
    public class OneCharMenuUI : BaseMenuUI
    {
        /// <summary>
        /// Set once in OnInject by casting the injected static model; SetRings reads its ring bonus
        /// calculator.
        /// </summary>
        public RingsGameStaticModel ringsModel { get; private set; }
        [Inject] private IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse;
        [Inject] private IChatController chat;
        [Inject] private global::Rings.System.SkillSystems.SkillSystem skillSystem;
        public OneCharCraftingWidget craftingWidget;
        public ParticleSystem evolvedParticle;
        public ParticleSystem invokeParticle;

        [Inject] RingsItemSystem itemSystem;
        [SerializeField]
        private List<RingCompactWidget> compactRings = new List<RingCompactWidget>();

        [HeaderAttribute("UI References")]
        [SerializeField]
        private GameObject directionalLight;
        [SerializeField]
        private UnityEngine.Camera previewCamera;
        [SerializeField]
        private UnityEngine.Camera mainCamera;
        [SerializeField]
        private CharacterPlaceHolderManager characterPlaceHolder;
        [SerializeField]
        private Zaltanix.Core.Game.Utils.RotateTargetByTouch rotateSystem;
        [SerializeField]
        private Image iconRole;

        [Inject]
        private Zaltanix.Rings.Characters.CharacterSystem characterSystem;

        [Inject] IWarehouse<Zaltanix.Rings.RingsCharacter.RingsCharacterModel> characterWarehouse;
        [Inject] IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse;
        [Inject] Core.Game.AssetsProviders.IAssetProvider _assetProvider;

        [Inject(Id = "localplayer")]
        private IGameDynamicModel _iGameDynamicModel;
        /// <summary>
        /// Casts on every read, so the injected "localplayer" model must be a RingsGameDynamicModel
        /// or each use throws.
        /// </summary>
        public RingsGameDynamicModel _gameDynamicModel { get { return (RingsGameDynamicModel)_iGameDynamicModel; } }
        [Inject]
        private IGameStaticModel _gameStaticModel;
        [Inject]
        private ModelFactory factory;
        [Inject]
        private Zaltanix.Rings.Base.RingsUserModel userModel;

        [Inject]
        public IWarehouse<Zaltanix.Rings.RingsCharacter.RingsCharacterModel> _characterWarehouse { get; private set; }

        public AllStatsWidget allStatsWidget;
        public LightCharacterWidget characterWidget;
        public CharTitleWidget charTitleWidget;
        public TMPro.TMP_Text evolveButtonlabel;
        public TMPro.TMP_Text temporaryLabel;
        public RectTransform temporaryUIElement;

        public Image glifoIcon;
        public TMPro.TextMeshProUGUI glifoStatValue;

        public ActiveResourceWidget evolveResourceWidget;
        public TMPro.TMP_Text evolveFragments;
        public Slider fragmentSlider;
        /// <summary>
        /// Static definition of the shown character. It is always loaded when Initialize gets a
        /// static id.
        /// </summary>
        RingsCharacterStaticModel currentStaticChar;
        /// <summary>
        /// Owned instance of the character, or null when the player does not own it. Many methods
        /// use this null to switch to a static-only display.
        /// </summary>
        RingsCharacterModel currentCharacterModel;

        public SwitchButon avatarButton;

        /// <summary>
        /// True hides the evolve block. SetData and RestartMenu go through SetCharacterId with its
        /// default, so a rebuild resets it to false.
        /// </summary>
        private bool external = false;

        private string currentIdStatic;
        private string currentIdDynamic;

        public List<ParticleSystem> charEvolveParticles;
        public ParticleSystem evolveInvokeParticles;
        /// <summary>
        /// Resting anchored position of the floating message. Initialize captures it, and
        /// ShowMessageInView and WaitAndUnload return the element to it.
        /// </summary>
        private Vector2 temporaryInitPosition;
        public string chapterId = string.Empty;

        [Inject]
        private ICallUserController _callUserController;
        [Inject]
        private GameSettings _gameSettings;

        [Inject]
        private void OnInject()
        {
            ringsModel = (RingsGameStaticModel)_gameStaticModel;
        }

        private void Awake()
        {
            directionalLight.SetActive(false);
        }

        public void SetCharacterId(string _idStatic, string _idDynamic, bool _external = false)
        {
            external = _external;
            currentIdStatic = _idStatic;
            currentIdDynamic = _idDynamic;
        }

        /// <summary>
        /// Public inputs for the fill animation: when animFragments is set and this count is
        /// positive, the bar starts this many fragments lower and climbs to the current value.
        /// </summary>
        public int numberOfFragmentsGiven = 0;
        public bool animFragments = false;
        private float currentFragmentsPercent = 0;
        /// <summary>
        /// Keeps the looping particle coroutines running; SetSlider clears it, which ends each loop
        /// after its current pass.
        /// </summary>
        private bool animEnabled = false;
        public Transform leftSliderPoint;
        public Transform rightSliderPoint;
        public GameObject evolveGO;
        public float speedParticles = 0.5f;
        public List<ParticleSystem> particlesFragments;

        /// <summary>
        /// Filled by DoEvolveButton during Initialize and null before that. AnimationRoutine and
        /// SetSlider read it without checks.
        /// </summary>
        private FragmentsInfo infoFragments = null;
        [Inject] DiContainer _zenject;
        [Inject]
        ServerTimeController _serverTime;
        [Inject]
        IMessageBusGlobalSubscriber _messageBus;

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        /// <summary>
        /// Needs SetCharacterId or SetData first. With no static id it goes back and logs an error
        /// instead of building anything.
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();
            // Clears any evolve lock left over, because RestartMenu calls this method from inside
            // the evolve callback.
            inEvolve = false;
            temporaryInitPosition = temporaryUIElement.anchoredPosition;
            
            if (!string.IsNullOrEmpty(currentIdStatic))
            {
                currentStaticChar = (RingsCharacterStaticModel)_gameStaticModel.GetCharacter(currentIdStatic);
                currentCharacterModel = characterWarehouse.Find(currentIdDynamic);
                // The avatar toggle is shown only for owned characters. When this character is
                // already the avatar, it is shown on and locked, so it cannot be switched off.
                if (avatarButton != null)
                {
                    if (currentCharacterModel != null)
                    {
                        avatarButton.gameObject.SetActive(true);
                        if (userModel.avatar_character == currentCharacterModel.staticId)
                        {
                            avatarButton.SetOn(true);
                            avatarButton.Enable(false);
                        }
                        else
                        {
                            avatarButton.SetOn(false);
                            avatarButton.Enable(true);
                        }
                        // Listeners are cleared before adding, so repeated Initialize calls do not
                        // stack handlers.
                        avatarButton.RemoveAllListeners();
                        avatarButton.AddListener(OnClickAvatarButton);
                    }
                    else
                    {
                        avatarButton.gameObject.SetActive(false);
                    }
                }

                CreateCharacterView();
                DoStatsWidget();
                DoPortraitWidget();
                DoCharTitleWidget();
                DoEvolveButton();


                // Swaps to the preview camera and light for the 3D model; FreeResources reverses
                // all three.
                directionalLight.SetActive(true);
                previewCamera.gameObject.SetActive(true);
                mainCamera.enabled = false;

                SetRings();
            }
            else
            {
                GoBackMenu();
                Debug.LogError($"ERROR: currentIdChar NULL");
            }
        }

        /// <summary>
        /// Acts only when switched on for a character that is not already the avatar. The button is
        /// disabled at once, and the popup is shown without waiting for the server call, whose
        /// callbacks are empty.
        /// </summary>
        private void OnClickAvatarButton(bool on)
        {
            if (on && userModel.avatar_character != currentCharacterModel.staticId)
            {
                avatarButton.Enable(false);
                var caller= (CallUserController)_callUserController;
                caller.ChangeAvatar(GetNativeStaticId(currentCharacterModel.staticId),()=> { }, (x)=> { });
                string title = LanguageWrapper.Get("NOT_INFO_TITLE", LanguageSheetType.NOTIFICATIONS);
                string desc = string.Format(LanguageWrapper.Get("NOT_CHANGE_AVATAR", LanguageSheetType.NOTIFICATIONS), currentCharacterModel.LocalizedName);
                MenuProvider.EnablePopup(title, desc);
            }
        }

        /// <summary>
        /// Removes every occurrence of "_2" through "_6" anywhere in the id, not only at its end.
        /// For example, "abc_3" becomes "abc" and "a_2b_4" becomes "ab".
        /// </summary>
        private string GetNativeStaticId(string id)
        {
            id = id.Replace("_2", string.Empty);
            id = id.Replace("_3", string.Empty);
            id = id.Replace("_4", string.Empty);
            id = id.Replace("_5", string.Empty);
            id = id.Replace("_6", string.Empty);

            return id;
        }

        /// <summary>
        /// Called from InitializeAfterEnable. With a pending gift it starts one particle coroutine
        /// per fragment effect plus the bar animation; otherwise it just snaps the bar to the real
        /// value.
        /// </summary>
        void EvolveAnimation()
        {
            if (animFragments && numberOfFragmentsGiven > 0)
            {

                //mostrar animacion de particulas
                animFragments = false;
                animEnabled = true;
                foreach (var fragments in particlesFragments)
                {
                    StartCoroutine(AnimationParticlesRoutine(fragments));
                }

                StartCoroutine(AnimationRoutine());
            }
            else
            {
                animFragments = false;
                SetSlider();
            }
        }

        IEnumerator AnimationParticlesRoutine(ParticleSystem particleFragments)
        {
            // A random delay of 0 to 1 second staggers the particles so they do not fly in
            // together.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f));

            particleFragments.gameObject.SetActive(true);

            Vector3 finalPos = fragmentSlider.transform.position;
            // Each particle aims at a random x between the two slider end points, at the slider's
            // height.
            float xRandomPos = UnityEngine.Random.Range(leftSliderPoint.position.x, rightSliderPoint.position.x);
            finalPos = new Vector3(xRandomPos, finalPos.y, finalPos.z);

            // Each pass snaps the particle back to its parent and moves it toward the target.
            // MoveTowards uses the growing t as its step, so motion speeds up; t reaches 1 after
            // 1/speedParticles seconds (2 s at 0.5).
            while (animEnabled)
            {
                float t = 0;
                particleFragments.transform.localPosition = Vector3.zero;
                while (t < 1)
                {
                    particleFragments.transform.position = Vector3.MoveTowards(particleFragments.transform.position, finalPos, t);
                    t += UnityEngine.Time.deltaTime * speedParticles;
                    yield return null;
                }
            }

            particleFragments.gameObject.SetActive(false);
        }

        /// <summary>
        /// Example: current 8, max 10, 3 given. The bar shows 5/10, waits 0.5 s, then lerps to 8/10
        /// over about one second, and SetSlider then fixes the final text and value.
        /// </summary>
        IEnumerator AnimationRoutine()
        {
            float currentPercent = infoFragments.current;
            float lastPercent = currentPercent - numberOfFragmentsGiven;

            //Actualizar bar
            float nowPercent = lastPercent;
            evolveFragments.text = string.Format(LanguageWrapper.Get("BU_FRAGMENTS", LanguageSheetType.BUILDER), $"{nowPercent}/{infoFragments.max}");
            float percent = Mathf.Clamp(nowPercent / infoFragments.max, 0, 1);
            fragmentSlider.value = percent;

            yield return new WaitForSeconds(0.5f);

            float t = 0;
            while (t < 1)
            {
                nowPercent = Mathf.Lerp(lastPercent, currentPercent, t);
                percent = Mathf.Clamp(nowPercent / infoFragments.max, 0, 1);

                fragmentSlider.value = percent;
                evolveFragments.text = string.Format(LanguageWrapper.Get("BU_FRAGMENTS", LanguageSheetType.BUILDER), $"{(int)nowPercent}/{infoFragments.max}");

                t += UnityEngine.Time.deltaTime;

                yield return null;
            }

            SetSlider();
        }

        /// <summary>
        /// Ends the particle loops and shows the real fragment count. The fill is clamped to 0..1,
        /// so an overfilled count like 12/10 shows a full bar.
        /// </summary>
        private void SetSlider()
        {
            animEnabled = false;
            float percent = Mathf.Clamp(infoFragments.current / (float)infoFragments.max, 0, 1);
            evolveFragments.text = string.Format(LanguageWrapper.Get("BU_FRAGMENTS", LanguageSheetType.BUILDER), $"{infoFragments.current}/{infoFragments.max}");
            fragmentSlider.value = percent;
        }




        /// <summary>
        /// Reads the fragment info from the owned model, or from the static one when the character
        /// is not owned. It then fills the button data, with OnCharacterEvolveClick and
        /// OnCharacterInvokeClick as callbacks.
        /// </summary>
        private void DoEvolveButton()
        {
            if (currentCharacterModel == null)
            {
                infoFragments = WidgetHelpers.GetCurrentFragments(currentStaticChar, (RingsCharacterDynamicModel)null, _inventoryWarehouse, _userController);
            }
            else
            {
                infoFragments = WidgetHelpers.GetCurrentFragments(currentCharacterModel, _inventoryWarehouse, _userController);
            }
            
            EvolveData data = OneCharMenuHelper.GetData(_assetProvider, characterSystem, currentCharacterModel, currentStaticChar, OnCharacterEvolveClick, OnCharacterInvokeClick);

            // The glowing particle effect plays only while the fragment info allows an
            // improvement.
            var isActive = infoFragments.canImprove;
            var activeResourceData = new ActiveResourceWidgetData(isActive, data.resourceData);
            evolveResourceWidget.Initialize(activeResourceData);
            if (activeResourceData.isActive)
            {
                evolveInvokeParticles.gameObject.SetActive(true);
                evolveInvokeParticles.Play();
            }
            else
            {
                evolveInvokeParticles.Stop();
                evolveInvokeParticles.gameObject.SetActive(false);
            }

            evolveFragments.text = string.Format(LanguageWrapper.Get("BU_FRAGMENTS", LanguageSheetType.BUILDER), $"{infoFragments.current}/{infoFragments.max}");
            evolveButtonlabel.text = LanguageWrapper.Get(data.keyButton, LanguageSheetType.BUILDER);

            float percent = 0;
            // The guard on max keeps a zero max from dividing by zero. This percent reaches the
            // slider only in the animated branch below; otherwise SetSlider sets the slider later.
            if (infoFragments.max > 0)
            {
                percent = Mathf.Clamp(infoFragments.current / (float)infoFragments.max, 0, 1);
            }

            // With a pending gift, the text and bar start at the pre-gift value, so
            // AnimationRoutine can animate from there.
            if (animFragments && numberOfFragmentsGiven > 0)
            {
                float currentPercent = infoFragments.current;
                float lastPercent = currentPercent - numberOfFragmentsGiven;

                evolveFragments.text = string.Format(LanguageWrapper.Get("BU_FRAGMENTS", LanguageSheetType.BUILDER), $"{lastPercent}/{infoFragments.max}");
                percent = Mathf.Clamp(lastPercent / infoFragments.max, 0, 1);
                fragmentSlider.value = percent;
            }

            // Fragment particles start hidden and centred until EvolveAnimation launches them.
            if (particlesFragments != null)
            {
                foreach (var fragments in particlesFragments)
                {
                    fragments.gameObject.SetActive(false);
                    fragments.transform.localPosition = Vector3.zero;
                }
            }

            // The evolve block is shown only when the menu is not external and the fragment info
            // is not disabled.
            evolveGO.SetActive(!external);
            if (!external)
            {
                evolveGO.SetActive(!infoFragments.disabled);
            }
        }

        void SendSyncErrorEvent(int errorCode)
        {
            _messageBus.Notify(new SyncErrorEvent(errorCode));
        }

        public ParticleSystem particleExchanged;

        string currentEvolveID = string.Empty;
        bool inEvolve = false;
        /// <summary>
        /// Runs only when the character system reports CharacterNone and no evolve or invoke is in
        /// progress. A tap during one is silently ignored, whatever the result, and any other
        /// result opens an error popup.
        /// </summary>
        private void OnCharacterEvolveClick(string id)
        {
            int methodResult = characterSystem.CanEvolveCharacter(id);
            if (methodResult == zaltanix.ErrorCodes.CharacterNone && !inEvolve)
            {
                inEvolve = true;
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_build_summon");
                }
                if (evolvedParticle != null)
                {
                    evolvedParticle.gameObject.SetActive(true);
                    evolvedParticle.Play(true);
                }
                currentEvolveID = id;
                // The sound and particle start now. CallEvolve is handed to LaunchFunction with
                // 3.4 rather than called directly, and the id it needs is kept in currentEvolveID.
                LaunchFunction(3.4f, CallEvolve);
            }
            else if (!inEvolve)
            {
                string key = ConfigGeneral.GetErrorKey(methodResult);
                ShowErrorPopup(key);
            }
        }

        void CallEvolve()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_build_summon");
            }
            // The evolution target is read before the request because, on success, the menu is
            // rebuilt around that static id while keeping the same dynamic id.
            string target = currentStaticChar.evolution_target;
            characterSystem.Evolve(currentEvolveID, (success) =>
            {
                if (success)
                {
                    charTitleWidget.enableParticle = true;
                    RestartMenu(target, currentEvolveID);
                }
                // The lock is released on failure as well, so the player can retry.
                inEvolve = false;
            });
        }

        /// <summary>
        /// Same guard and flow as OnCharacterEvolveClick, but checks CanInvoke and defers
        /// CallInvoke.
        /// </summary>
        private void OnCharacterInvokeClick(string id)
        {

            int methodResult = characterSystem.CanInvoke(id);

            if (methodResult == zaltanix.ErrorCodes.CharacterNone && !inEvolve)
            {
                inEvolve = true;
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_build_summon");
                }
                if (evolvedParticle != null)
                {
                    evolvedParticle.gameObject.SetActive(true);
                    evolvedParticle.Play(true);
                }
                currentEvolveID = id;
                LaunchFunction(3.4f, CallInvoke);
            }
            else if (!inEvolve)
            {
                string key = ConfigGeneral.GetErrorKey(methodResult);
                ShowErrorPopup(key);
            }
        }

        void CallInvoke()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_build_summon");
            }
            string target = currentStaticChar.evolution_target;
            characterSystem.Invoke(currentEvolveID, (success) =>
            {
                if (success)
                {
                    charTitleWidget.enableParticle = true;
                    // On success the menu is rebuilt with the invoked id as both static and
                    // dynamic id.
                    RestartMenu(currentEvolveID, currentEvolveID);
                }
                inEvolve = false;
            });
        }

        public void RestartMenu()
        {
            RestartMenu(currentIdStatic, currentIdDynamic);
        }
        /// <summary>
        /// The order matters: FreeResources destroys the old view and widgets before SetCharacterId
        /// and Initialize build new ones. Initialize does not set up the crafting widget, so that
        /// is done last.
        /// </summary>
        void RestartMenu(string _newId, string _newIdDynamic)
        {
            foreach (var p in charEvolveParticles)
            {
                p.Play(true);
            }

            FreeResources();
            SetCharacterId(_newId, _newIdDynamic);
            Initialize();
            InitCraftingWidget();
        }

        /// <summary>
        /// Rebuilds the menu to drop any half-applied state, then shows a popup. A non-empty key
        /// picks the titles "ME_ERRORCODE_&lt;key&gt;_TITLE" and "_MSG"; an empty key uses the
        /// generic texts.
        /// </summary>
        void ShowErrorPopup(string _key)
        {
            if (!string.IsNullOrEmpty(_key))
            {
                RestartMenu(currentIdStatic, currentIdDynamic);
                string title = LanguageWrapper.Get("ME_ERRORCODE_" + _key + "_TITLE", LanguageSheetType.MESSAGES);
                string description = LanguageWrapper.Get("ME_ERRORCODE_" + _key + "_MSG", LanguageSheetType.MESSAGES);
                MenuProvider.EnablePopup(title, description, null, this);
            }
            else
            {
                RestartMenu(currentIdStatic, currentIdDynamic);
                string title = LanguageWrapper.Get("ME_GENERIC_TITLE", LanguageSheetType.MESSAGES);
                string description = LanguageWrapper.Get("ME_GENERIC_MSG", LanguageSheetType.MESSAGES);
                MenuProvider.EnablePopup(title, description, null, this);
            }
        }

        /// <summary>
        /// Builds the crafting widget and starts the fragment animation once the menu is enabled.
        /// Both rely on models that Initialize loaded.
        /// </summary>
        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            InitCraftingWidget();
            EvolveAnimation();
        }

        /// <summary>
        /// Callback given to the crafting widget. It floats each message over the view in turn and
        /// then refreshes the stats, since item changes can alter them.
        /// </summary>
        void ItemModified(List<string> _messages)
        {
            foreach (var msg in _messages)
            {
                ShowMessageInView(msg);
            }
            DoStatsWidget();
        }

        private void InitCraftingWidget()
        {
            var playerModel = (RingsCharacterDynamicModel)(_gameDynamicModel.GetMainCharacter());

            // The crafting widget gets true only when the previous menu was the characters menu;
            // with no previous menu it gets false.
            bool isCraftingSlot = lastMenu != null ? lastMenu.uiElement.elementName == TYPE_MENU.CharactersMenuUI.ToString() : false;
            OneCharCraftingWidgetData data = new
            OneCharCraftingWidgetData(
            currentCharacterModel,
            currentStaticChar,
            playerModel,
            inventoryWarehouse,
            _gameStaticModel,
            _assetProvider,
            itemSystem,
            skillSystem,
            ItemModified,
            factory,
            ringsModel,
            isCraftingSlot,
            external);

            craftingWidget.Initialize(data);
        }
        private void DoCharTitleWidget()
        {
            CharTitleWidgetData data = CharTitleWidgetHelper.GetData(_assetProvider, currentStaticChar);
            charTitleWidget.Initialize(data);
        }

        /// <summary>
        /// Owned characters show their live stats; otherwise the static definition's stats are
        /// shown.
        /// </summary>
        private void DoStatsWidget()
        {
            if (currentCharacterModel != null)
            {
                AllStatsWidgetData data = AllStatsWidgetHelper.GetData(_assetProvider, currentCharacterModel);
                allStatsWidget.Initialize(data);
            }
            else
            {
                AllStatsWidgetData data = AllStatsWidgetHelper.GetData(_assetProvider, currentStaticChar);
                allStatsWidget.Initialize(data);
            }

        }

        private void DoPortraitWidget()
        {
            LightCharacterWidgetData data = CharacterWidgetHelper.GetData(_assetProvider, currentCharacterModel, currentStaticChar, OnCharacterPortraitClick);
            characterWidget.Initialize(data);
        }

        void OnCharacterPortraitClick(string _id)
        {
            Debug.LogError("NOT IMPLEMENTED");
        }

        RingsBattleCharacterView currentView = null;
        /// <summary>
        /// Loads the prefab named by the static model's view, places it under the placeholder
        /// chosen by class and id with a zeroed local pose, and makes it the touch-rotation target.
        /// FreeResources destroys it.
        /// </summary>
        private void CreateCharacterView()
        {
            var res = _assetProvider.ProvideResourceByName<RingsBattleCharacterView>(currentStaticChar.view);

            currentView = Instantiate(res);
            Transform parent = characterPlaceHolder.GetTransform(currentStaticChar.CLASS, currentStaticChar.id);
            currentView.transform.SetParent(parent, false);
            currentView.transform.localPosition = Vector3.zero;
            currentView.transform.localRotation = Quaternion.identity;

            rotateSystem.target = currentView.gameObject;
        }

        /// <summary>
        /// Each call restarts the float: the element goes back to its resting spot, any running
        /// tween is finished, and it bounces 100 units up over 0.75 s. It is hidden and reset 0.5 s
        /// after that.
        /// </summary>
        public void ShowMessageInView(string _message)
        {
            StopCoroutine("WaitAndUnload");

            temporaryLabel.text = _message;
            temporaryLabel.gameObject.SetActive(true);

            float time = 0.75f;
            Vector2 aux = temporaryInitPosition;

            temporaryUIElement.anchoredPosition = aux;
            temporaryUIElement.DOComplete();
            temporaryUIElement.DOAnchorPos(new Vector2(temporaryUIElement.anchoredPosition.x, (temporaryUIElement.anchoredPosition.y + 100.0f)), time).SetEase(Ease.OutBounce);

            StartCoroutine(WaitAndUnload(time + 0.5f, aux));
        }
        IEnumerator WaitAndUnload(float time, Vector2 anchoredPosition)
        {
            yield return new WaitForSeconds(time);
            var auxScale = temporaryUIElement.transform.localScale;
            temporaryUIElement.transform.localScale = Vector3.one;

            temporaryUIElement.anchoredPosition = temporaryInitPosition;
            temporaryLabel.gameObject.SetActive(false);
        }

        void FreeWidgets()
        {
            allStatsWidget.FreeResources();
            characterWidget.FreeResources();
            charTitleWidget.FreeResources();
            craftingWidget.FreeResources();
        }

        /// <summary>
        /// Undoes Initialize: it clears a pending fragment animation, frees the widgets, unparents
        /// and destroys the preview model, restores the main camera and forgets the chapter.
        /// </summary>
        override public void FreeResources()
        {
            base.FreeResources();

            animFragments = false;

            FreeWidgets();

            if (currentView != null)
            {
                // The model is detached and its transform reset before DestroyImmediate, so
                // nothing under the placeholder still points at it.
                currentView.transform.parent = null;
                currentView.transform.localScale = Vector3.one;
                currentView.transform.localRotation = Quaternion.Euler(Vector3.zero);
                DestroyImmediate(currentView.gameObject);
                currentView = null;
            }
            rotateSystem.target = null;
            directionalLight.SetActive(false);
            previewCamera.gameObject.SetActive(false);
            mainCamera.enabled = true;
            chapterId = string.Empty;

        }

        public void OnElementClicked()
        {
            AudioCollection._instance.Play("ui_click");
            ElementsPopup menu = MenuProvider.GetMenu<ElementsPopup>(TYPE_MENU.ElementsPopup);
            GoNextMenu(menu, false, true);
        }

        /// <summary>
        /// The role is the text between the first and second underscore of the icon's sprite name,
        /// e.g. "x_abc_y" gives "abc". A name with no underscore throws. The popup is opened before
        /// Setup is called.
        /// </summary>
        public void OnRolClicked()
        {
            AudioCollection._instance.Play("ui_click");

            string[] splittedSpriteName = iconRole.sprite.name.Split('_');
            string role = splittedSpriteName[1];
            RolesPopup menu = MenuProvider.GetMenu<RolesPopup>(TYPE_MENU.RolesPopup);
            GoNextMenu(menu, false, true);
            menu.Setup(role);
        }

        /// <summary>
        /// Same sprite-name parsing as OnRolClicked, taking the stat key from the clicked image.
        /// </summary>
        public void OnStatClicked(Image statImage)
        {
            AudioCollection._instance.Play("ui_click");
            string[] splittedSpriteName = statImage.sprite.name.Split('_');
            string container = splittedSpriteName[1];
            StatsPopup menu = MenuProvider.GetMenu<StatsPopup>(TYPE_MENU.StatsPopup);
            GoNextMenu(menu, false, true);
            menu.Setup(container);
        }

        /// <summary>
        /// Does nothing for unowned characters. The check is against rings_unlock_level minus one:
        /// with an unlock level of 5, level 3 is refused with a popup and level 4 opens the rings
        /// menu for this slot.
        /// </summary>
        public void OnRingSlotClicked(int slotNumber)
        {
            if (currentCharacterModel != null && currentCharacterModel.InventoriesIDs != null)
            {
                int unlockLevel = ((RingsConfigurationStaticModel)_gameStaticModel.GetConfiguration()).rings_unlock_level;
                if (_gameDynamicModel.GetMainCharacter().level < unlockLevel - 1)
                {
                    analyticsProvider.SendEvent(new DesignEvent("RINGS:TOUCHED:WITHOUT_LEVEL"));
                    AudioCollection._instance.Play("ui_error");
                    string title = LanguageWrapper.Get("ME_RINGS_LOCKED_TITLE", LanguageSheetType.MESSAGES);
                    string description = string.Format(LanguageWrapper.Get("ME_RINGS_LOCKED_DESCRIPTION", LanguageSheetType.MESSAGES), unlockLevel);
                    MenuProvider.EnablePopup(title, description);
                    return;
                }

                AudioCollection._instance.Play("ui_click");
                analyticsProvider.SendEvent(new DesignEvent("RINGS:TOUCHED:WITH_LEVEL"));
                RingsMenuUI menu = MenuProvider.GetMenu<RingsMenuUI>(TYPE_MENU.RingsMenuUI);
                menu.Setup(slotNumber, currentIdDynamic);
                GoNextMenu(menu, false, true);
            }
        }

        /// <summary>
        /// Uses the first of the character's inventories whose template is "EQUIPED_RINGS". The
        /// reset after each mismatch leaves the variable null when none matches, and then the three
        /// slots are hidden.
        /// </summary>
        private void SetRings()
        {
            zaltanix.corebase.Inventory ringsInventory = null;
            if (currentCharacterModel != null && currentCharacterModel.InventoriesIDs != null)
            {
                for (int i = 0; i < currentCharacterModel.InventoriesIDs.Length; ++i)
                {
                    ringsInventory = _inventoryWarehouse.Find(currentCharacterModel.InventoriesIDs[i]);
                    if (ringsInventory.TemplateId == "EQUIPED_RINGS")
                    {
                        break;
                    }
                    ringsInventory = null;
                }
            }

            List<ItemRing> equipedRings = new List<ItemRing>();
            if (ringsInventory != null)
            {
                // Exactly three slots are read, so compactRings needs at least three entries.
                // Empty slots still show their widget but add nothing to the bonus list.
                for (int i = 0; i < 3; ++i)
                {
                    compactRings[i].gameObject.SetActive(true);
                    ItemRing ring = (ItemRing)ringsInventory.GetItemBySlotPosition(i);
                    compactRings[i].SetRing(ring, _assetProvider);
                    if (ring != null)
                    {
                        equipedRings.Add(ring);
                    }
                }
            }
            else
            {
                for (int i = 0; i < 3; ++i)
                {
                    compactRings[i].gameObject.SetActive(false);
                }
            }


            // The bonus is computed even from an empty list. Either a null modifier or a missing
            // icon name shows the no-bonus text.
            StatModifier statMod = ringsModel.RingsItemBonusCalculator.CalculateBonus(equipedRings) as StatModifier;
            if (statMod != StatModifier.NullModifier)
            {
                string glifoSprite = ConfigResources.GetIconGlifo(statMod.type.ToString());
                if (!String.IsNullOrEmpty(glifoSprite))
                {
                    glifoIcon.gameObject.SetActive(true);
                    Sprite sprite = _assetProvider.ProvideResourceByName<Sprite>(glifoSprite);
                    glifoIcon.sprite = sprite;
                    glifoStatValue.text = LanguageWrapper.Get("BUFF_GLIFO_VALUE_" + statMod.type.ToString(), LanguageSheetType.BUFFS);
                }
                else
                {
                    glifoIcon.gameObject.SetActive(false);
                    glifoStatValue.text = LanguageWrapper.Get("BUFF_GLIFO_NO_BONUS", LanguageSheetType.BUFFS);
                }
            }
            else
            {
                glifoIcon.gameObject.SetActive(false);
                glifoStatValue.text = LanguageWrapper.Get("BUFF_GLIFO_NO_BONUS", LanguageSheetType.BUFFS);
            }
        }

        /// <summary>
        /// When opened from a chapter, the previous menu is cast to ChapterMenuUI and given the
        /// chapter again before going back. The cast throws if it is another menu.
        /// </summary>
        public override void GoBackMenu()
        {
            if (!string.IsNullOrEmpty(chapterId))
            {
                var menu = (ChapterMenuUI)lastMenu;
                menu.Setup(chapterId);
            }

            base.GoBackMenu();
        }

        /// <summary>
        /// Always records the previous menu. Ids are taken only from OneCharMenuData, so other data
        /// keeps the old ids.
        /// </summary>
        public override void SetData(BaseMenuData _data)
        {
            lastMenu = _data.menu;
            if (_data is OneCharMenuData)
            {
                SetCharacterId(((OneCharMenuData)_data).idStatic, ((OneCharMenuData)_data).idDynamic);
            }
        }

        /// <summary>
        /// Stores the current ids and previous menu so the menu can be restored through SetData;
        /// the external flag is not kept.
        /// </summary>
        public override BaseMenuData GetData()
        {
            return new OneCharMenuData
            {
                menu = lastMenu,
                idStatic = currentIdStatic,
                idDynamic = currentIdDynamic
            };
        }
    }

    /// <summary>
    /// Navigation data carrying a character's static and dynamic ids between menus.
    /// </summary>
    public class OneCharMenuData : BaseMenuData
    {
        public string idStatic;
        public string idDynamic;
    }
}
