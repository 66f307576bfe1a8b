/*
 * Pops a speech bubble with shop tips. While enabled, it listens to the tab bar and runs a
 * coroutine that shows a tip from ConfigGeneral every 12 seconds and animates the bubble. Clicking
 * a tab shows that tab's message at once and restarts the 12-second wait; disabling stops the
 * tweens, the coroutine and the listener.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class BubbleController : MonoBehaviour
    {
        [SerializeField]
        public TabBar bar;

        [SerializeField]
        TMP_Text text = null;

        [SerializeField]
        GameObject bubble = null;

        /// <summary>
        /// Keeps a second tip loop from starting while one waits; it is cleared before every
        /// restart.
        /// </summary>
        bool waiting;
	
        void Awake()
        {
            // The bubble is always this object, whatever the inspector set.
            bubble = this.gameObject;
        }

        void OnEnable()
        {
            StopAllCoroutines();
            waiting = false;
            bar.AddListener(OnTabClicked);
            RestartWaitCorutine();
        }

        void OnTabClicked(ITab _tab)
        {
            RingsTab tab = (RingsTab)_tab;
            RestartWaitCorutine();
            Debug.Log(_tab.ToString());
            // The key comes from the tab object's name, so a tab named Gems reads ME_SHOP_GEMS.
            text.text = LanguageWrapper.Get("ME_SHOP_" + tab.gameObject.name.ToUpper(), LanguageSheetType.MESSAGES);
            AnimateBubble();
        }

        IEnumerator WaitToShowTip()
        {
            if (!waiting)
            {
                waiting = true;
                yield return new WaitForSeconds(12f);
                text.text = ConfigGeneral.GetShopTip();
                AnimateBubble();
                waiting = false;
                StartCoroutine(WaitToShowTip());
            }
        }

        void AnimateBubble()
        {
            // Kills running scale tweens, snaps to half size, overshoots to 1.2 by 1.3 over 0.3 s,
            // then settles to 1 over 0.3 s.
            bubble.transform.DOKill();
            bubble.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0).OnComplete(() => {
               bubble.transform.DOScale(new Vector3(1.2f, 1.3f, 1f), 0.3f).SetEase(Ease.OutFlash).OnComplete(() =>
               {
                   bubble.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
               });
            });
            
        }

        void RestartWaitCorutine()
        {
            waiting = false;
            StopAllCoroutines();
            StartCoroutine(WaitToShowTip());
        }

        void OnDisable()
        {
            bubble.transform.DOKill();
            StopAllCoroutines();
            bar.RemoveListener(OnTabClicked);
        }
	
    }
}
