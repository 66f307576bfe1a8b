/*
 * Drives the summon screen: it shows the player's gacha spins as rune widgets, lists the
 * characters a selected rune can give, and runs an invocation. DoUseRune checks that the rune is
 * affordable, starts the building's particles and a CallSpinLaunch. On success,
 * WaitingForParticles waits for OnParticlesReachInvokePoint and then spawns the prize, and
 * OnInvocationCallFinishParticles shows the result and opens the character menu. The shared flags
 * waitingForParticles and waitingForInvocation link these steps and block rune use, reward clicks
 * and going back while an invocation runs. Initialize fills the owned-character map and the
 * widgets.
 */
namespace Zaltanix.Rings.UI
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using zaltanix.corebase;
  using zaltanix.coreserver.calls;
  using zaltanix.coreserver.calls.gachas;
  using zaltanix.coreserver.gachas;
  using Zaltanix.Core.Analytics;
  using Zaltanix.Kongregate.Analytics.Collectors;
  using global::Assets.Zaltanix.Kongregate.Analytics.Collectors;
  using Zaltanix.Core.Game.AssetsProviders;
  using Zaltanix.Core.Game.Base.Model.Sales;
  using Zaltanix.Core.Game.Base.Warehouses;
  using Zaltanix.Messaging;
  using Zaltanix.Rings.Base;
  using Zaltanix.Rings.Calls.Arena;
  using Zaltanix.Rings.Camera;
  using Zaltanix.Rings.RingsCharacter;
  using Zaltanix.Rings.Sales;
  using Zaltanix.Rings.Utils;
  using TMPro;
  using UnityEngine;
  using UnityEngine.UI;
  using Zenject;
  public class SummonMenuUI : BaseMenuUI
  {
    [Inject] private RingsUserModel userModel;
    [Inject] private CallFactory _callFactory;
    [Inject] public IGameStaticModel _gameStaticModel { get; private set; }
    [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;
    [Inject] private IWarehouse<RingsCharacterModel> characterWarehouse;
    [Inject] public IAssetProvider _assetProvider { get; private set; }
    [Inject] private BuildingConstructorManager buildingConstructorManager;
    [Inject] private IMessageBus bus;
    [Inject] private NavActionsCollector navCollector;
    [Inject] private IWarehouse<ISale> _salesWarehouse;
    [Inject]
    public EconomyTransactionsCollector economyTransactionsCollector;
    [Inject]
    public KongregateRingsController kongregateController;
    [SerializeField] BuildingPortraitCamera cameraPortrait;
    [SerializeField] CharacterInfoWidget characterPrefab;
    [SerializeField] GameObject charactersContainer;
    [SerializeField] GameObject useRuneButton;
    [SerializeField] DoozyUI.UIElement bottomBar, leftBar, offer;
    /// <summary>
    /// Template id of the last invoked prize, set by WaitingForParticles and read when the
    /// invocation finishes to look up the character and open its menu.
    /// </summary>
    string invokedTemplateId = string.Empty;
    /// <summary>
    /// Cleared when a full character's result opens the character menu, so GoBackMenu keeps the
    /// portrait camera and spawned character; Initialize sets it back to true.
    /// </summary>
    bool allowHidePortraitCamera = true;
    /// <summary>
    /// Last clicked rune id; empty means none, which keeps the invoke button hidden. GoBackMenu
    /// clears it.
    /// </summary>
    string selectedRune = string.Empty;
    [SerializeField] List<CharacterInfoWidget> charactersWidgets = new List<CharacterInfoWidget>();

    public DragManager dragManager;

    public List<SummonWidget> summonWidgets;
    /// <summary>
    /// Maps a base template id, with any evolution suffix removed, to the id of the player's own
    /// copy.
    /// </summary>
    private Dictionary<string, string> charactersDynamicByTemplate = new Dictionary<string, string>();

    private GameObject invokedCharacter = null;

    /// <summary>
    /// True from the start of the particles until OnParticlesReachInvokePoint; WaitingForParticles
    /// spins on it before spawning the prize.
    /// </summary>
    bool waitingForParticles = false;
    /// <summary>
    /// True from DoUseRune until the particles finish or the call fails; while set, CanUseRune
    /// returns false, reward clicks are ignored and GoBackMenu does nothing.
    /// </summary>
    bool waitingForInvocation = false;
    /// <summary>
    /// Time.time when the last invocation finished, used by GoBackMenu's 0.4 s guard.
    /// </summary>
    float waitTimeSinceLastWaiting = 0;

    /// <summary>
    /// Set per prize in WaitingForParticles; a fragment prize shows a popup with the fragment count
    /// before the character menu.
    /// </summary>
    bool invokedCharacterIsFragment = false;
    int invokedCharacterFragmentValue = 0;

    public override void Initialize()
    {
      // Filled first so reward clicks find the player's owned characters.
      PopulateCharactersDictionary();

      bottomBarVisible = false;

      // selectedRune is non-empty here only if GoBackMenu has not cleared it since the last click;
      // replaying the click restores the bottom bar and the invoke button.
      if(string.IsNullOrEmpty(selectedRune))
      {
        DisableInvokeButton();
      }
      else
      {
        OnWidgetClick(selectedRune);
      }

      allowHidePortraitCamera = true;

      base.Initialize();

      Refresh();

      ShowInvocationParticles(true);
    }

    private void PopulateCharactersDictionary()
    {
      var dynamicManager = (RingsGameDynamicModel)_iGameDynamicModel;

      var charactersList = dynamicManager.GetSortedCharacters();
      charactersDynamicByTemplate = new Dictionary<string, string>();
      for(int i = 0; i < charactersList.Count; ++i)
      {
        var characterDynamic = charactersList[i];
        var templateId = characterDynamic.TemplateId;
        // It comes with evolution
        bool found = false;
        // Checks the suffixes _0 to _5 in order and strips the first one found, so "ORC_3" becomes
        // "ORC". Dictionary.Add throws ArgumentException if two owned characters reduce to the
        // same key.
        for(int j = 0; j < 6; ++j)
        {
          if(templateId.Contains("_" + j))
          {
            charactersDynamicByTemplate.Add(templateId.Replace("_" + j, string.Empty), characterDynamic.Id);
            found = true;
            break;
          }
        }
        // It's normal character
        if(!found)
        {
          charactersDynamicByTemplate.Add(templateId, characterDynamic.Id);
        }
      }
    }

    public void OnMenuOpened()
    {
      bus.Notify(default(InvokationEventMenuOpen));
    }

    private void Refresh()
    {
      leftBar.Show(false);

      // The last tick of today. OpenOffer stores this same value when sale popup B runs its
      // callback, so equality means the offer was handled today; the shortcut stays hidden until
      // the date changes.
      DateTime lastOfferMaxTime = System.DateTime.Today.AddDays(1).AddTicks(-1);

      var lastofferTime = UnityEngine.PlayerPrefs.GetString("lastOfferTime", "0");
      if(lastofferTime != "0")
      {
        long lastofferTimeLong = Convert.ToInt64(lastofferTime);
        System.DateTime offerShowed = System.DateTime.FromBinary(lastofferTimeLong);
        if(offerShowed == lastOfferMaxTime)
        {
          goToOffer.SetActive(false);
        }
        else
        {
          goToOffer.SetActive(true);
        }
      }
      else
      {
        goToOffer.SetActive(true);
      }

      offer.Show(false);

      DoSummonWidget();

      // Set when the menu is left for a character view; this shows the bottom bar again on the
      // next Refresh, once.
      if(forceShowDownBar)
      {
        forceShowDownBar = false;
        bottomBar.Show(false);
      }
    }

    /// <summary>
    /// Fills summon widgets in order with the spins that are not test spins and disables the rest.
    /// For example, spins A, TEST_B and C with three widgets fill widgets 0 and 1 and disable
    /// widget 2. Spins beyond the widget count get no widget.
    /// </summary>
    private void DoSummonWidget()
    {
      int index = 0;

      foreach(var key in _gameStaticModel.GachaSpins)
      {
        if(!key.StartsWith("TEST_")) //No mostramos mas TEST
        {
          GachaSpinStaticModel model = _gameStaticModel.GetGachaSpin(key);
          if(index < summonWidgets.Count)
          {
            Sprite icon = WidgetHelpers.GetCraftingIcon(model.resource, _assetProvider);
            Sprite icon2 = GetResourceIcon(model.resource);

            // Each widget gets the spin model, two icons, the player's current amount and
            // OnWidgetClick as its click handler.
            summonWidgets[index].Initialize(new SummonWidgetData(model, icon, icon2, GetAmount(model), OnWidgetClick));
            
            summonWidgets[index].Enable();

            index++;
          }
        }
      }

      for(int i = index; i < summonWidgets.Count; ++i)
      {
        summonWidgets[i].Disable();
      }
    }
    
    /// <summary>
    /// The first click shows the bottom bar. A different rune rebuilds the reward list and moves
    /// the selection particles to it. Every click checks again whether the rune is affordable,
    /// plays a sound and shows or hides the invoke button.
    /// </summary>
    private void OnWidgetClick(string _id)
    {
      if(!bottomBarVisible)
      {
        bottomBarVisible = true;
        bottomBar.Show(false);
      }

      if(selectedRune != _id)
      {
        RefreshRewardCharacters(_id);

        for(int i = 0; i < summonWidgets.Count; ++i)
        {
          if(summonWidgets[i].GetRuneId() == _id)
          {
            summonWidgets[i].EnableParticles();
          }
          else
          {
            summonWidgets[i].DisableParticles();
          }
        }
      }

      if(CanUseRune(_id))
      {
        AudioCollection._instance?.Play("ui_click");
        EnableInvokeButton(true);
      }
      else
      {
        AudioCollection._instance?.Play("ui_back");
        DisableInvokeButton();
      }

      selectedRune = _id;
    }

    /// <summary>
    /// Hides all reward widgets, then shows one per rewardable character. It reuses pooled widgets
    /// and instantiates more under charactersContainer when the pool runs short. The returned list
    /// is emptied from its front; a character with no static model is logged and its slot goes to
    /// the next one.
    /// </summary>
    private void RefreshRewardCharacters(string _id)
    {
      var gameStaticModel = (RingsGameStaticModel)_gameStaticModel;
      var charactersList = gameStaticModel.GetRunesCharactersRewards(_id);

      for(int i = 0; i < charactersWidgets.Count; ++i)
      {
        charactersWidgets[i].gameObject.SetActive(false);
      }

      int currentIndex = 0;
      while(charactersList.Count > 0)
      {
        if(currentIndex >= charactersWidgets.Count)
        {
          CharacterInfoWidget newCharacterWidget = Instantiate(characterPrefab, charactersContainer.transform);
          charactersWidgets.Add(newCharacterWidget);
        }

        int index = 0;
        var staticCharacter = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(charactersList[index]);
        if(staticCharacter != null)
        {
          // Builds a level 1 entry whose static and dynamic ids are both the static id, so the
          // widget can render the character.
          ArenaRivalCharacter rival = new ArenaRivalCharacter();
          rival.staticId = staticCharacter.id;
          rival.dynamicId = staticCharacter.id;
          rival.rarity = staticCharacter.rarity;
          rival.level = 1;

          charactersWidgets[currentIndex].gameObject.SetActive(true);
          charactersWidgets[currentIndex].Init(_assetProvider, gameStaticModel, rival, bus, dragManager, OnRewardCharacterclicked, true);
          currentIndex++;
        }
        else
        {
          Debug.LogError("No se ha podido encontrar el staticModel de " + charactersList[index]);
        }

        charactersList.RemoveAt(index);
      }
    }

    /// <summary>
    /// Owned characters open with their dynamic id and unowned ones with null; clicks are ignored
    /// during an invocation.
    /// </summary>
    private void OnRewardCharacterclicked(string templateId)
    {
      if(waitingForInvocation)
        return;

      OneCharMenuUI oneCharMenu = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);
      //We have the characters
      if(charactersDynamicByTemplate.ContainsKey(templateId))
      {
        oneCharMenu.SetCharacterId(templateId, charactersDynamicByTemplate[templateId]);
      }
      //We do not have the character
      else
      {
        oneCharMenu.SetCharacterId(templateId, null);
      }
      MenuProvider.GoNextMenu(oneCharMenu);

      forceShowDownBar = true;
    }

    /// <summary>
    /// The player's current count of the spin's resource, which CanUseRune compares to the spin's
    /// cost.
    /// </summary>
    private int GetAmount(GachaSpinStaticModel _model)
    {
      int amount = _userController.GetResourceAmount(_model.resource);
      return amount;
    }

    private Sprite GetResourceIcon(string _resourceID)
    {
      string icon_id = GetIconBackground(_resourceID);
      Sprite result = _assetProvider.ProvideResourceByName<Sprite>(icon_id, false);

      return result;
    }

    /// <summary>
    /// Example: "BASIC_RUNE" gives "BACKGROUND_BASIC_RUNE".
    /// </summary>
    private string GetIconBackground(string _resourceID)
    {
      string result = "BACKGROUND_" + _resourceID.ToUpper();
      return result;
    }

    protected override void BlockingMenu()
    {

    }

    protected override void UnBlockingMenu()
    {

    }

    /// <summary>
    /// Ignored while an invocation runs and for 0.4 s after it ends. If it finished at Time.time
    /// 10.0, a press at 10.3 is dropped and one at 10.4 goes through. The camera and spawned
    /// character stay when allowHidePortraitCamera is false.
    /// </summary>
    public override void GoBackMenu()
    {
      if(waitingForInvocation || Time.time < waitTimeSinceLastWaiting+0.4f)
        return;

      base.GoBackMenu();

      for(int i = 0; i < summonWidgets.Count; ++i)
      {
        summonWidgets[i].DisableParticles();
      }

      if(allowHidePortraitCamera)
      {
        cameraPortrait.HidePortraitCamera();
        if(invokedCharacter != null)
        {
          Destroy(invokedCharacter);
        }
      }

      bottomBar.Hide(false);

      bottomBarVisible = false;
      selectedRune = string.Empty;
    }

    /// <summary>
    /// With 2 runes held and a cost of 3 this returns false, and with openPopup the no-resources
    /// popup opens.
    /// </summary>
    private bool CanUseRune(string _id, bool openPopup = false)
    {
      if(waitingForInvocation)
        return false;

      GachaSpinStaticModel model = _gameStaticModel.GetGachaSpin(_id);
      if(model == null)
      {
        return false;
      }

      bool result = GetAmount(model) >= model.amount;

      if(!result && openPopup)
      {
        OpenNotRunesPopup();
      }

      return result;
    }
 
    private void OpenNotRunesPopup()
    {
      string title = string.Empty;
      string message = string.Empty;

      title = LanguageWrapper.Get("ME_ERRORCODE_CHARACTERNORESOURCES_TITLE", LanguageSheetType.MESSAGES);
      message = string.Format(LanguageWrapper.Get("ME_ERRORCODE_CHARACTERNORESOURCES_MSG", LanguageSheetType.MESSAGES));

      MenuProvider.EnablePopup(title, message);
    }

    /// <summary>
    /// Polls every 0.15 s until Summon_Build exists, then runs DoUseRune again with selectedRune
    /// set to BASIC_RUNE.
    /// </summary>
    private IEnumerator WaitForInvocationBuilding(string _id)
    {
      while(GameObject.Find("Summon_Build") == null)
      {
        yield return new WaitForSeconds(0.15f);
      }

      selectedRune = "BASIC_RUNE";
      DoUseRune();
    }

    public void DoUseRune()
    {
      //Por si invocan y al segundo el timer baja y sale que no tienes
      var _id = selectedRune;

      // Hidden first so the button can't be tapped again mid-invocation; a full character result
      // shows it again if the rune is still affordable.
      DisableInvokeButton();
      if(!CanUseRune(_id, true))
      {
        AudioCollection._instance?.Play("ui_back");
        return;
      }

      AudioCollection._instance?.Play("ui_click");

      if(GameObject.Find("Summon_Build") == null)
      {
        StartCoroutine("WaitForInvocationBuilding", _id);
        return;
      }

      // Falls back to this menu's object when no placeholder has the INVOCATION template; the
      // prize is parented here.
      var invocationPosition = gameObject;

      for(int i = 0; i < buildingConstructorManager.placeholders.Count; ++i)
      {
        if(buildingConstructorManager.placeholders[i].GetBuildingTemplateId() == "INVOCATION")
        {
          invocationPosition = buildingConstructorManager.placeholders[i].gameObject;
          break;
        }
      }

      GachaSpinStaticModel model = _gameStaticModel.GetGachaSpin(_id);
      if(model == null)
      {
        return;
      }
      string idSpin = model.id.ToUpper();

      var spin = _callFactory.Create<CallSpinLaunch>();
      spin.spin = idSpin;

      bottomBar.Hide(false);
      leftBar.Hide(false);
      offer.Hide(false);

      var invocationParticles = GameObject.Find("Summon_Build").GetComponent<ParticlesEvents>();
      // Set before the particles start; OnParticlesReachInvokePoint clears it, and the second
      // callback ends the invocation.
      waitingForParticles = true;
      invocationParticles.StartParticles(OnParticlesReachInvokePoint, OnInvocationCallFinishParticles);
      waitingForInvocation = true;
      invokedTemplateId = string.Empty;

      ShowInvocationParticles(false);

      if(invokedCharacter != null)
        Destroy(invokedCharacter);

      // The id must contain "_RUNE", or IndexOf returns -1 and Substring throws; "BASIC_RUNE"
      // gives "INVOKE:BASIC".
      var runeCharacter = _id.Substring(0, _id.IndexOf("_RUNE"));

      this.analyticsProvider.SendEvent(new DesignEvent("INVOKE:" + runeCharacter));

      // On failure the particles are forced to finish and both flags are cleared so the menu can
      // be used again.
      spin.Call(delegate(CallBase call)
      {
        //ANIM FINISHED
        invocationParticles.StopLoopParticles();

        StartCoroutine(WaitingForParticles(spin.prizes, invocationPosition.transform, _id));
      }, delegate(CallBase call)
      {
        invocationParticles.ForceFinish();

        waitingForParticles = false;
        waitingForInvocation = false;
      });
    }

    private void OnParticlesReachInvokePoint()
    {
      waitingForParticles = false;
    }

    /// <summary>
    /// Spawns each character or fragment prize at 1.75 times its scale and 0.15 above the
    /// invocation point. A fragment id such as "fragment_ORC" loads "ORC". invokedTemplateId and
    /// invokedCharacter keep the last such prize, and only full characters raise OnInvocationEvent.
    /// The last step refreshes the widget amounts.
    /// </summary>
    private IEnumerator WaitingForParticles(GachaPrizesModel[] prizes, Transform invocationPosition, string idRune)
    {
      while(waitingForParticles)
      {
        yield return new WaitForEndOfFrame();
      }

      for(int i = 0; i < prizes.Length; ++i)
      {
        var prize = prizes[i];
        if(prize.Type == GachaType.CHARACTER || prize.Type == GachaType.CHARACTER_FRAGMENT)
        {
          var characterIdFrag = prize.json;

          if(prize.Type == GachaType.CHARACTER_FRAGMENT)
          {
            characterIdFrag = characterIdFrag.Replace("fragment_", string.Empty);
            this.invokedCharacterFragmentValue = prize.value;
            this.invokedCharacterIsFragment = true;
            SendKongregateAnalytics(idRune, prize.json, prize.value);
          }
          else
          {
            this.invokedCharacterIsFragment = false;
            SendKongregateAnalytics(idRune, prize.json);
          }

          this.invokedTemplateId = characterIdFrag;

          var character = _assetProvider.ProvideResourceByName<RingsBattleCharacterView>(characterIdFrag, false);

          character = Instantiate(character);
          character.transform.SetParent(invocationPosition.transform, false);
          character.transform.localScale *= 1.75f;
          character.transform.localPosition = new Vector3(0, 0.15f, 0);
          character.transform.localRotation = Quaternion.identity;

          this.invokedCharacter = character.gameObject;

          if(!this.invokedCharacterIsFragment)
          {
            bus.Notify(new OnInvocationEvent(characterIdFrag));
          }
        }
      }

      DoSummonWidget();
    }

    /// <summary>
    /// With "BASIC_RUNE" and 5 of "fragment_ORC" the text is "-1 BASIC_RUNE, 5 fragment_ORC"; with
    /// fragmentsValue 0 it is "-1 BASIC_RUNE". The event is added only when CollectEconomy returns
    /// an object.
    /// </summary>
    private void SendKongregateAnalytics(string idRune, string characterIdFrag, int fragmentsValue = 0)
    {
      var resourceDigestList = new List<EconomyTransactionsCollector.resourceDigest>();
      var resourceDigest = economyTransactionsCollector.GetResourceDigest("runes", idRune, -1);
      resourceDigestList.Add(resourceDigest);
      if(fragmentsValue > 0)
      {
        resourceDigest = economyTransactionsCollector.GetResourceDigest("fragment", characterIdFrag, fragmentsValue);
        resourceDigestList.Add(resourceDigest);
      }

      string transaction = "-1 " + idRune;
      if(fragmentsValue > 0)
      {
        transaction += ", " + fragmentsValue + " " + characterIdFrag;
      }

      var mystery_box_transaction = economyTransactionsCollector.CollectEconomy("Use Rune", transaction, 0, 0, economyTransactionsCollector.GetDigestList(resourceDigestList), "Use Rune");
      if(mystery_box_transaction != null)
        this.kongregateController.API.Analytics.AddEvent("economy_transactions", mystery_box_transaction);
    }

    /// <summary>
    /// Does nothing if the character menu is already open.
    /// </summary>
    private void OpenHaveChar()
    {
      OneCharMenuUI oneCharMenu = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);

      if(!oneCharMenu.gameObject.activeSelf)
      {
        oneCharMenu.animFragments = true;
        oneCharMenu.numberOfFragmentsGiven = invokedCharacterFragmentValue;
        oneCharMenu.SetCharacterId(invokedTemplateId, invokedTemplateId, false);
        GoNextMenu(oneCharMenu, false, false);
      }
    }

    /// <summary>
    /// Second particle callback: it ends the invocation and stamps the time for GoBackMenu. For a
    /// fragment, closing the popup opens the character menu. A full character opens its menu
    /// directly and keeps the portrait camera. The base particles are restored in every case.
    /// </summary>
    public void OnInvocationCallFinishParticles()
    {
      this.waitingForInvocation = false;
      waitTimeSinceLastWaiting = Time.time;

      var dynamicCharacterModel = (RingsCharacterStaticModel)_gameStaticModel.GetCharacter(this.invokedTemplateId);
      if(dynamicCharacterModel != null)
      {
        if(this.invokedCharacterIsFragment)
        {
          MenuProvider.EnablePopup(dynamicCharacterModel.LocalizedName, string.Format(LanguageWrapper.Get("NOT_HERO_ALREADY_INVOKED_MSG_FRAGMENTS", LanguageSheetType.NOTIFICATIONS), invokedCharacterFragmentValue), () =>
          {
            offer.Show(false);
            OpenHaveChar();
          });
        }
        else
        {
          EnableInvokeButton();
          OneCharMenuUI oneCharMenu = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);

          if(!oneCharMenu.gameObject.activeSelf)
          {
            allowHidePortraitCamera = false;
            oneCharMenu.SetCharacterId(invokedTemplateId, invokedTemplateId, false);
            GoNextMenu(oneCharMenu, false, false);
            forceShowDownBar = true;
          }
        }

        bus.Notify(default(InvokationEvent));

        if(dynamicCharacterModel.rarity >= 3 && dynamicCharacterModel.id.ToUpper() != "VALKYRIA_N")
        {
          if(UnityEngine.PlayerPrefs.GetInt("ALLOW_SHOW_RATE_MENU", 0) == 0)
          {
            UnityEngine.PlayerPrefs.SetInt("ALLOW_SHOW_RATE_MENU", 1);
            UnityEngine.PlayerPrefs.Save();
          }
        }
      }
      ShowInvocationParticles();
    }

    /// <summary>
    /// forceShowDownBar is set when a character menu opens and read by Refresh; bottomBarVisible is
    /// set by the first rune click and cleared by GoBackMenu.
    /// </summary>
    private bool forceShowDownBar = false;
    private bool bottomBarVisible = false;

    private void EnableInvokeButton(bool force = false)
    {
      if(force || CanUseRune(selectedRune))
      {
        useRuneButton.SetActive(true);
      }
    }

    private void DisableInvokeButton()
    {
      useRuneButton.SetActive(false);
    }

    private void ShowInvocationParticles(bool show = true)
    {
      if(buildingConstructorManager.InvocationParticles != null)
      {
        buildingConstructorManager.InvocationParticles.ShowInvocationParticles(show);
      }
    }

    public override void FreeResources()
    {
      base.FreeResources();
    }

    public void DestroyInvokedCharacter()
    {
      if(invokedCharacter != null)
      {
        Destroy(invokedCharacter);
      }

      invokedCharacter = null;
    }

    #region Offer and shortcuts

    [SerializeField] GameObject goToOffer;

    /// <summary>
    /// Opens popup A or B according to the sale's popup_type. Only B's callback stores the end of
    /// today in lastOfferTime, which Refresh reads.
    /// </summary>
    public void OpenOffer()
    {
      KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect("Offer Popup", "Summon Menu", "Shows offer"));

      AudioCollection._instance?.Play("ui_click");

      var _iGameDynamicModel = (RingsGameDynamicModel)this._iGameDynamicModel;
      IRingsSale resourceSale = (IRingsSale)_salesWarehouse.Find("RINGS_INVOCATION_SALE");

      if(resourceSale.Description.popup_type == "SALE_A")
      {
        SalesPopupA menu = MenuProvider.GetMenu<SalesPopupA>(TYPE_MENU.SalePopupA);
        menu.Setup(resourceSale);
        MenuProvider.GoNextMenu(menu);
      }
      else
      {
        SalesPopupB menu = MenuProvider.GetMenu<SalesPopupB>(TYPE_MENU.SalePopupB);
        menu.Setup(resourceSale, () =>
        {
          DateTime lastOfferMaxTime = System.DateTime.Today.AddDays(1).AddTicks(-1);
          UnityEngine.PlayerPrefs.SetString("lastOfferTime", lastOfferMaxTime.ToBinary().ToString());
        });
        MenuProvider.GoNextMenu(menu);
      }
    }

    /// <summary>
    /// TabBar.OpenTab initializes the bar if needed; an index past the tab count is logged rather
    /// than opened.
    /// </summary>
    public void OpenShop(int tab = 4)
    {
      ShopMenuUI shopMenu = MenuProvider.GetMenu<ShopMenuUI>(TYPE_MENU.ShopMenuUI);

      AudioCollection._instance?.Play("ui_click");

      GoNextMenu(shopMenu, false, true);
      shopMenu.GetTabBar().OpenTab(tab);
    }
    #endregion
  }
}
