/*
 * Drives a ring equipment menu for one character, made of three equipped ring slots, a tabbed
 * scroll of owned rings grouped by their template's tab id, a stat comparison between the ring in
 * the selected slot and a candidate, and a multi-select sell mode. Setup or SetData stores the
 * slot and character id. Initialize then finds the character's inventory whose template id is
 * "EQUIPED_RINGS", and InitializeAfterEnable fills the slots, rebuilds the per-tab lists from the
 * "RINGS" inventory and fills the current tab. The fields slotId, currentTab and
 * currentWidgetSelected are shared by every handler and decide which slot is edited, which tab is
 * shown and which scroll entry is the candidate. Equip, remove and sell move items through the
 * item systems and then rerun the same refresh chain: equipped slots, then unequipped lists with
 * tab counts, then the visible tab.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using zaltanix.corebase;
using TMPro;
using UnityEngine.UI;
using Zaltanix.Core.Game.Base.Warehouses;
using System.Collections;
using DG.Tweening;
using Zaltanix.RPG.Stats;
using Zaltanix.Lang;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Analytics;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingItemSystems;

namespace Zaltanix.Rings.UI
{

    public class RingsMenuUI : BaseMenuUI
    {
        /// <summary>
        /// Injected by Zenject. The two warehouses look up inventories and characters by id,
        /// itemSystem moves items between inventory positions, and ringItemSystem sells rings.
        /// </summary>
        [Inject] IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] IWarehouse<RingsCharacterModel> characterWarehouse;
        [Inject] IAssetProvider assetProvider;
        [Inject] ItemSystem itemSystem;
        [Inject] RingItemSystem ringItemSystem;
        [Inject] RingsUserModel userModel;


        [SerializeField]
        GameObject blackFilter;
        [SerializeField]
        GameObject tabsParent;
        [SerializeField]
        GameObject ringsScrollParent;
        [SerializeField]
        RingCompleteWidget ringCompleteWidget;
        [SerializeField]
        List<RectTransform> tabs = new List<RectTransform>();
        /// <summary>
        /// The equipped slot widgets. RefreshEquipedRings and OnEquipButtonClicked index positions
        /// 0 to 2 directly, so at least three entries are needed, and the handlers read the
        /// equipped rings back from these widgets.
        /// </summary>
        [SerializeField]
        List<RingOnlyWidget> ringSlots = new List<RingOnlyWidget>();
        [SerializeField]
        Image canditateBackground;
        [SerializeField]
        GameObject equiButton;
        [SerializeField]
        TextMeshProUGUI slotRingName;
        [SerializeField]
        TextMeshProUGUI slotRingLevel;
        [SerializeField]
        GameObject buttonsResolution1;
        [SerializeField]
        GameObject buttonsResolution2;
        [SerializeField]
        RingsBoardWidget boardWidget;

        [SerializeField]
        GameObject sellButton;
        [SerializeField]
        GameObject confirmSellButton;
        [SerializeField]
        GameObject cancelSellButton;
        [SerializeField]
        Color tabTextOriginalColor;
        [SerializeField]
        Color tabTextDarkColor;
        [SerializeField]
        Color tabOriginalColor;
        [SerializeField]
        Color tabDarkColor;
        [SerializeField]
        Color statEqualColor;
        [SerializeField]
        Color statWorseColor;
        [SerializeField]
        Color statBetterColor;
        [SerializeField]
        ParticleSystem sellParticles;

        [SerializeField]
        TextMeshProUGUI noRingsText;

        /// <summary>
        /// Index into ringSlots of the slot being viewed or edited. It is set by Setup and changed
        /// by OnSlotSelected.
        /// </summary>
        private int slotId;
        private RingsCharacterModel character;
        private Inventory equipedRingsInventory;
        private Inventory allRingsInventory;

        /// <summary>
        /// Pool of scroll entries reused across tabs. RefreshRingsTab fills it from index 0,
        /// instantiates more entries when it runs out and hides the surplus, so the list only
        /// grows.
        /// </summary>
        [SerializeField]
        List<RingCompleteWidget> ringsWidgets = new List<RingCompleteWidget>();
        List<ItemRing> equipedRings = new List<ItemRing>();
        [SerializeField]
        List<RingStatWidget> equipedStats = new List<RingStatWidget>();
        [SerializeField]
        List<RingStatWidget> candidateStats = new List<RingStatWidget>();
        [SerializeField]
        List<GameObject> stars = new List<GameObject>();
        [SerializeField]
        TextMeshProUGUI goldAmountText1;
        [SerializeField]
        TextMeshProUGUI goldAmountText2;

        /// <summary>
        /// Unequipped rings from the "RINGS" inventory, keyed by template tab_id.
        /// RefreshUnequippedRings rebuilds it and gives every entry of TABS_IDS a list, so a tab
        /// with no rings still has a key.
        /// </summary>
        Dictionary<string, List<ItemRing>> availableRings = new Dictionary<string, List<ItemRing>>();
        /// <summary>
        /// Index into TABS_IDS and tabs for the tab that is shown; it starts at 0.
        /// </summary>
        private int currentTab;

        //Tabs y databases
        [SerializeField]
        private List<TextMeshProUGUI> tabsLabels = new List<TextMeshProUGUI>();
        [SerializeField]
        private List<ParticleSystem> tabsShine = new List<ParticleSystem>();
        private string characterId = string.Empty;
        /// <summary>
        /// Index into ringsWidgets of the candidate ring, or -1 when there is none. It is reset
        /// whenever the scroll is refilled, because the indexes then point at different rings.
        /// </summary>
        private int currentWidgetSelected = -1;

        //Tamaños de los tabs
        private int normalSizeX = 166;
        /// <summary>
        /// Target sizeDelta values for the tabs. ChangeSize animates the previous tab back to the
        /// normal size and the clicked tab up to the big size.
        /// </summary>
        private int bigSizeX = 228;
        private int normalSizeY = 74;
        private int bigSizeY = 98;

        [SerializeField]
        List<GameObject> upgradeButtons = new List<GameObject>();

        //Tabs
        private string TAB_PREFIX = "BU_RING_TAB_";
        /// <summary>
        /// Must be in the same order as tabs, tabsLabels and tabsShine, since all of them are
        /// indexed by the same position. Each id is appended to TAB_PREFIX to form the label key,
        /// e.g. "BU_RING_TAB_ATK".
        /// </summary>
        private List<string> TABS_IDS = new List<string> { "ATK", "INTE", "DEF", "HP", "AGI", "MAG_DEF", "CRIT", "CRIT_DMG" };
        /// <summary>
        /// While true, tab clicks are ignored and OnRingSelected also toggles the tapped entry in
        /// ringsToSell.
        /// </summary>
        private bool sellMode = false;
        private List<RingCompleteWidget> ringsToSell = new List<RingCompleteWidget>();

        /// <summary>
        /// Per-stat result of comparing a candidate's modifier against the same stat on the ring in
        /// the selected slot.
        /// </summary>
        public enum STAT_IMPROVE
        {
            EQUAL,
            BETTER,
            WORSE
        }

        /// <summary>
        /// Keyed by the modifier type as a string. InitializeStatWidget fills it in
        /// SET_BETTER_WORSE mode for the candidate and reads it in MAIN_STAT mode after equipping,
        /// so the newly equipped ring shows the comparison made before the swap.
        /// </summary>
        private Dictionary<string, STAT_IMPROVE> statsToImprove = new Dictionary<string, STAT_IMPROVE>();

        /// <summary>
        /// First empty slot index found by OnEquipButtonClicked, or -1. When set,
        /// ChangeSlotAndEquip switches to that slot before equipping, so the ring already in the
        /// selected slot is kept.
        /// </summary>
        private int suggestOtherSlot = -1;

        System.IDisposable goldSubscription;

        /// <summary>
        /// How InitializeStatWidget treats a modifier. NORMAL only colors the row, SET_BETTER_WORSE
        /// also records the comparison in statsToImprove, and MAIN_STAT passes the recorded result
        /// to the widget.
        /// </summary>
        public enum TYPE_STAT_WIDGET
        {
            NORMAL,
            SET_BETTER_WORSE,
            MAIN_STAT
        }

        /// <summary>
        /// Only stores the two values. Initialize looks up the character by characterId, so this
        /// must run before Initialize for the new id to take effect; SetData calls it.
        /// </summary>
        public void Setup(int slotId, string characterId)
        {
            this.slotId = slotId;
            this.characterId = characterId;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Candidate selection is reset because ringsWidgets may still hold entries from an
            // earlier opening.
            currentWidgetSelected = -1;

            boardWidget.Initialize();

            //Get equiped rings inventory from character

            character = characterWarehouse.Find(characterId);

            // Scans the character's inventories for the one whose template id is "EQUIPED_RINGS".
            // The variable is set back to null on each miss, so it stays null when none matches,
            // which InitializeAfterEnable checks.
            equipedRingsInventory = null;
            for (int i = 0; i < character.InventoriesIDs.Length; i++)
            {
                equipedRingsInventory = _inventoryWarehouse.Find(character.InventoriesIDs[i]);
                if (equipedRingsInventory.TemplateId == "EQUIPED_RINGS")
                    break;
                else
                    equipedRingsInventory = null;
            }

            // Starts with the candidate panel hidden and sell mode off, so a reopened menu does
            // not keep the state of the last visit.
            blackFilter.SetActive(false);
            for (int i = 0; i < candidateStats.Count; i++)
            {
                candidateStats[i].gameObject.SetActive(false);
            }
            canditateBackground.enabled = false;
            equiButton.SetActive(false);
            // Button visibility depends on whether the selected slot widget already holds a ring.
            ActiveButtonsByResolution();

            sellMode = false;
            sellButton.SetActive(true);
            cancelSellButton.SetActive(false);
            confirmSellButton.SetActive(false);
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            //Mostramos los anillos equipados
            if (equipedRingsInventory != null)
            {
                // Order matters here. RefreshUnequippedRings counts equipped rings from the slot
                // widgets and RefreshRingsTab lists them first, so the slots must be filled before
                // either runs.
                RefreshEquipedRings(true);
                //Mostramos anillos desequipados
                RefreshUnequippedRings();
                RefreshRingsTab();

            }
            else
            {
                // Without the equipped inventory nothing can be shown or moved, so the menu logs
                // an error and returns to the previous menu.
                Debug.LogError("ERROR: El PERSONAJE " + characterId + " NO TIENE INVENTARIO DE ANILLOS.");
                MenuProvider.GoBackMenu();
            }

        }

        //refrescando tabs
        public void RefreshEquipedRings(bool fromInitialize = false)
        {

            // Reads positions 0 to 2 of the equipped inventory; an empty position gives null,
            // which the slot widget and the board receive as an empty slot. Each slot widget gets
            // OnSlotSelected as its tap handler, and only the slot equal to slotId is highlighted.
            for (int i = 0; i < 3; i++)
            {
                ItemRing ringA = (ItemRing)equipedRingsInventory.GetItemBySlotPosition(i);

                ringSlots[i].SetRing(ringA, assetProvider, i, OnSlotSelected);
                bool selected = (i == slotId) ? true : false;
                ringSlots[i].SelectRing(selected);

                boardWidget.AddRing(i, ringA);
            }

            // The board shows its glifo icon only on first display.
            if (fromInitialize)
            {
                boardWidget.ShowGlifoIcon();
            }

            // Main stats are drawn only when slotId is not negative.
            if (slotId >= 0)
                RefreshMainStats();

        }

        /// <summary>
        /// Rebuilds availableRings from the "RINGS" inventory and relabels every tab with its ring
        /// count.
        /// </summary>
        private void RefreshUnequippedRings()
        {
            // The inventory is looked up again on every refresh. Equip, remove and sell later use
            // allRingsInventory.
            allRingsInventory = _inventoryWarehouse.Find("RINGS");
            //Basado en allrings mostramos los anillos de los distintos tabs y creamos el widget.
            List<Item> ringsItems = allRingsInventory.GetItems();

            // Every known tab gets a new empty list before the refill, so rings from the previous
            // refresh do not remain.
            for (int i = 0; i < TABS_IDS.Count; i++)
            {
                if (!availableRings.ContainsKey(TABS_IDS[i]))
                {
                    availableRings.Add(TABS_IDS[i], new List<ItemRing>());
                }
                else
                {
                    availableRings[TABS_IDS[i]] = new List<ItemRing>();
                }
            }

            // Each item is cast to ItemRing and grouped by its template's tab_id. A tab_id outside
            // TABS_IDS gets its own key and an error log, but no tab shows it, because the tabs
            // are driven by TABS_IDS.
            for (int i = 0; i < ringsItems.Count; i++)
            {
                ItemRing ring = (ItemRing)ringsItems[i];
                if (!availableRings.ContainsKey(ring.Template.tab_id))
                {
                    availableRings.Add(ring.Template.tab_id, new List<ItemRing>());
                    Debug.LogError("ERROR : No existe el tab " + ring.Template.tab_id);
                }
                availableRings[ring.Template.tab_id].Add(ring);
            }


            // The label count adds equipped rings of the tab to the stored ones, matching what
            // RefreshRingsTab lists. For example, 2 stored ATK rings plus 1 equipped ATK ring give
            // " (3)", and a count of 0 adds no suffix.
            for (int j = 0; j < TABS_IDS.Count; j++)
            {
                int count = availableRings[TABS_IDS[j]].Count;
                for (int k = 0; k < ringSlots.Count; k++)
                {
                    ItemRing equipedring = ringSlots[k].GetRing();
                    if (equipedring != null)
                    {
                        if (equipedring.Template.tab_id == TABS_IDS[j])
                            count++;
                    }
                }
                string countText = string.Empty;
                if (count > 0)
                    countText = " (" + count + ")";

                tabsLabels[j].text = LanguageWrapper.Get(TAB_PREFIX + TABS_IDS[j], LanguageSheetType.BUILDER) + countText;
            }
        }

        /// <summary>
        /// Fills the scroll for the current tab. Equipped rings come first, tagged with their slot
        /// index, then stored rings, tagged with -1, reusing ringsWidgets by position.
        /// </summary>
        private void RefreshRingsTab()
        {
            string id = TABS_IDS[currentTab];
            int cont = 0;
            //Primero añadimos los equipados de este tab.
            for (int j = 0; j < ringSlots.Count; j++)
            {
                ItemRing equipedring = ringSlots[j].GetRing();
                if (equipedring != null)
                {
                    if (equipedring.Template.tab_id == id)
                    {
                        // The pool grows only when more entries are needed than exist. For
                        // example, with 4 widgets and 6 rings, two more are instantiated under
                        // ringsScrollParent.
                        if (cont >= ringsWidgets.Count)
                        {
                            var ring = Instantiate<RingCompleteWidget>(ringCompleteWidget, ringsScrollParent.transform);
                            ringsWidgets.Add(ring);
                        }
                        // The slot index j is passed for equipped rings; stored rings below get -1
                        // instead.
                        ringsWidgets[cont].SetRing(equipedring, assetProvider, j, OnRingSelected);
                        cont++;
                    }
                }
            }

            //Despues añadimos los que están guardados
            List<ItemRing> rings = availableRings[id];
            for (int i = 0; i < rings.Count; i++)
            {
                ItemRing auxRing = rings[i];
                if (auxRing != null)
                {
                    if (auxRing.Template.tab_id == id)
                    {

                        if (cont >= ringsWidgets.Count)
                        {
                            var ring = Instantiate<RingCompleteWidget>(ringCompleteWidget, ringsScrollParent.transform);
                            ringsWidgets.Add(ring);
                        }
                        ringsWidgets[cont].SetRing(auxRing, assetProvider, -1, OnRingSelected);
                        // Stored rings are shown deselected when they are placed in a reused
                        // widget.
                        ringsWidgets[cont].SelectRing(false);
                        cont++;
                    }
                }
            }
            // Widgets past the filled count are hidden rather than destroyed, so the next tab can
            // reuse them.
            for (int i = cont; i < ringsWidgets.Count; i++)
            {
                ringsWidgets[i].gameObject.SetActive(false);
            }

            //Enseñar si no hay anillos.
            if (cont > 0)
                noRingsText.gameObject.SetActive(false);
            else
                noRingsText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Handles a tap on a scroll entry. Outside sell mode, tapping an equipped ring or the
        /// current candidate hides the comparison panel, while tapping any other ring shows its
        /// stats against the slot's ring and marks it as the candidate. In sell mode the tap also
        /// toggles the entry in ringsToSell.
        /// </summary>
        public void OnRingSelected(RingCompleteWidget widget)
        {
            ItemRing ringSlot = ringSlots[slotId].GetRing();

            var newRing = widget.GetRing();
            //Comprobamos si el nuevo anillo ya está equipado en algún slot.
            bool equippedRing = false;
            if (newRing != null)
            {
                // An entry counts as equipped when its item Id matches the ring in any slot, not
                // only the selected one.
                for (int i = 0; i < ringSlots.Count; i++)
                {
                    if (ringSlots[i].GetRing() != null && ringSlots[i].GetRing().Id == newRing.Id)
                    {
                        equippedRing = true;
                        break;
                    }
                }
            }

            // In sell mode the first condition is false, so this branch applies only to an entry
            // already selected as candidate. Any other tap in sell mode still shows the candidate
            // panel.
            if ((equippedRing && !sellMode) || widget.IsSelected())
            {
                if (!sellMode)
                {
                    //Ocultamos widgets y botón de candidato
                    canditateBackground.enabled = false;
                    equiButton.SetActive(false);

                    for (int i = 0; i < candidateStats.Count; i++)
                    {
                        candidateStats[i].gameObject.SetActive(false);
                    }

                    //Deseleccionamos el aniilo con borde rojo de los equipados
                    if (currentWidgetSelected != -1)
                    {
                        ringsWidgets[currentWidgetSelected].SelectRing(false);
                        currentWidgetSelected = -1;
                    }
                }

            }
            else
            {

                //Mostramos widgets y botón de candidato
                canditateBackground.enabled = true;
                equiButton.SetActive(true);

                StatModifier modifier = newRing.mainModifier;

                // Starts a fresh comparison, so results from an earlier candidate do not carry
                // into the MAIN_STAT display after equipping.
                statsToImprove = new Dictionary<string, STAT_IMPROVE>();

                // Candidate row 0 holds the main stat and rows from 1 onward hold the secondary
                // modifiers. candidateStats therefore needs at least one more entry than the
                // largest secondary list.
                InitializeStatWidget(modifier, candidateStats[0], TYPE_STAT_WIDGET.SET_BETTER_WORSE);

                for (int i = 0; i < newRing.secondaryModifiers.Count; i++)
                {
                    modifier = newRing.secondaryModifiers[i];
                    InitializeStatWidget(modifier, candidateStats[i + 1], TYPE_STAT_WIDGET.SET_BETTER_WORSE);
                }

                // Hides the rows this ring does not use. For example, with 2 secondary modifiers,
                // rows 0 to 2 are filled and rows from 3 onward are hidden.
                for (int i = newRing.secondaryModifiers.Count + 1; i < candidateStats.Count; i++)
                {
                    candidateStats[i].gameObject.SetActive(false);
                }

                //Deseleccionamos el aniilo anterior
                if (currentWidgetSelected != -1)
                {
                    ringsWidgets[currentWidgetSelected].SelectRing(false);
                }
                // The candidate is found by item Id rather than by reference. Its index is stored
                // in currentWidgetSelected for DoEquip and OnSlotSelected.
                for (int i = 0; i < ringsWidgets.Count; i++)
                {
                    if (ringsWidgets[i].GetRing().Id == widget.GetRing().Id)
                    {
                        currentWidgetSelected = i;
                        ringsWidgets[i].SelectRing(true);
                        break;
                    }
                }
            }
            //Modo de venta
            if (sellMode)
            {
                // Toggles membership; the Contains checks keep ringsToSell free of duplicates.
                if (widget.IsSelectedToSell())
                {
                    widget.SelectToSell(false);
                    if (ringsToSell.Contains(widget))
                        ringsToSell.Remove(widget);
                }
                else
                {
                    widget.SelectToSell(true);
                    if (!ringsToSell.Contains(widget))
                        ringsToSell.Add(widget);
                }
            }
        }

        /// <summary>
        /// Formats one modifier into a stat row and colors it against the ring in the selected
        /// slot. An equal value gets the equal color, a higher value on the slot ring gets the
        /// worse color, and anything else gets the better color.
        /// </summary>
        private void InitializeStatWidget(StatModifier modifier, RingStatWidget widget, TYPE_STAT_WIDGET typeStat = TYPE_STAT_WIDGET.NORMAL)
        {
            // The stat is first marked BETTER; the comparison below may change it to EQUAL or
            // WORSE.
            if (typeStat == TYPE_STAT_WIDGET.SET_BETTER_WORSE)
            {
                if (statsToImprove.ContainsKey(modifier.type.ToString()))
                    statsToImprove[modifier.type.ToString()] = STAT_IMPROVE.BETTER;
                else
                    statsToImprove.Add(modifier.type.ToString(), STAT_IMPROVE.BETTER);
            }


            string statType = modifier.type.ToString();
            // Non-negative values get a leading plus and percentage modifiers a trailing percent
            // sign. For example, 5 from a percentage modifier becomes "+5%", and -3 stays "-3".
            string valueText = modifier.GetValue().ToString();
            if (modifier.GetValue() >= 0)
                valueText = "+" + valueText;

            if (modifier is PercentageStatModifier)
                valueText += "%";

            var sprite = WidgetHelpers.GetStatIcon(modifier.type.ToString(), assetProvider);
            Color valueColor = statBetterColor;
            bool isGreater = true;

            // Compares against every modifier of the selected slot's ring, meaning its Modifiers
            // plus its mainModifier. An empty slot leaves the list empty, so every stat reads as
            // better unless its value is negative.
            ItemRing current = ringSlots[slotId].GetRing();
            List<StatModifier> modifiers = new List<StatModifier>();
            if (current != null)
            {
                modifiers = new List<StatModifier>(current.Modifiers);
                modifiers.Add(current.mainModifier);
            }


            // If the slot ring has the same stat type more than once, each match is checked in
            // turn, and a later match can overwrite an earlier result.
            for (int i = 0; i < modifiers.Count; i++)
            {
                if (modifiers[i].type == modifier.type)
                {
                    // For example, candidate ATK +10 against slot ATK +10 is EQUAL, against slot
                    // ATK +12 it is WORSE, and against +8 neither branch runs, so it stays BETTER.
                    if (modifiers[i].GetValue() == modifier.GetValue())
                    {
                        valueColor = statEqualColor;
                        isGreater = false;
                        if (typeStat == TYPE_STAT_WIDGET.SET_BETTER_WORSE)
                            statsToImprove[modifier.type.ToString()] = STAT_IMPROVE.EQUAL;

                    }

                    if (modifiers[i].GetValue() > modifier.GetValue())
                    {
                        valueColor = statWorseColor;
                        isGreater = false;
                        if (typeStat == TYPE_STAT_WIDGET.SET_BETTER_WORSE)
                            statsToImprove[modifier.type.ToString()] = STAT_IMPROVE.WORSE;
                    }
                }
            }

            // A negative value that no match marked as equal or worse is still shown as worse,
            // e.g. -4 DEF against an empty slot.
            if (isGreater && modifier.GetValue() < 0)
            {
                valueColor = statWorseColor;
                if (typeStat == TYPE_STAT_WIDGET.SET_BETTER_WORSE)
                    statsToImprove[modifier.type.ToString()] = STAT_IMPROVE.WORSE;
            }

            // Only MAIN_STAT rows pass the stored comparison to the widget; every other row passes
            // EQUAL.
            if (typeStat == TYPE_STAT_WIDGET.MAIN_STAT)
            {
                if (statsToImprove.ContainsKey(modifier.type.ToString()))
                    widget.SetStat(statType, valueText, sprite, valueColor, statsToImprove[modifier.type.ToString()]);
                else
                    widget.SetStat(statType, valueText, sprite, valueColor, STAT_IMPROVE.EQUAL);

            }
            else
                widget.SetStat(statType, valueText, sprite, valueColor, STAT_IMPROVE.EQUAL);

        }

        /// <summary>
        /// Switches the visible tab. It fades the old tab image to 0.75 alpha and the new one to
        /// full, animates both sizes, clears the candidate and refills the scroll. Clicks are
        /// ignored in sell mode, which keeps ringsToSell drawn from the tab that was open when
        /// selling started.
        /// </summary>
        public void OnTabClick(int tabIndex)
        {
            if (sellMode)
                return;
            AudioCollection._instance.Play("ui_click");

            //Color anterior
            tabs[currentTab].Find("TabImage").GetComponent<Image>().DOFade(0.75f, 0.15f);
            tabs[tabIndex].Find("TabImage").GetComponent<Image>().DOFade(1f, 0.15f);

            StartCoroutine(ChangeSize(currentTab, normalSizeX, normalSizeY));
            StartCoroutine(ChangeSize(tabIndex, bigSizeX, bigSizeY));
            currentTab = tabIndex;
            // The candidate index refers to the old tab's contents, so it is deselected and reset
            // before the refresh.
            if (currentWidgetSelected != -1)
                ringsWidgets[currentWidgetSelected].SelectRing(false);
            currentWidgetSelected = -1;
            canditateBackground.enabled = false;
            equiButton.SetActive(false);
            RefreshRingsTab();
        }

        /// <summary>
        /// Lerps a tab's sizeDelta from its current rect size to the target, one step per end of
        /// frame. The rate of 6.666 per second makes the animation last about 0.15 seconds, the
        /// same as the fade in OnTabClick. The final assignment snaps to the exact size, because
        /// the loop stops before t reaches 1.
        /// </summary>
        private IEnumerator ChangeSize(int index, int width, int height)
        {
            yield return new WaitForEndOfFrame();
            float currentTime = 0;
            // Starts from the current rect size, so a tab clicked mid-animation continues from
            // where it is.
            Vector2 initial = new Vector2(tabs[index].rect.width, tabs[index].rect.height);
            Vector2 final = new Vector2(width, height);
            while (currentTime < 1)
            {
                tabs[index].sizeDelta = Vector2.Lerp(initial, final, currentTime);
                currentTime += Time.deltaTime * (6.666f);
                yield return new WaitForEndOfFrame();
            }

            tabs[index].sizeDelta = final;
        }

        /// <summary>
        /// Equips the candidate. If the selected slot already has a ring and some slot is empty,
        /// the lowest-index empty slot is used instead, so the existing ring is not replaced.
        /// Otherwise the selected slot is filled, or its ring is replaced.
        /// </summary>
        public void OnEquipButtonClicked()
        {
            suggestOtherSlot = -1;

            //Primero comprobamos si estamos modificando un anillo o viendo un hueco vacio.
            ItemRing currentEquipedRing = ringSlots[slotId].GetRing();
            if (currentEquipedRing != null)
            {
                //Aqui recorrems los slots y si hay alguno vacio equipamos ahí en lugar de reemplazar ese anillo.
                for (int i = 0; i < 3; i++)
                {
                    if (ringSlots[i].GetRing() == null)
                    {
                        suggestOtherSlot = i;
                        break;
                    }
                }
            }
            if (suggestOtherSlot == -1)
            {
                DoEquip();
            }
            else
            {
                AskEquipInOtherSlot();
            }

        }

        /// <summary>
        /// Proceeds directly to ChangeSlotAndEquip.
        /// </summary>
        private void AskEquipInOtherSlot()
        {
            ChangeSlotAndEquip();
        }

        /// <summary>
        /// OnSlotSelected moves slotId to the suggested slot and recompares the candidate before
        /// DoEquip uses slotId.
        /// </summary>
        private void ChangeSlotAndEquip()
        {
            if (suggestOtherSlot != -1)
                OnSlotSelected(suggestOtherSlot);
            DoEquip();
        }

        /// <summary>
        /// Unequips any ring in slotId from the character, equips the candidate, moves the
        /// candidate's item from the rings inventory to equipped position slotId, then updates the
        /// slot widget, board and stats and runs the full refresh. It requires
        /// currentWidgetSelected to point at a candidate.
        /// </summary>
        private void DoEquip()
        {
            AudioCollection._instance.Play("ui_click");
            //Si había un anillo anteriormente, se desequipa
            ItemRing currentEquipedRing = ringSlots[slotId].GetRing();
            if (currentEquipedRing != null)
            {
                character.UnEquipitem(currentEquipedRing);
                // Analytics event names append the ring's tab id, e.g. "RINGS:UNEQUIP:ATK".
                analyticsProvider.SendEvent(new DesignEvent("RINGS:UNEQUIP:" +
                        ringSlots[slotId].GetRing().Template.tab_id));
            }

            ItemRing nextRing = ringsWidgets[currentWidgetSelected].GetRing();

            //Primero equipamos y actualizamos los datos de los stats, acotamos los anillos modificados y movemos, actualizamos ese anillo

            character.EquipItem(nextRing);
            analyticsProvider.SendEvent(new DesignEvent("RINGS:EQUIP:" +
                    nextRing.Template.tab_id));

            #region Move rings
            string id = allRingsInventory.Id;
            // The source position is looked up in the rings inventory's data by item Id, because
            // the scroll index is not an inventory position.
            int position = allRingsInventory.Data.GetSlotByItemId(ringsWidgets[currentWidgetSelected].GetRing().Id).position;

            string id2 = equipedRingsInventory.Id;
            int position2 = slotId;
            itemSystem.Move(id, position, id2, position2);
            #endregion

            ringSlots[slotId].SetRing(nextRing, assetProvider, slotId, OnSlotSelected);
            boardWidget.AddRing(slotId, nextRing);
            // currentWidgetSelected is reset after its last use above. RefreshMainStats(true) then
            // shows the new ring's stats with the results recorded while it was a candidate.
            currentWidgetSelected = -1;
            RefreshMainStats(true);

            for (int i = 0; i < candidateStats.Count; i++)
            {
                candidateStats[i].gameObject.SetActive(false);
            }
            canditateBackground.enabled = false;
            equiButton.SetActive(false);

            //refresh rings
            RefreshEquipedRings();
            // Rebuilding the lists after the move takes the equipped ring out of its stored tab
            // list and counts it as equipped instead.
            RefreshUnequippedRings();

            //Refresh scroll
            RefreshRingsTab();
        }

        /// <summary>
        /// Unequips the selected slot's ring and moves it to the first free position in the rings
        /// inventory. Nothing happens when the slot is empty or CanStoreItem refuses the ring.
        /// </summary>
        public void OnRemoveButtonClicked()
        {
            AudioCollection._instance.Play("ui_click");
            //Aqui comprobamos si hay anillo, si hay, hueco en el inventario y lo movemos y desequipamos
            ItemRing currentEquipedRing = ringSlots[slotId].GetRing();
            if (currentEquipedRing != null)
            {
                // CanStoreItem is checked before any change, so a refusal leaves the character,
                // board and slot untouched.
                if (allRingsInventory.CanStoreItem(currentEquipedRing))
                {
                    boardWidget.AddRing(slotId, null);
                    character.UnEquipitem(currentEquipedRing);

                    analyticsProvider.SendEvent(new DesignEvent("RINGS:UNEQUIP:" +
                        currentEquipedRing.Template.tab_id));
                    //Move from equiped inventory to all rings inventory

                    string id2 = equipedRingsInventory.Id;
                    int position2 = slotId;

                    string id = allRingsInventory.Id;
                    //Buscamos el slot libre, no podemos hacer uso de GetSlots porque no nos devuelve los free slot, metodo de inventory
                    int nextPosition = -1;
                    // Scans positions from 0 for the first one that is valid for this ring and
                    // empty. For example, with positions 0 and 1 taken and 2 free, nextPosition
                    // becomes 2; it stays -1 if no position qualifies.
                    for (int j = 0; j < allRingsInventory.Size; j++)
                    {
                        if (allRingsInventory.IsValidSlot(j, currentEquipedRing))
                        {
                            if (allRingsInventory.GetItemBySlotPosition(j) == null)
                            {
                                nextPosition = j;
                                break;
                            }
                        }
                    }
                    if (nextPosition != -1)
                    {
                        itemSystem.Move(id2, position2, id, nextPosition);

                        ringSlots[slotId].SetRing(null, assetProvider, slotId, OnSlotSelected);
                        boardWidget.AddRing(slotId, null);
                        RefreshMainStats();

                        // RefreshRings also turns off the loading overlay and plays a sound; the
                        // sell path uses the same step.
                        RefreshRings();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the top panel for the selected slot with stat rows, name, level, rarity stars,
        /// upgrade cost and upgrade buttons, or clears them when the slot is empty. With
        /// newRingEquipped set, the rows use MAIN_STAT and show the comparison stored in
        /// statsToImprove.
        /// </summary>
        private void RefreshMainStats(bool newRingEquipped = false)
        {
            var ring = ringSlots[slotId].GetRing();
            if (ring != null)
            {
                StatModifier modifier = ring.mainModifier;
                TYPE_STAT_WIDGET typeStat = TYPE_STAT_WIDGET.NORMAL;
                if (newRingEquipped)
                    typeStat = TYPE_STAT_WIDGET.MAIN_STAT;
                // Row 0 is the main modifier and rows from 1 are the secondary ones, the same
                // layout as the candidate rows.
                InitializeStatWidget(modifier, equipedStats[0], typeStat);

                for (int i = 0; i < ring.secondaryModifiers.Count; i++)
                {
                    modifier = ring.secondaryModifiers[i];
                    InitializeStatWidget(modifier, equipedStats[i + 1], typeStat);
                }

                for (int i = ring.secondaryModifiers.Count + 1; i < equipedStats.Count; i++)
                {
                    equipedStats[i].gameObject.SetActive(false);
                }

                //Rellenamos el widget superior
                slotRingName.text = LanguageWrapper.Get(ring.DescriptionKey, LanguageSheetType.ITEMS);
                slotRingLevel.text = ring.Level.ToString();
                slotRingLevel.transform.parent.gameObject.SetActive(true);

                // Stars up to the template rarity are lit. For example, rarity 3 with five star
                // objects lights the first three.
                for (int i = 0; i < stars.Count; i++)
                {
                    if (i < ring.Template.rarity)
                        stars[i].SetActive(true);
                    else
                        stars[i].SetActive(false);
                }

                // Both gold labels get the same cost for the ring's current level.
                goldAmountText1.text = ring.GetCurrenImprovingCostValue().ToResource().ToString();
                goldAmountText2.text = ring.GetCurrenImprovingCostValue().ToResource().ToString();

                // The ring is at max level once Level reaches the last index of ImprovingCosts.
                // For example, with 5 costs, level 4 or above hides the upgrade buttons.
                bool ringMaxLevel = ring.Level >= ring.ImprovingCosts.Count - 1;
                for (int i = 0; i < upgradeButtons.Count; i++)
                {
                    upgradeButtons[i].SetActive(!ringMaxLevel);
                }
            }
            else
            {
                slotRingName.text = string.Empty;
                slotRingLevel.text = string.Empty;
                slotRingLevel.transform.parent.gameObject.SetActive(false);
                for (int i = 0; i < stars.Count; i++)
                {
                    stars[i].SetActive(false);
                }
                for (int i = 0; i < equipedStats.Count; i++)
                {
                    equipedStats[i].gameObject.SetActive(false);
                }
            }

            // Button visibility follows whether the slot holds a ring, so it is updated after
            // every stat refresh.
            ActiveButtonsByResolution();
        }

        /// <summary>
        /// Switches the edited slot when a different slot is tapped. It moves the highlight,
        /// redraws the main stats and, if a candidate is selected, recomputes the candidate's
        /// comparison against the new slot's ring. Tapping the current slot only plays the click
        /// sound.
        /// </summary>
        private void OnSlotSelected(int slotNumber)
        {
            AudioCollection._instance.Play("ui_click");
            if (slotNumber != slotId)
            {
                ringSlots[slotId].SelectRing(false);
                ringSlots[slotNumber].SelectRing(true);
                slotId = slotNumber;
                RefreshMainStats();

                //Comprobamos si hay algún widget seleccionado
                ItemRing nextRing = null;
                if (currentWidgetSelected != -1)
                {
                    nextRing = ringsWidgets[currentWidgetSelected].GetRing();
                }
                if (nextRing != null)
                {
                    StatModifier modifier = nextRing.mainModifier;

                    // The comparison is reset because the baseline ring has changed.
                    statsToImprove = new Dictionary<string, STAT_IMPROVE>();
                    InitializeStatWidget(modifier, candidateStats[0], TYPE_STAT_WIDGET.SET_BETTER_WORSE);

                    for (int i = 0; i < nextRing.secondaryModifiers.Count; i++)
                    {
                        modifier = nextRing.secondaryModifiers[i];
                        InitializeStatWidget(modifier, candidateStats[i + 1], TYPE_STAT_WIDGET.SET_BETTER_WORSE);
                    }

                    for (int i = nextRing.secondaryModifiers.Count + 1; i < candidateStats.Count; i++)
                    {
                        candidateStats[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the first button group when the selected slot holds a ring and hides both groups
        /// otherwise; the second group is hidden in both cases.
        /// </summary>
        private void ActiveButtonsByResolution()
        {

            float aspect = ConfigGeneral.aspectRatio;
            float aspect169 = 16f / 9f;
            if (ringSlots[slotId].GetRing() != null)
            {
                buttonsResolution1.SetActive(true);
                buttonsResolution2.SetActive(false);
            }
            else
            {
                buttonsResolution1.SetActive(false);
                buttonsResolution2.SetActive(false);
            }
        }

        /// <summary>
        /// Gives every tab an empty ring list when resources are freed, keeping the keys, so ring
        /// items are not held between openings.
        /// </summary>
        public override void FreeResources()
        {
            base.FreeResources();
            for (int i = 0; i < TABS_IDS.Count; i++)
            {
                if (!availableRings.ContainsKey(TABS_IDS[i]))
                {
                    availableRings.Add(TABS_IDS[i], new List<ItemRing>());
                }
                else
                {
                    availableRings[TABS_IDS[i]] = new List<ItemRing>();
                }
            }


        }

        /// <summary>
        /// Enters sell mode only when the current tab has stored rings; equipped rings of the tab
        /// do not count toward this check. It starts a new empty ringsToSell and darkens every
        /// other tab.
        /// </summary>
        public void OnSellButtonClicked()
        {
            if (availableRings[TABS_IDS[currentTab]].Count <= 0)
                return;
            AudioCollection._instance.Play("ui_click");

            sellMode = true;
            blackFilter.SetActive(true);
            ringsToSell = new List<RingCompleteWidget>();

            sellButton.SetActive(false);
            cancelSellButton.SetActive(true);
            confirmSellButton.SetActive(true);

            // Tab parts are found by the child names "TabImage" and "RingsNameText", so the tab
            // objects need that hierarchy.
            for (int i = 0; i < tabs.Count; i++)
            {
                if (i != currentTab)
                {
                    tabs[i].Find("TabImage").GetComponent<Image>().color = tabDarkColor;
                    tabs[i].Find("TabImage").Find("RingsNameText").GetComponent<TextMeshProUGUI>().color = tabTextDarkColor;
                }
            }


        }

        /// <summary>
        /// Leaves sell mode, clears the sell marks on the chosen widgets and restores the tab
        /// colors. ringsToSell itself is kept until the next OnSellButtonClicked replaces it.
        /// </summary>
        public void OnCancelSellClicked()
        {
            AudioCollection._instance.Play("ui_click");

            sellMode = false;
            blackFilter.SetActive(false);
            for (int i = 0; i < ringsToSell.Count; i++)
            {
                ringsToSell[i].SelectToSell(false);
            }
            sellButton.SetActive(true);
            cancelSellButton.SetActive(false);
            confirmSellButton.SetActive(false);

            for (int i = 0; i < tabs.Count; i++)
            {
                if (i != currentTab)
                {
                    tabs[i].Find("TabImage").GetComponent<Image>().color = tabOriginalColor;
                    tabs[i].Find("TabImage").Find("RingsNameText").GetComponent<TextMeshProUGUI>().color = tabTextOriginalColor;
                }
            }
        }

        /// <summary>
        /// Sums the template SellPrice of the chosen rings and asks for confirmation; for example,
        /// rings worth 100 and 250 give 350 in the formatted message. Confirming calls
        /// OnSellConfirmClicked, and with nothing chosen nothing happens.
        /// </summary>
        public void OnSellOKClicked()
        {
            AudioCollection._instance.Play("ui_click");

            if (ringsToSell.Count > 0)
            {
                //Mostraremos una alerta indicando el total de oro que se obtendría por venderlo
                // y dando la opción de aceptar o cancelar
                int goldTotal = 0;
                for (int i = 0; i < ringsToSell.Count; i++)
                {
                    goldTotal += ringsToSell[i].GetRing().Template.SellPrice;
                }
                string title = LanguageWrapper.Get("ME_CONFIRMATION_SELL_RINGS_TITLE", LanguageSheetType.MESSAGES);
                string text = string.Format(LanguageWrapper.Get("ME_CONFIRMATION_SELL_RINGS", LanguageSheetType.MESSAGES), goldTotal);
                MenuProvider.EnablePopup(title, text, OnSellConfirmClicked, null);

            }
        }

        /// <summary>
        /// Sells the chosen rings in up to two batches, grouped by the inventory that holds them.
        /// Equipped rings are first unequipped from the character and cleared from their slot
        /// widget and board.
        /// </summary>
        public void OnSellConfirmClicked()
        {
            AudioCollection._instance.Play("ui_click");

            // An empty selection falls through to OnCancelSellClicked to leave sell mode.
            if (ringsToSell.Count > 0)
            {
                //Ponemos los centellitos unos segundos
                sellParticles.Play();

                //Actualizamos los datos de gold y de los anillos spresentes
                List<string> equpipedRings = new List<string>();
                List<string> unequpipedRings = new List<string>();

                for (int i = 0; i < ringsToSell.Count; i++)
                {
                    analyticsProvider.SendEvent(new DesignEvent("RINGS:SELL:" +
                        ringsToSell[i].GetRing().Template.tab_id));
                    if (ringsToSell[i].IsEquipped())
                    {
                        //Hay que quitarlo de la cuenta
                        ItemRing soldRing = ringsToSell[i].GetRing();
                        // The slot is found by item Id, because a sold equipped ring may sit in a
                        // slot other than slotId.
                        int soldSlot = ringSlots.FindIndex(s => s.GetRing() != null && s.GetRing().Id == soldRing.Id);
                        character.UnEquipitem(soldRing);
                        analyticsProvider.SendEvent(new DesignEvent("RINGS:UNEQUIP:" +
                        soldRing.Template.tab_id));
                        //Quitamos la referencia de su matriz
                        ringSlots[soldSlot].SetRing(null, assetProvider, soldSlot, OnSlotSelected);
                        boardWidget.AddRing(soldSlot, null);
                        RefreshMainStats();
                        // The Id is still read from the scroll widget, which keeps its ring after
                        // the slot widget is cleared.
                        equpipedRings.Add(ringsToSell[i].GetRing().Id);
                    }
                    else
                    {
                        unequpipedRings.Add(ringsToSell[i].GetRing().Id);
                    }
                }
                // Each batch is given RefreshRings as its completion callback.
                if (equpipedRings.Count > 0)
                {
                    ringItemSystem.SellRing(equpipedRings, equipedRingsInventory,
                        RefreshRings);
                }
                if (unequpipedRings.Count > 0)
                {
                    ringItemSystem.SellRing(unequpipedRings, allRingsInventory,
                        RefreshRings);
                }
                sellMode = false;
                blackFilter.SetActive(false);
                sellButton.SetActive(true);
                cancelSellButton.SetActive(false);
                confirmSellButton.SetActive(false);
                // RefreshRings turns off the loading overlay switched on here.
                MenuProvider.LoadingOn();
                for (int i = 0; i < tabs.Count; i++)
                {
                    if (i != currentTab)
                    {
                        tabs[i].Find("TabImage").GetComponent<Image>().color = tabOriginalColor;
                        tabs[i].Find("TabImage").Find("RingsNameText").GetComponent<TextMeshProUGUI>().color = tabTextOriginalColor;
                    }
                }
            }
            else
                OnCancelSellClicked();
        }

        /// <summary>
        /// Shared completion step after removing or selling. It clears the candidate panel and
        /// reruns the equipped, unequipped and tab refreshes in that order.
        /// </summary>
        private void RefreshRings()
        {
            MenuProvider.LoadingOff();
            AudioCollection._instance.Play("castle_destroy");

            currentWidgetSelected = -1;
            for (int i = 0; i < candidateStats.Count; i++)
            {
                candidateStats[i].gameObject.SetActive(false);
            }
            canditateBackground.enabled = false;
            equiButton.SetActive(false);

            RefreshEquipedRings();
            RefreshUnequippedRings();
            RefreshRingsTab();
        }

        /// <summary>
        /// Keeps at most one bonus modifier applied to the character, stored in RingsBonus. A new
        /// modifier of the same type as the current one is ignored, whatever its value; otherwise
        /// the old bonus is removed from its stat, the new one is applied to its stat, and
        /// RingsBonus is replaced. Passing null removes the current bonus.
        /// </summary>
        public void ApplyGlifoModifier(StatModifier modifier)
        {
            StatModifier oldBonus = character.RingsBonus;

            if (oldBonus != null)
            {
                if (modifier != null && oldBonus.type == modifier.type)
                    return;

                oldBonus.UnApplyFrom(character.GetStat(oldBonus.type));
            }

            if (modifier != null)
            {
                modifier.ApplyTo(character.GetStat(modifier.type));
            }
            character.RingsBonus = modifier;
        }

        /// <summary>
        /// Opens the improvement popup for the selected slot's ring, handing it the equipped
        /// inventory, the slot index and the character.
        /// </summary>
        public void OnImproveButtonClicked()
        {
            AudioCollection._instance.Play("ui_click");

            var popup = MenuProvider.GetMenu<ImproveRingPopupUI>(TYPE_MENU.ImproveRingPopupUI);
            popup.Setup(ringSlots[slotId].GetRing(), equipedRingsInventory, slotId, character);
            MenuProvider.GoNextMenu(popup);
        }

        /// <summary>
        /// Plays the shine on each tab whose stored rings include one at the given inventory
        /// Position. Each tab plays at most once, because the inner loop stops at the first match.
        /// </summary>
        public void ShineIfTabContainsRingposition(int position)
        {
            for (int i = 0; i < TABS_IDS.Count; i++)
            {
                if (availableRings.ContainsKey(TABS_IDS[i]))
                {
                    List<ItemRing> rings = availableRings[TABS_IDS[i]];
                    for (int j = 0; j < rings.Count; j++)
                    {
                        if (rings[j].Position == position)
                        {
                            tabsShine[i].Play();
                            break;
                        }
                    }
                }

            }
        }

        #region MenuBlocking
        /// <summary>
        /// Overridden with no body, so blocking and unblocking change nothing in this menu.
        /// </summary>
        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        #endregion

        /// <summary>
        /// Restores the previous menu and the slot and character ids; data of any other type is
        /// ignored.
        /// </summary>
        public override void SetData(BaseMenuData _data)
        {
            if (_data is RingsMenuData data)
            {
                lastMenu = data.menu;
                Setup(data.slotId, data.characterId);
            }
        }

        /// <summary>
        /// Captures the same three values SetData reads back, so the menu can be rebuilt in the
        /// same state.
        /// </summary>
        public override BaseMenuData GetData()
        {
            return new RingsMenuData()
            {
                menu = lastMenu,
                slotId = slotId,
                characterId = characterId
            };
        }
    }

}
