/*
 * Drives the screen shown after a battle. Show picks the victory, draw or defeat layout, plays the
 * jingle and builds hidden prize icons. InitializeAfterEnable then fills the character widgets,
 * sets the title and reveals the icons one by one. XP gains are worked out once, from the
 * pre-battle snapshot against the player's current characters, and a coroutine steps each widget
 * up level by level. A highlighted prize pauses the reveal and opens a popup; when the popup
 * closes it calls ContinueAppearingIcons, and the next enable resumes from the following icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase;
using Zaltanix.Messaging;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.gachas;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gacha;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Rings.UI;
using Zaltanix.Tasks;

using Newtonsoft.Json.Linq;


namespace Zaltanix.Rings.UI
{
	public class EndBattleMenu : BaseMenuUI
	{
		// =================================================
		// Private Serialized Fields
		// =================================================
		[SerializeField] private List<EndBattleCharacterWidget> characterWidgets = new List<EndBattleCharacterWidget>();
		[SerializeField] private GameObject quitButton;
		[SerializeField] private DoozyUI.UIElement doozyElement;
		[SerializeField] private GameObject victoryText;
		[SerializeField] private GameObject defeatText;
		[SerializeField] private GameObject arenaVictoryText;			//texto arena con trofeos ganados
		[SerializeField] private GameObject arenaDefeatText;			//texto arena con trofeos perdidos
		[SerializeField] private TextMeshProUGUI arenaVictoryElo;	//trofeos antes de batalla
		[SerializeField] private TextMeshProUGUI arenaDefeatElo;	//trofeos antes de batalla
		[SerializeField] private TextMeshProUGUI arenaVictoryEloWon;	//trofeos ganados
		[SerializeField] private TextMeshProUGUI arenaDefeatEloLost;	//trofeos perdidos
		[SerializeField] private IconGachaView gachaViewPrefab;
		[SerializeField] private IconGachaView gachaRingViewPrefab;
		[SerializeField] private GameObject rewardsGrid;
		[SerializeField] private TextMeshProUGUI titelLabel;
		[SerializeField] private TextMeshProUGUI levelLabel;
		// =================================================
		public AudioSource musicBattle;
		public AudioSource jingleWin;
		public AudioSource jingleLose;
		// =================================================
		// Dependency Injection
		// =================================================
		[Inject(Id = "localplayer")]
		public IGameDynamicModel player;
		[Inject] private IGameStaticModel gameStaticModel;
		[Inject] private IAssetProvider assetProvider;
		[Inject] private zaltanix.gacha.GachaSpinSystem gachaSpinSystem;
		[Inject] private BattleManager battleManager;
		[Inject] private IMessageBus bus;
		[Inject] private UserController userController;
		// =================================================
		// Private Fields
		// =================================================
		public float iconsDelay = 0.3f;
		public float iconsInitialDelay = 0.5f;
		/// <summary>
		/// Prizes passed to Show. ConfigureVictory builds one icon per entry, and the field is null
		/// when there is nothing to show.
		/// </summary>
		private GachaPrizesModel[] prizes;
		/// <summary>
		/// True from Show until the first ConfigureCharacters call. XP gains are therefore
		/// computed, and the level-up animation started, only once, not again when the menu is
		/// re-enabled after the highlight popup.
		/// </summary>
		private bool initialCall;
		private Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo;
		/// <summary>
		/// Set by ContinueAppearingIcons; StartAppearingIcons then resumes from index + 1 and
		/// clears the flag.
		/// </summary>
		private bool continueIcons;
		private int index;
		/// <summary>
		/// Built in ConfigureVictory in prize order, so icons[i] shows prizes[i]; stays null after
		/// a draw or defeat.
		/// </summary>
		private IconGachaView[] icons;
		/// <summary>
		/// Position of the next icon to reveal; appearIcons moves it forward as icons appear.
		/// </summary>
		private int currentIndex;

		// =================================================
		// Initialisations
		// =================================================
		public override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// Only stores state and chooses the layout; the widgets and icons are animated later from
		/// InitializeAfterEnable, which reads the prebattleCharsInfo set at the end here.
		/// </summary>
		public void Show(ConfigGameplay.BATTLE_RESULT victory, Dictionary<string, DynamicCharacterPreBattleInfo> _prebattleCharsInfo, GachaPrizesModel[] prizes)
		{
			initialCall = true;
			RenderSettings.fog = false;
			bus.Notify(new EndBattleEvent());

			string levelName = battleManager.GetBattleConfig().levelName;

			// When this level ends while the tutorial runs, an EndLevel message with 5 is sent as
			// well.
			if (levelName.Equals("CHAPTER1_EASY_5") && TaskInitTutorial.TutorialRunnig)
			{
				bus.Notify(new Rings.Gameplay.EndLevel(5));
			}

			// Must be stored before ConfigureVictory, which reads it to build the prize icons.
			this.prizes = prizes;

			musicBattle.Stop();
			// A result outside these three values leaves every text as it was.
			if (victory == ConfigGameplay.BATTLE_RESULT.VICTORY)
			{
				ConfigureVictory();
			}
			else if (victory == ConfigGameplay.BATTLE_RESULT.DRAW)
			{
				ConfigureDraw();
			}
			else if (victory == ConfigGameplay.BATTLE_RESULT.DEFEAT)
			{
				ConfigureDefeat();
			}
			prebattleCharsInfo = _prebattleCharsInfo;
		}

		/// <summary>
		/// Runs each time the menu becomes enabled, including after the highlight popup hands
		/// control back. initialCall and continueIcons tell a first showing apart from a resume.
		/// </summary>
		protected override void InitializeAfterEnable()
		{
			base.InitializeAfterEnable();
			ConfigureCharacters(prebattleCharsInfo);
			ConfigureTitle();
			StartAppearingIcons();
		}

		private void ConfigureVictory()
		{
			jingleWin.Play();
			quitButton.SetActive(true);
			if (battleManager.GetBattleConfig().battleType == BattleType.CAMPAIGN)
			{
				victoryText.SetActive(true);
				arenaVictoryText.SetActive(false);
			}
			else //DESHABILITAR VICTORIA Y ACTIVAR VICTORIA EN ARENA
			{
				victoryText.SetActive(false);
				arenaVictoryText.SetActive(true);
				arenaVictoryElo.text = battleManager.GetBattleConfig().preBattleElo.ToString();
				// The trophy change is the current Elo minus the pre-battle value, e.g. 1230 -
				// 1200 shows "+30".
				arenaVictoryEloWon.text = "+" + (userController.GetElo() - battleManager.GetBattleConfig().preBattleElo);

			}
			defeatText.SetActive(false);
			arenaDefeatText.SetActive(false);
			// The grid is padded first so the row is centred; icons are then created hidden under
			// it.
			if (prizes != null)
			{
				icons = new IconGachaView[prizes.Length];
				ConfigureRewardsGrid(prizes.Length);
				for (int i = 0; i < prizes.Length; i++)
				{
					IconGachaView view = CreateIconGachaView(prizes[i]);
					icons[i] = view;
				}
			}
		}

		private void StartAppearingIcons()
		{
			// Nothing to reveal after a draw or defeat, where icons is never built.
			if (prizes == null || icons == null) return;
			// A resume starts past the highlighted icon, which appearIcons already showed; a fresh
			// showing starts at 0.
			if (continueIcons)
			{
				currentIndex = index + 1;
				continueIcons = false;
			}
			else
			{
				currentIndex = 0;
			}
			// Hides only the icons still to be revealed, so ones shown before the popup stay
			// visible.
			for (int i = currentIndex; i < icons.Length; i++)
			{
				icons[i].gameObject.SetActive(false);
			}
			// Coroutines cannot start on an inactive object, so in that case every icon is shown
			// at once with its particles.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(appearIcons());
			}
			else
			{
				for (int i = 0; i < icons.Length; i++)
				{
					icons[i].gameObject.SetActive(true);
					icons[i].EnableParticleEffect();
				}
			}
		}

		public void ContinueAppearingIcons(int _index)
		{
			index = _index;
			currentIndex = _index + 1;
			continueIcons = true;
		}

		/// <summary>
		/// Waits iconsInitialDelay, then reveals icons from currentIndex with iconsDelay between
		/// them. A highlighted prize is shown, opens the popup with its index and ends the
		/// coroutine. E.g. with four prizes and prize 1 highlighted: icon 0 appears, then icon 1
		/// appears with the popup. Icons 2 and 3 wait for ContinueAppearingIcons(1) and the next
		/// enable.
		/// </summary>
		private IEnumerator appearIcons()
		{
			int startPos = currentIndex;
			yield return new WaitForSeconds(iconsInitialDelay);
			// This loop variable shadows the index field; only currentIndex is written back.
			for (int index = startPos; index < prizes.Length; index++)
			{
				currentIndex = index;
				if (prizes[index].highlight)
				{
					if (AudioCollection._instance != null)
					{
						AudioCollection._instance.Play("ui_level_up");
					}
					MenuProvider.EnableHighLightPopup(prizes[index], index);
					icons[index].gameObject.SetActive(true);
					icons[index].EnableParticleEffect();
					yield break;
				}
				else
				{
					if (AudioCollection._instance != null)
					{
						AudioCollection._instance.Play("ui_level_up");
					}
					icons[index].gameObject.SetActive(true);
					icons[index].EnableParticleEffect();
					yield return new WaitForSeconds(iconsDelay);
				}
			}
		}

		private void ConfigureDraw()
		{
			jingleLose.Play();
			quitButton.SetActive(true);
			victoryText.SetActive(true);
			defeatText.SetActive(false);
		}

		private void ConfigureDefeat()
		{
			jingleLose.Play();
			quitButton.SetActive(true);
			if (battleManager.GetBattleConfig().battleType == BattleType.CAMPAIGN)
			{
				defeatText.SetActive(true);
				arenaDefeatText.SetActive(false);
			}
			else //DESHABILITAR DERROTA Y ACTIVAR DERROTA EN ARENA
			{
				defeatText.SetActive(false);
				arenaDefeatText.SetActive(true);
				arenaDefeatElo.text = battleManager.GetBattleConfig().preBattleElo.ToString();
				// No "+" prefix here; when the Elo dropped, the difference is already negative,
				// e.g. 1170 - 1200 shows "-30".
				arenaDefeatEloLost.text = (userController.GetElo() - battleManager.GetBattleConfig().preBattleElo).ToString();
			}
			victoryText.SetActive(false);
			arenaVictoryText.SetActive(false);
		}

		// =================================================
		// Private narrow methods
		// =================================================

		//-------------------------------------------
		// Characters related
		//-------------------------------------------
		private void ConfigureCharacters(Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo)
		{
			// Widget slot counter; characters fill widgets in dictionary order.
			int value = 0;
			// Only on the first call. Keys are copied to a list because assigning through the
			// indexer while enumerating Keys would invalidate the enumeration.
			if (initialCall)
			{
				// Reads keys from the field but writes through the parameter;
				// InitializeAfterEnable passes the field, so both are the same dictionary.
				var keys = new List<string>(this.prebattleCharsInfo.Keys);
				for (int i = 0; i < keys.Count; i++)
				{
					var charInfo = prebattleCharsInfo[keys[i]];
					charInfo.xpEarned = CalculateExpEarned(charInfo);
					prebattleCharsInfo[keys[i]] = charInfo;
				}
			}
			foreach (var kvp in prebattleCharsInfo)
			{
				// Throws if the snapshot holds more characters than there are widgets.
				characterWidgets[value].gameObject.SetActive(true);
				characterWidgets[value].Initialize(kvp.Value.xp, kvp.Value.level, kvp.Value.id, kvp.Value.xpEarned);
				value++;
			}
			for (int i = value; i < characterWidgets.Count; i++)
			{
				characterWidgets[i].gameObject.SetActive(false);
			}
			if (initialCall)
			{
				// The level-up animation starts only on the first showing; a resume just redraws
				// the widgets from the values stored so far.
				StartCoroutine("UpdateCharacterWidgets", prebattleCharsInfo);
			}
			initialCall = false;
		}

		/// <summary>
		/// Moves each widget toward its character's current level and XP, one step per pass. While
		/// the stored level is behind, the widget rises one level at that level's max XP and stored
		/// XP resets to 0; once levels match, XP jumps to the current value. Each pass waits 2.4 s.
		/// E.g. level 3 to level 5 with 20 XP: passes reach 4, then 5, then 20 XP, and a pass with
		/// no change ends it.
		/// </summary>
		private IEnumerator UpdateCharacterWidgets(Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo)
		{
			yield return new WaitForSeconds(0.5f);
			bool updateFinished = false;
			float updateLevelTime = 1.4f;
			while (!updateFinished)
			{
				updateFinished = true;
				var prebattleCharsKeys = new List<string>(prebattleCharsInfo.Keys);
				for (int i = 0; i < prebattleCharsKeys.Count; i++)
				{
					string key = prebattleCharsKeys[i];
					var charInfo = prebattleCharsInfo[key];
					if (charInfo.level < player.GetCharacter(charInfo.id).level)
					{
						characterWidgets[i].Refresh(charInfo.level + 1, ConfigGameplay.GetMaxXPForLevel(charInfo.level), updateLevelTime);
						charInfo.level++;
						charInfo.xp = 0;
						// Written back so the next pass, and any later redraw, starts from the
						// progress made.
						prebattleCharsInfo[key] = charInfo;
						updateFinished = false;
					}
					else if (charInfo.xp < player.GetCharacter(charInfo.id).xp)
					{
						characterWidgets[i].Refresh(player.GetCharacter(charInfo.id).level, player.GetCharacter(charInfo.id).xp, updateLevelTime);
						charInfo.xp = player.GetCharacter(charInfo.id).xp;
						prebattleCharsInfo[key] = charInfo;
						updateFinished = false;
					}
				}
				yield return new WaitForSeconds(updateLevelTime + 1.0f);
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Ids starting with "ring_" use the ring prefab and their ring static model; all others
		/// use the plain prefab. Views are parented to the grid and hidden until revealed; null
		/// comes back when instantiation yields no view.
		/// </summary>
		private IconGachaView CreateIconGachaView(GachaPrizesModel model)
		{
			IconGachaView view;
			if (model.json.StartsWith("ring_"))
			{
				view = Tools.Instantiate<RingsRingIconGachaView>(gachaRingViewPrefab.gameObject);
				if (view != null)
				{
					RingsGameStaticModel g = (RingsGameStaticModel)gameStaticModel;
					var ringModel = g.GetRingModel(model.json);
					((RingsRingIconGachaView)view).Setup(assetProvider, model, ringModel);
					view.transform.SetParent(rewardsGrid.transform, false);
					view.gameObject.SetActive(false);
					return view;
				}
			}
			else
			{
				view = Tools.Instantiate<RingsIconGachaView>(gachaViewPrefab.gameObject);
				if (view != null)
				{
					view.Setup(assetProvider, model);
					view.transform.SetParent(rewardsGrid.transform, false);
					view.gameObject.SetActive(false);
					return view;
				}
			}
			return null;
		}

		public void OnQuitButtonClick()
		{
			battleManager.GoBackScene();
		}

		/// <summary>
		/// Pads the grid's left side so the row of cells is centred, e.g. a 1080-wide menu with
		/// 200-wide cells and 3 rewards gives (1080 - 600) / 2 = 240. When the cells are wider than
		/// the menu the padding clamps to 0.
		/// </summary>
		private void ConfigureRewardsGrid(int rewards)
		{
			GridLayoutGroup rewardsGridComponent = rewardsGrid.GetComponent<GridLayoutGroup>();
			float screenWidth = GetComponent<RectTransform>().rect.width;
			float cellWidth = rewardsGridComponent.cellSize.x;
			float leftHorizontalPadding = (screenWidth - (cellWidth * rewards)) / 2f;

			if (leftHorizontalPadding < 0f)
				leftHorizontalPadding = 0f;

			rewardsGridComponent.padding.left = (int)leftHorizontalPadding;
		}

		/// <summary>
		/// Temple levels show the chapter name. Other campaign levels split on '_', taking the
		/// first part as chapter and the last as level, e.g. "CHAPTER1_EASY_5" gives key
		/// "CH_CHAPTER1_NAME" and level "5". Arena shows only its text, with an empty level label.
		/// </summary>
		private void ConfigureTitle()
		{
			string title = string.Empty;
			string level = string.Empty;

			if (battleManager.GetBattleConfig().battleType == BattleType.CAMPAIGN)
			{
				if (battleManager.GetBattleConfig().levelName.Contains("TEMPLE"))
				{
					title = LanguageWrapper.Get("CH_" + battleManager.GetBattleConfig().chapterName + "_NAME", LanguageSheetType.CHAPTERS);
				}
				else
				{
					string[] splittedLevelName = battleManager.GetBattleConfig().levelName.Split('_');
					if (splittedLevelName.Length > 0)
					{
						title = LanguageWrapper.Get("CH_" + splittedLevelName[0] + "_NAME", LanguageSheetType.CHAPTERS) + " - ";
						level = LanguageWrapper.Get("BA_ENDBATTLE_LEVEL_TEXT", LanguageSheetType.BATTLE) + " " + splittedLevelName[splittedLevelName.Length - 1];
					}
				}
			}
			else
			{
				title = LanguageWrapper.Get("BA_ARENA_TEXT", LanguageSheetType.BATTLE);
			}
			titelLabel.text = title;
			levelLabel.text = level;
		}

		/// <summary>
		/// Adds the XP needed to finish the starting level, every full level between, and the
		/// current XP. E.g. level 3 with 50 XP, maxima 100 for level 3 and 150 for level 4, now
		/// level 5 with 20 XP: 50 + 150 + 20 = 220. With no level change it is the plain
		/// difference, e.g. 80 - 50 = 30.
		/// </summary>
		private int CalculateExpEarned(DynamicCharacterPreBattleInfo charInfo)
		{
			int xpEarned = 0;
			RingsCharacterDynamicModel character = (RingsCharacterDynamicModel)player.GetCharacter(charInfo.id);
			if (charInfo.level < character.level)
			{
				xpEarned += ConfigGameplay.GetMaxXPForLevel(charInfo.level) - charInfo.xp;
			}
			for (int i = charInfo.level + 1; i < character.level; i++)
			{
				xpEarned += ConfigGameplay.GetMaxXPForLevel(i);
			}
			if (xpEarned > 0)
			{
				xpEarned += character.xp;
			}
			else
			{
				xpEarned += character.xp - charInfo.xp;
			}
			return xpEarned;
		}

		// ================================================
		// Overriden methods
		// =================================================
		protected override void BlockingMenu() { }
		protected override void UnBlockingMenu() { }

		public override void FreeResources()
		{
			// GetData reads this field, so it needs a new snapshot from Show or SetData after
			// this.
			prebattleCharsInfo = null;
			for (int i = 0; i < characterWidgets.Count; i++)
			{
				characterWidgets[i].DisableParticles();
			}
			base.FreeResources();
		}

		/// <summary>
		/// Copies the snapshot with XP and level replaced by the player's current values, keeping
		/// xpEarned, so widgets drawn from it show the final state.
		/// </summary>
		public override BaseMenuData GetData()
		{
			EndBattleMenuData data = new EndBattleMenuData();
			foreach (string c in prebattleCharsInfo.Keys)
			{
				DynamicCharacterPreBattleInfo charInfo = prebattleCharsInfo[c];
				charInfo.xp = player.GetCharacter(c).xp;
				charInfo.level = player.GetCharacter(c).level;
				data.prebattleCharsInfo.Add(c, charInfo);
			}
			return data;
		}

		public override void SetData(BaseMenuData _data)
		{
			EndBattleMenuData inData = _data as EndBattleMenuData;
			// Data of any other type is ignored.
			if (inData == null) return;
			prebattleCharsInfo = inData.prebattleCharsInfo;
		}
	}

	/// <summary>
	/// Character snapshot, keyed by id, carried between GetData and SetData.
	/// </summary>
	public class EndBattleMenuData : BaseMenuData
	{
		public Dictionary<string, DynamicCharacterPreBattleInfo> prebattleCharsInfo = new Dictionary<string, DynamicCharacterPreBattleInfo>();
	}
}
