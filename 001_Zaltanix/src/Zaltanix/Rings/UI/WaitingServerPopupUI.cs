/*
 * A loading popup: StartMove starts a coroutine that rotates loadingImage by rotation every frame
 * without end, and FreeResources stops it before the base cleanup.
 */
namespace Zaltanix.Rings.UI
{
  using System.Collections;
  using System.Collections.Generic;
  using TMPro;
  using UnityEngine;
  using UnityEngine.UI;
  using Zenject;

  public class WaitingServerPopupUI : BasePopupUI
  {
    public Image loadingImage;
    public TMP_Text title;
    public Vector3 rotation;

    public void StartMove()
    {
      StartCoroutine(MoveLoading());
    }

    private IEnumerator MoveLoading()
    {
      while(true)
      {
        loadingImage.transform.Rotate(rotation);

        yield return null;
      }
    }

    public override void FreeResources()
    {
      StopAllCoroutines();
      base.FreeResources();
    }
  }
}
