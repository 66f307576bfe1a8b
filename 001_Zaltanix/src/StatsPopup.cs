/*
 * Drives a localized stats popup that lists StatEntry rows. Awake replaces the serialized entries
 * with the StatEntry components under this object. Initialize fills the title and two description
 * labels from the BUILDER sheet. Setup highlights each row whose GameObject name contains the
 * given stat and moves the scrollbar toward it. Blocking and unblocking the menu do nothing.
 */
using Zaltanix.Rings.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsPopup : BasePopupUI
{
    #region SERIALIZEFIELDS
    [SerializeField] private StatEntry[] entries;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] TMP_Text titleLabel;
    [SerializeField] string titleKey;
    [SerializeField] TMP_Text descriptionOne;
    [SerializeField] string descriptionOneKey;
    [SerializeField] TMP_Text descriptionTwo;
    [SerializeField] string descriptionTwoKey;
    #endregion

    private void Awake()
    {
        // By default only active children are found, in hierarchy order, and Setup's index follows
        // that order.
        entries = this.GetComponentsInChildren<StatEntry>();
    }
    #region PUBLIC

    public override void Initialize()
    {
        base.Initialize();
        titleLabel.text = LanguageWrapper.Get(titleKey, LanguageSheetType.BUILDER);
        descriptionOne.text = LanguageWrapper.Get(descriptionOneKey, LanguageSheetType.BUILDER);
        descriptionTwo.text = LanguageWrapper.Get(descriptionTwoKey, LanguageSheetType.BUILDER);
    }

    public void Setup(String selectedStat)
    {
        // A float, so the scrollbar division below is not integer division.
        float index = 0;
        foreach (StatEntry entry in entries)
        {            
            // This is a case-insensitive substring match on the GameObject name, not on StatName.
            // Every matching row is highlighted, and the last match decides the scroll value.
            if (entry.name.ToLower().Contains(selectedStat.ToLower()))
            {
                entry.SetSelected();

                // The first row gives (n - 0) / n = 1; with 4 entries the row at index 1 gives (4
                // - 1) / 4 = 0.75.
                scrollBar.value = (entries.Length - index) / entries.Length;
                Canvas.ForceUpdateCanvases();
            }
            else
            {
                entry.SetNotSelected();
            }
            index++;
        }        
    }
#endregion

#region OVERRIDES
    protected override void BlockingMenu()
    {
        //Empty because we dont need to block anything
    }

    protected override void UnBlockingMenu()
    {
        //Empty because we dont need to block anything
    }
    #endregion
}
