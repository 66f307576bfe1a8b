/*
 * Keeps one selected tab among a serialized list of RingsTab. Init numbers the tabs by list
 * position, points their callbacks at ClickedOnTab and selects the first one, so the list must not
 * be empty. Clicking the current tab is ignored. Otherwise that tab, or one opened by index, is
 * selected, all others are deselected and OnClickTabCallback runs.
 */
namespace Zaltanix.Rings.UI{
  using System;
  using System.Linq;
  using System.Collections.Generic;
  using UnityEngine;
  using DG.Tweening;
  using UnityEngine.UI;

  public class TabGroup : MonoBehaviour, IDisposable
  {
    [SerializeField] List<RingsTab> tabs;

    public ITab CurrentTabSelected
    {
      get;
      set;
    }

    public Action<ITab> OnClickTabCallback
    {
      get;
      set;
    }

    #region TABS
    public void Init()
    {
      int i = 0;
      foreach(var tab in tabs)
      {
        tab.Init();
        tab.Index = i++;
        tab.TabGroup = this;
        tab.TabGroupCallBack = ClickedOnTab;
        tab.SedDeselected();
      }
      this.CurrentTabSelected = tabs[0];
      this.CurrentTabSelected.SetSelected();
    }

    /// <summary>
    /// Skips the same-tab check and the click sound; an index past the list is logged and ignored.
    /// </summary>
    internal void OpenTab(int index, bool playSound = true)
    {
      if(index < tabs.Count)
      {
        this.DoWorkOnClick(tabs[index]);
      }
      else
      {
        Debug.Log("#TabGroup#Tab index " + index + "out of bounds");
      }
    }

    void ClickedOnTab(ITab selectedTab)
    {
      if(selectedTab.Index == this.CurrentTabSelected.Index)
      {return;}

      AudioCollection._instance?.Play("ui_click");

      DoWorkOnClick(selectedTab);
    }

    private void DoWorkOnClick(ITab selectedTab)
    {
      this.CurrentTabSelected = selectedTab;
      // Tabs are matched by Index, so the indices from Init must be unique.
      var tabs = this.tabs.Where(tab => tab.Index != selectedTab.Index);
      selectedTab.SetSelected();

      foreach(var tab in tabs)
      {
        tab.SedDeselected();
      }

      if(this.OnClickTabCallback != null)
      {
        this.OnClickTabCallback(selectedTab);
      }
    }

    #region Dispose
    public void Dispose()
    {
      foreach(var tab in tabs)
      {
        this.OnClickTabCallback -= ClickedOnTab;
        tab.Dispose();
      }

      this.OnClickTabCallback = null;
    }
    #endregion

    #endregion
  }
}
