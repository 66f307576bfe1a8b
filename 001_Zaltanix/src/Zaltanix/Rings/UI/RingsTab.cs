/*
 * A colored tab button in a TabGroup: a click passes the tab to TabGroupCallBack, and the group
 * then calls SetSelected on it and SedDeselected on the others. Awake caches the button and child
 * images, so Init, which wires the click, must run after Awake. Selecting the tab recolors it,
 * grows it with a DOTween scale and switches the shop menu to this tab's section, merchant and
 * Index.
 */
namespace Zaltanix.Rings.UI{
  using System;
  using DG.Tweening;
  using UnityEngine;
  using UnityEngine.UI;

  [Serializable]
  [RequireComponent(typeof(Button))]
  public class RingsTab : MonoBehaviour, ITab
  {
    [SerializeField] Color color;

    [SerializeField] Color disabledColor;

    [SerializeField] Vector3 smallSize;
    [SerializeField] Vector3 bigSize;

    [SerializeField] float transitionTime;

    public ShopSectionWidgetData.SHOP_SECTION section;
    [SerializeField] string merchantID;

    [SerializeField] ShopMenuUI shopMenu;

    Button button;
    Image[] images;

    void Awake()
    {
      button = GetComponent<Button>();
      images = GetComponentsInChildren<Image>();
      SetColor(color);
    }

    void SetColor(Color color)
    {
      foreach(var image in images)
      {
        image.color = color;
      }
    }

    public int Index { get; set; }

    public TabGroup TabGroup { get; set; }
    public Action<ITab> TabGroupCallBack { get; set; }

    public Color Color
    {
      get
      {
        return color;
      }
    }

    public void Init()
    {
      button.onClick.AddListener(OnClick);
    }

    public float TransitionTime
    {
      get
      {
        return transitionTime;
      }
    }

    public void OnClick()
    {
      if(this.TabGroupCallBack != null)
        this.TabGroupCallBack(this);
    }

    public void SetSelected()
    {
      SetColor(color);
      // Moved last among its siblings so the enlarged tab draws over its neighbours.
      transform.SetAsLastSibling();
      transform.DOScale(bigSize, transitionTime);

      shopMenu.SetCurrentSection(section, merchantID, Index);
      shopMenu.ResetScroll();
    }

    public void SedDeselected()
    {
      SetColor(disabledColor);
      transform.DOScale(smallSize, transitionTime);
    }

    public void SedDisabled()
    {

    }

    public void SetEnabled()
    {

    }

    /// <summary>
    /// Deselects the tab, drops the group callback and unhooks the click, so a later Init does not
    /// add a second listener.
    /// </summary>
    public void Dispose()
    {
      SedDeselected();
      TabGroupCallBack = null;
      GetComponent<Button>().onClick.RemoveListener(OnClick);
    }
  }
}
