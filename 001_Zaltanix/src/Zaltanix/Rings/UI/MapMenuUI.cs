/*
 * Builds the world map menu. Initialize sorts zone keys into chapter, temple and boss lists by
 * substring and configures one card per key by position; spare cards only show their number or,
 * for temples, are hidden. A chapter named through SetMapToUnlock is queued instead of configured,
 * and InitializeAfterEnable plays its unlock sequence on a coroutine. FreeResources empties the
 * key lists so the next Initialize starts fresh.
 */
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Camera;
using zaltanix;
using zaltanix.corebase;
using DoozyUI;
using System.Collections.Generic;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Model.Progress;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class MapMenuUI : BaseMenuUI
	{
        #region Attributes
        
        [SerializeField] private List<CampaingCardWidget> campaingCards = new List<CampaingCardWidget>();
	    [SerializeField] private List<TempleCardWidget> templesCards = new List<TempleCardWidget>();
	    [SerializeField] private List<CampaingCardWidget> bossesCards = new List<CampaingCardWidget>();
	    [Inject] BuildingConstructorManager buildingConstructionManager;
	    private CameraPathController cameraController;
	    private RingsGameStaticModel ringsModel;
	    [Inject] private IGameStaticModel gameModel;
	    [Inject(Id = "localplayer")] public IGameDynamicModel dynamicModel;

		/// <summary>
		/// Filled in Initialize and reset in FreeResources; without the reset, a second Initialize
		/// would append every key again.
		/// </summary>
		private List<string> chapterskeys = new List<string>();
	    private List<string> templesKeys = new List<string>();
	    private List<string> bossesKeys = new List<string>();

	    public ScrollRect mainScroll;
	    public RectTransform scrollTransform;
	    
	    [Inject] private ServerTimeController serverTimeController;
	    [SerializeField] private BattleEditorMenu battleEditorMenu;
	    /// <summary>
	    /// Zone key of a chapter whose unlock sequence should play; ConfigureCampaingLevels
	    /// consumes and clears it.
	    /// </summary>
	    private string mapToUnlock = string.Empty;
	    private List<ChapterToUnlock> chaptersToUnlock = new List<ChapterToUnlock>();

        #endregion        

        #region methods

        /// <summary>
        /// Takes effect only if called before Initialize, since ConfigureCampaingLevels reads it
        /// there.
        /// </summary>
        public void SetMapToUnlock(string _mapToUnlock)
	    {
		    mapToUnlock = _mapToUnlock;
	    }
	    
        /// <summary>
        /// Coroutines need an active object, so the queued unlocks start here. The queue is then
        /// replaced so each unlock plays once.
        /// </summary>
        protected override void InitializeAfterEnable()
	    {
		    if (chaptersToUnlock.Count > 0)
		    {
			    for (int i = 0; i < chaptersToUnlock.Count; ++i)
			    {
			    	this.StartCoroutine(WaitAndUnlock(chaptersToUnlock[i].card, chaptersToUnlock[i].zoneKey, chaptersToUnlock[i].index, chaptersToUnlock[i].callback));
			    }
		    }
		    chaptersToUnlock = new List<ChapterToUnlock>();
	    }

	    public override void Initialize()
        {			 
            base.Initialize();
            this.ringsModel = (RingsGameStaticModel)gameModel;
            List<string> chapterKeyModel = ringsModel.GetZoneModelKeys();

            for (int i = 0; i < chapterKeyModel.Count; i += 1)
			{
				// Checked in order, so a key containing both CHAPTER and TEMPLE counts as a
				// chapter; keys matching none of the three are ignored.
				if (chapterKeyModel[i].Contains("CHAPTER"))
				{
					this.chapterskeys.Add(chapterKeyModel[i]);
				}
				else if (chapterKeyModel[i].Contains("TEMPLE"))
				{
					this.templesKeys.Add(chapterKeyModel[i]);
				}
				else if (chapterKeyModel[i].Contains("BOSS"))
				{
					this.bossesKeys.Add(chapterKeyModel[i]);
				}
        }
			
			this.ConfigureCampaingLevels();
			this.ConfigureTempleLevels();

			if (bossesCards != null)
			{
				this.ConfigureBossesLevels();
			}
        }

	    /// <summary>
	    /// Scrolls the view to a value derived from the item's position and sibling index. With
	    /// anchorMin.y 0, item anchoredPosition.y -500 and sibling 2 of 10 children, (0 + 500 +
	    /// 0.2) / 1000 = 0.5002, so verticalNormalizedPosition becomes 0.4998. A null item leaves
	    /// the scroll unchanged.
	    /// </summary>
	    public void CenterToItem(RectTransform obj)
	    {
		    if (obj == null)
			    return;
		    
		    var val = scrollTransform.anchorMin.y - obj.anchoredPosition.y;
		    val += (float)obj.transform.GetSiblingIndex() / (float)mainScroll.content.transform.childCount;
		    val /= 1000f;
		    val = Mathf.Clamp01(1f - val);
		    mainScroll.verticalNormalizedPosition = val;
	    }

	    /// <summary>
	    /// Plays the unlock in steps: after 0.7 s the card's particles, after 0.1 s more its
	    /// configuration, after 0.4 s more the present chapter popup, which opens only for chapter
	    /// numbers 1 and 2.
	    /// </summary>
	    private System.Collections.IEnumerator WaitAndUnlock(int card, string zoneKey, int index, System.Action<string> callback)
	    {
		    yield return new WaitForSeconds(0.7f);
		    this.campaingCards[card].UnlockParticles();
		    yield return new WaitForSeconds(0.1f);
		    this.campaingCards[card].Configure(zoneKey, index, callback);
		    yield return new WaitForSeconds(0.4f);
		    string bossID = ringsModel.GetZoneModel(zoneKey).present_id;
		    if (index <= 2)
		    {
			    MenuProvider.EnablePresentChapterPopup(bossID, zoneKey, null, false, null);		    
		    }
	    }

        /// <summary>
        /// Arguments for one queued WaitAndUnlock call, kept until the menu is enabled.
        /// </summary>
        public struct ChapterToUnlock
        {
	        public int card;
	        public string zoneKey;
	        public int index;
	        public System.Action<string> callback;

	        public ChapterToUnlock(int card, string zoneKey, int index, System.Action<string> callback)
	        {
		        this.card = card;
		        this.zoneKey = zoneKey;
		        this.index = index;
		        this.callback = callback;
	        }
        }
        
        /// <summary>
        /// Card i takes chapter key i and the number i + 1. The chapter being unlocked gets only
        /// its number now and is configured later by the coroutine. The first card past the last
        /// chapter checks whether that chapter's easy progress equals its level count; if so, it
        /// shows a "more levels soon" popup once, guarded by a per-chapter PlayerPrefs flag.
        /// </summary>
        public void ConfigureCampaingLevels()
		{
			for (int i = 0; i < this.campaingCards.Count; i += 1)
			{
				if (i < this.chapterskeys.Count)
				{
					if (this.mapToUnlock == this.chapterskeys[i])
					{
						this.campaingCards[i].SetChapterIndexLabel(i + 1);
						this.chaptersToUnlock.Add(new ChapterToUnlock(i, this.chapterskeys[i], i + 1, this.OnGoLevelClick));
						this.mapToUnlock = string.Empty;
					}
					else
					{
						this.campaingCards[i].Configure(this.chapterskeys[i], i + 1, this.OnGoLevelClick);
					}
				}
				else
				{
					this.campaingCards[i].SetChapterIndexLabel(i + 1);

					if (i == this.chapterskeys.Count)
					{
						ProgressDynamicModel progressDynamicModel = dynamicModel.GetProgressByTemplateId(this.chapterskeys[i - 1] + "_EASY");

						if (progressDynamicModel != null)
						{
							int totalLevels = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(this.chapterskeys[i - 1], RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count;
							if (progressDynamicModel.currentLevel == totalLevels && string.IsNullOrEmpty(PlayerPrefs.GetString(this.chapterskeys[i - 1] + "_FIRST_TIME_COMPLETED", string.Empty)))
							{
								// Any non-empty value marks the flag, so later visits skip the
								// popup.
								PlayerPrefs.SetString(this.chapterskeys[i - 1] + "_FIRST_TIME_COMPLETED", "NO");
								string title = LanguageWrapper.Get("ME_MORE_LEVELS_SOON_TITLE", LanguageSheetType.MESSAGES);
								string description = LanguageWrapper.Get("ME_MORE_LEVELS_SOON_DESCRIPTION", LanguageSheetType.MESSAGES);
								MenuProvider.EnablePopup(title, description);
							}
						}
					}
				}
			}
		}

	    private void OnGoLevelClick(string zoneKey)
	    {
		    ChapterMenuUI chapterMenuUI = MenuProvider.GetMenu<ChapterMenuUI>(TYPE_MENU.ChapterMenuUI);
		    chapterMenuUI.Setup(zoneKey);
		    GoNextMenu(chapterMenuUI, false, true);
	    }

	    /// <summary>
	    /// Opens the chapter menu for zoneKey in the same way as a card click.
	    /// </summary>
	    public void ForceGoLevel(string zoneKey)
	    {
		    this.OnGoLevelClick(zoneKey);
	    }

	    public void ConfigureTempleLevels()
	    {
		    this.ringsModel = (RingsGameStaticModel)gameModel;
		    for (int i = 0; i < this.templesCards.Count; i += 1)
		    {
			    if (i < this.templesKeys.Count)
			    {
				    var model = ringsModel.GetTempleById(this.templesKeys[i]);
				    this.templesCards[i].Configure(model, this.OnGoTempleClick);
			    }
			    else
			    {
				    this.templesCards[i].gameObject.SetActive(false);
			    }
		    }
	    }

	    private void OnGoTempleClick(string zoneKey)
	    {
		    ChapterMenuUI chapterMenuUI = MenuProvider.GetMenu<ChapterMenuUI>(TYPE_MENU.ChapterMenuUI);
		    chapterMenuUI.Setup(zoneKey);
		    GoNextMenu(chapterMenuUI, false, true);
	    }
	    
	    /// <summary>
	    /// Boss cards reuse the chapter click handler, and spare cards show only their number.
	    /// </summary>
	    public void ConfigureBossesLevels()
	    {
		    for (int i = 0; i < this.bossesCards.Count; i += 1)
		    {
			    if (i < this.bossesKeys.Count)
			    {
				    this.bossesCards[i].ConfigureBoss(this.bossesKeys[i], i + 1, this.OnGoLevelClick);
			    }
			    else
			    {
				    this.bossesCards[i].SetChapterIndexLabel(i + 1);
			    }
		    }

	    }
	    
	    public override void FreeResources()
	    {
		    base.FreeResources();

		    this.chapterskeys = new List<string>();
		    this.templesKeys = new List<string>();			
		    this.bossesKeys = new List<string>();
	    }

	    /// <summary>
	    /// Both overrides have empty bodies, so the base versions do not run for this menu.
	    /// </summary>
	    protected override void BlockingMenu()
	    {	
	    }

	    protected override void UnBlockingMenu()
	    {
	    }

	    #endregion
	}
}
