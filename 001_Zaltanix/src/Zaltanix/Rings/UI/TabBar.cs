/*
 * Wraps a TabGroup and fades a bar image to the selected tab's color. Init runs once, subscribes
 * OnClickTab and opens tab 0. OpenTab runs Init first when needed, and Dispose resets it.
 */
namespace Zaltanix.Rings.UI{

  using System;
  using UnityEngine;
  using UnityEngine.UI;
  using DG.Tweening;

  /// <summary>
  /// Tab bar contains the logic of tab menu
  /// </summary>
  public class TabBar : MonoBehaviour, IDisposable
  {
    [SerializeField] TabGroup tabGroup;
    [SerializeField] Image tabBarImage;

    bool initialized;

    public void Init()
    {
      if(initialized)
        return;

      tabGroup.Init();

      tabBarImage.color = tabGroup.CurrentTabSelected.Color;

      tabGroup.OnClickTabCallback += OnClickTab;

      // Set before OpenTab(0) so that OpenTab does not call Init again.
      initialized = true;

      OpenTab(0);
    }

    public void OpenTab(int index)
    {
      if(!initialized)
        Init();

      tabGroup.OpenTab(index, false);
    }

    void OnClickTab(ITab tab)
    {
      tabBarImage.DOColor(tab.Color, tab.TransitionTime);
    }

    public void AddListener(Action<ITab> action)
    {
      tabGroup.OnClickTabCallback += action;  
    }

    public void RemoveListener(Action<ITab> action)
    {
      tabGroup.OnClickTabCallback -= action;
    }

    #region Dispose
    public void Dispose()
    {
      initialized = false;

      tabGroup.OnClickTabCallback = null;
      tabGroup.Dispose();
    }
    #endregion
  }
}
