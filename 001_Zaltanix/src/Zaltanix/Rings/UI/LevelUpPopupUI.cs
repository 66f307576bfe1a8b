/*
 * Shows the level-up reward popup. It fills labels and reward widgets from a LevelUpPopupUIData,
 * reveals the popup's parts one after another on a timed coroutine, and closes through the
 * continue button. Initialize runs its setup in a fixed order: it wires the button, fills labels
 * and reward widgets (which also reports the rewards as an economy analytics event), hides the
 * elements that animate in, and posts a Badges.LevelUp message. The reveal coroutine starts only
 * in InitializeAfterEnable, once the object is active. LevelUpPopupUIData builds the reward maps
 * for the current and next level from the static leveling model and decides whether the popup may
 * open.
 */
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using DoozyUI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class LevelUpPopupUI : BasePopupUI
    {
        #region Attributes

        [Inject]
        public Core.Game.AssetsProviders.IAssetProvider _assetProvider { get; private set; }
        
        [Inject] private IMessageBus messageBus;

        [Inject] public EconomyTransactionsCollector economyTransactionsCollector;
        [Inject] public KongregateRingsController kongregateController;
		
		/// <summary>
		/// The ringsStaticModel property below casts this to RingsGameStaticModel, and the cast
		/// throws if another model type is bound.
		/// </summary>
		[Inject] public zaltanix.corebase.IGameStaticModel _gameStaticModel { get; private set; }
        
        private RingsGameStaticModel ringsStaticModel
        {
            get
            {
                return (RingsGameStaticModel)_gameStaticModel;
            }
        }
        
        /// <summary>
        /// One step of the reveal sequence: the object to activate, an optional particle and
        /// UIElement, a sound name, and the seconds to wait before the next step.
        /// </summary>
        [Serializable]
        public class GOWithParticle
        {
            public GameObject go;
            public ParticleSystem particle;
            public float waitTime;
            public string sound;
            public UIElement uiElement;
        }
        /// <summary>
        /// These particles are hidden in PrepareForAnimation, turned on as the first reveal step
        /// and hidden again on accept.
        /// </summary>
        public List<ParticleSystem> particlesInit; 
        public ParticleSystem loopParticle;
        public Button continueButton;
        /// <summary>
        /// Delays in seconds between reveal steps in DoAnimations: initTime after the opening
        /// particles, afterTitleTime after the title, afterMessageTime after the key level message,
        /// and continueTime before the continue button.
        /// </summary>
        public float initTime;
        public float afterTitleTime;
        public float afterMessageTime;
        public ParticleSystem titleParticle;
        public TMP_Text titleLabel;
        public string titleSound;
        public TMP_Text levelLabel;
        public TMP_Text nextLevelLabel;
        public TMP_Text keyLevelLabel;
        public string keyLevelSound;
        public TMP_Text keyNextLevelLabel;
        public AllResourcesWidget allResources;
        /// <summary>
        /// Slots are matched by position to the shown reward entries, so the n-th shown entry of
        /// data.resources uses allResourcesGO[n].
        /// </summary>
        public List<GOWithParticle> allResourcesGO;
        public List<GOWithParticle> otherGO;
        public AllResourcesWidget allResourcesNextLevel;
        public string continueSound;
        public float continueTime;
        
        LevelUpPopupUIData data
        {
            get
            {
                // Casts the base popup data, so the data must be a LevelUpPopupUIData or this
                // throws.
                return (LevelUpPopupUIData)baseData;
            }
            set
            {
                baseData = value;
            }
        }
        
        /// <summary>
        /// Each access calls GetComponent, which yields null when the object has no UIButton;
        /// DoAnimations checks for null before animating.
        /// </summary>
        public UIButton continueUIButton { get { return continueButton.GetComponent<UIButton>(); } }
        public UIButton titleUIButton { get { return titleLabel.GetComponent<UIButton>(); } }
        public UIButton keyLevelUIButton { get { return keyLevelLabel.GetComponent<UIButton>(); } }

        #endregion
        
        #region Initialization

        public override void Initialize()
        {
            // PrepareForAnimation runs after Refresh, so the labels it has just filled stay hidden
            // until the coroutine shows them.
            base.Initialize();
            DoButtons();
            Refresh();
            PrepareForAnimation();

            messageBus.Notify(new Badges.LevelUp(data.level));
        }

        protected override void InitializeAfterEnable()
        {
            // The coroutine starts here rather than in Initialize because Unity runs coroutines
            // only on an active object.
            StartAnimations();
        }
        
        private void PrepareForAnimation()
        {
            // The loop particle plays from setup onward and is stopped only in FreeButtons.
            if (loopParticle != null)
            {
                loopParticle.Play();
            }

            foreach (var item in particlesInit)
            {
                item.gameObject.SetActive(false);
            }

            titleLabel.gameObject.SetActive(false);
            keyLevelLabel.gameObject.SetActive(false);
            foreach (var item in allResourcesGO)
            {
                item.go.SetActive(false);
            }
            
            continueButton.gameObject.SetActive(false);
        }

        private void StartAnimations()
        {
            this.StartCoroutine(this.DoAnimations());
        }

        /// <summary>
        /// Reveals the popup in stages, each followed by its own wait: opening particles, title,
        /// key level message, one slot per reward, each otherGO entry, then the continue button.
        /// Each stage plays its sound only when AudioCollection._instance exists.
        /// </summary>
        private IEnumerator DoAnimations()
        {
            //Particles init
            foreach (var item in particlesInit)
            {
                item.gameObject.SetActive(true);
                item.Play();
            }

            yield return new WaitForSeconds(this.initTime);

            //Title
            this.titleLabel.gameObject.SetActive(true);
            if (titleUIButton != null)
            {
                this.titleUIButton.StartOnClickAnimations();
            }
            if(titleParticle != null)
            {
                this.titleParticle.Play();
            }
            
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play(this.titleSound);
            }

            yield return new WaitForSeconds(this.afterTitleTime);
        
            //levelUp
            this.keyLevelLabel.gameObject.SetActive(true);
            if (keyLevelUIButton != null)
            {
                this.keyLevelUIButton.StartOnClickAnimations();
            }
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play(this.keyLevelSound);
            }

            yield return new WaitForSeconds(this.afterMessageTime);
            
            //Resources
            int index = 0;
            // index advances only for entries that are not "none", so skipped keys use no slot;
            // with rewards gold and gems, slots 0 and 1 are shown in the dictionary's enumeration
            // order.
            foreach (KeyValuePair<string, int> entry in data.resources)
            {
                if (!entry.Key.Equals("none"))
                {
                    allResourcesGO[index].go.SetActive(true);
                    if (allResourcesGO[index].particle != null)
                    {
                        allResourcesGO[index].particle.Play();
                    }
                    if (AudioCollection._instance != null)
                    {
                        AudioCollection._instance.Play(allResourcesGO[index].sound);
                    }

                    yield return
                        new WaitForSeconds(allResourcesGO[index].waitTime);
                    index++;
                }
            }

            //Other new GO
            foreach (var item in otherGO)
            {
                // Each otherGO entry appears through its UIElement rather than by activating go,
                // and an entry without one only plays its particle and sound.
                if (item.uiElement != null)
                {
                    item.uiElement.Show(false);
                }
                if (item.particle != null)
                {
                    item.particle.Play();
                }
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play(item.sound);
                }

                yield return new WaitForSeconds(item.waitTime);
            }

            //Continue
            yield return new WaitForSeconds(this.continueTime);
            // The button stays hidden until the whole sequence has finished, so the popup cannot
            // be closed mid-animation.
            this.continueButton.gameObject.SetActive(true);
            if (this.continueUIButton != null)
            {
                this.continueUIButton.StartOnClickAnimations();
            }

            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play(this.continueSound);
            }
        }

        //Button handler
        private void DoButtons()
        {
            if (continueButton != null)
            {
                continueButton.onClick.RemoveAllListeners();
                continueButton.onClick.AddListener(OnAccept);
            }
        }

        /// <summary>
        /// Runs the caller's callback before GoBackMenu, so the callback runs while this popup is
        /// still the current menu.
        /// </summary>
        private void OnAccept()
        {
			if (AudioCollection._instance != null)
			{
				AudioCollection._instance.Play("ui_confirm");
			}
            foreach (var item in particlesInit)
            {
                item.gameObject.SetActive(false);
            }
            if (data.acceptCallback != null)
            {
                data.acceptCallback();
            }
            GoBackMenu();
        }
        
        /// <summary>
        /// Never opens while the init tutorial runs. Otherwise it follows data.canOpen, and missing
        /// data blocks opening.
        /// </summary>
        public override bool CanOpen()
        {
            if (Tasks.TaskInitTutorial.TutorialRunnig)
            {
                return false;
            }

            if (data != null)
            {
                return data.canOpen;
            }

            return false;
        }
        

        //Free
        private void FreeButtons()
        {
            // Undoes DoButtons and the reveal: drops the click listener, hides every otherGO
            // UIElement and stops the loop particle.
            if (continueButton != null)
            {
                continueButton.onClick.RemoveAllListeners();
            }

            foreach (var item in otherGO)
            {
                if (item.uiElement != null)
                {
                    item.uiElement.Hide(false);
                }
            }
            if (loopParticle != null)
            {
                loopParticle.Stop();
            }
        }

        public override void FreeResources()
        {
            base.FreeResources();
            FreeButtons();
        }
        #endregion

        #region Refresh

        private void Refresh()
        {
            // Without data, this logs an error and leaves labels and widgets untouched.
            if (data == null)
            {
                Debug.LogError("DATA NULL");
                return;
            }
            
            RefreshResourceWidgets();
            levelLabel.text = data.level.ToString();
            nextLevelLabel.text  = data.nextLevelString;
            keyLevelLabel.text = data.keyLevel;
            keyNextLevelLabel.text = data.keyNextLevel;
        }

        /// <summary>
        /// The current-level widget is always filled. The next-level widget is filled only when the
        /// next level has at least one reward; otherwise it is disabled.
        /// </summary>
        private void RefreshResourceWidgets()
        {
            SendKongregateAnalytics(data.resources);
            AllResourcesWidgetData awd = new AllResourcesWidgetData(data.resources, _userController, _assetProvider);
            allResources.Initialize(awd);
            allResources.Enable();
            if (data.nextResources != null && data.nextResources.Count > 0)
            {
                awd = new AllResourcesWidgetData(data.nextResources, _userController, _assetProvider);
                allResourcesNextLevel.Initialize(awd);
                allResourcesNextLevel.Enable();
            }
            else
            {
                allResourcesNextLevel.Disable();
            }
        }

        /// <summary>
        /// Reports the level-up rewards as one "economy_transactions" event. Each key gets a digest
        /// type by case-insensitive substring, checked in the order fragment, essence, memories,
        /// runes, and otherwise "resources". Keys equal to gold or gems in any case also add to the
        /// gold and gem totals. For {"gold":100,"Runes_Fire":3}, the summary string reads "100 gold
        /// ,3 Runes_Fire ,", gold is 100 and gems is 0.
        /// </summary>
        private void SendKongregateAnalytics(Dictionary<string, int> resources)
        {
            List<EconomyTransactionsCollector.resourceDigest> goodsDigestList = new List<EconomyTransactionsCollector.resourceDigest>();
            EconomyTransactionsCollector.resourceDigest goodsDigest;
            int goldReceived = 0;
            int gemsReceived = 0;
            string resourcesReceived = string.Empty;
            foreach (string key in resources.Keys)
            {
                //type assigned by evaluation
                string type = "resources";
                if (key.ToLower().Contains("fragment"))
                {
                    type = "fragments";
                }else if (key.ToLower().Contains("essence"))
                {
                    type = "essence";
                }else if (key.ToLower().Contains("memories"))
                {
                    type = "memory";
                }
                else if (key.ToLower().Contains("runes"))
                {
                    type = "runes";
                }

                goodsDigest = economyTransactionsCollector.GetResourceDigest(type, key, resources[key]);
                goodsDigestList.Add(goodsDigest);
                
                if (key.ToLower() == "gold")
                {
                    goldReceived += resources[key];
                }
                else if (key.ToLower() == "gems")
                {
                    gemsReceived += resources[key];
                }
                resourcesReceived += resources[key] + " " + key + " ,"; 
            }
            
            Dictionary<string, object> data = economyTransactionsCollector.CollectEconomy(
                "Level Up", resourcesReceived, gemsReceived, goldReceived, economyTransactionsCollector.GetDigestList(goodsDigestList), "Level Up Rewards");
		
            // The event is sent only when the collector returns data.
            if (data != null) kongregateController.API.Analytics.AddEvent("economy_transactions", data);
        }
        

        #endregion
    }

    /// <summary>
    /// The constructor builds the popup's content for a given player level from the static leveling
    /// model: rewards, unlock texts and the next level.
    /// </summary>
    public class LevelUpPopupUIData : BasePopupData
    {
        public int level;
        public int nextLevel;
        public string keyLevel;
        public string keyNextLevel;
        public Dictionary<string, int> resources;
        public Dictionary<string, int> nextResources;
        public Action acceptCallback;
        
        /// <summary>
        /// Set only once a next level exists; nextResources and keyNextLevel stay unset otherwise.
        /// </summary>
        public bool haveNextLevel;

        /// <summary>
        /// False when the static model has no leveling entry for level, and CanOpen then refuses to
        /// show the popup.
        /// </summary>
        public bool canOpen;

        public LevelUpPopupUIData(int _level, RingsGameStaticModel _ringsStaticModel, Action _acceptCallback = null)
        {
            this.level = _level;
            this.acceptCallback = _acceptCallback;
            this.ConfigureData(_ringsStaticModel);
        }

        /// <summary>
        /// Empty when there is no next level (nextLevel below zero); otherwise the localized
        /// next-level text formatted with the level number.
        /// </summary>
        public string nextLevelString
        {
            get
            {
                if (this.nextLevel < 0)
                {
                    return string.Empty;
                }
                return string.Format(LanguageWrapper.Get("BU_LEVEL_UP_NEXT_LVL", LanguageSheetType.BUILDER), this.nextLevel);
            }
        }
        
        /// <summary>
        /// Fills the fields in stages and can return early twice. With no leveling entry for level,
        /// only canOpen=false is set. With a negative next level, the next-level fields are left
        /// unset.
        /// </summary>
        public void ConfigureData(RingsGameStaticModel _ringsStaticModel)
        {
            canOpen = true;
            
            haveNextLevel = false;
            Player.PlayerLevelingStaticModel currentStaticModel = _ringsStaticModel.GetPlayerLeveling(this.level);

            if (currentStaticModel == null)
            {
                canOpen = false;
                return;
            }

            this.resources = this.ConfigureResources(currentStaticModel.resources, currentStaticModel.amounts, currentStaticModel.items, currentStaticModel.item_amounts);
            
            this.nextLevel = _ringsStaticModel.GetPlayerLevelingNextLevel((int) this.level);

            // An empty unlock_key gives an empty text instead of a lookup.
            this.keyLevel = string.IsNullOrEmpty(currentStaticModel.unlock_key) ? string.Empty : LanguageWrapper.Get(currentStaticModel.unlock_key, LanguageSheetType.BUILDER);

            if (this.nextLevel < 0)
            {
                return;
            }

            haveNextLevel = true;
            Player.PlayerLevelingStaticModel nextStaticModel = _ringsStaticModel.GetPlayerLeveling(this.nextLevel);
            this.nextResources = this.ConfigureResources(nextStaticModel.resources, nextStaticModel.amounts, nextStaticModel.items, nextStaticModel.item_amounts);
            // The next level's unlock text uses its unlock_key with "_NEXT" appended as the
            // localization key.
            this.keyNextLevel = string.IsNullOrEmpty(nextStaticModel.unlock_key) ? string.Empty : LanguageWrapper.Get(nextStaticModel.unlock_key + "_NEXT", LanguageSheetType.BUILDER);
        }

        /// <summary>
        /// Merges two pairs of parallel arrays, resources then items, into one name-to-amount map.
        /// A name without a matching amount gets 0, and "none" entries are skipped: resources
        /// ["gold","none","gems"] with amounts [100,0] give {gold:100, gems:0}. Dictionary.Add
        /// throws if a name repeats across both arrays.
        /// </summary>
        private Dictionary<string, int> ConfigureResources(string[] resources, int[] amounts, string[] items, int[] itemAmounts)
        {
            Dictionary<string, int> itemsDictionary = new Dictionary<string, int>();
            for (int i = 0; i < resources.Length; i++)
            {
                string item = resources[i];
                int amount = i < amounts.Length ? amounts[i] : 0;
                if (!item.Equals("none"))
                {
                    itemsDictionary.Add(item, amount);
                }
            }
            
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];
                int amount = i < itemAmounts.Length ? itemAmounts[i] : 0;
                if (!item.Equals("none"))
                {
                    itemsDictionary.Add(item, amount);
                }
            }

            return itemsDictionary;
        }
    }
}
