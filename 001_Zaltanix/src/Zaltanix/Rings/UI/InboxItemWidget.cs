/*
 * Renders one inbox message as a list row and drives its reward icons, expiry countdown and claim
 * animation. InboxItemWidgetData carries the message, its loot array, the asset provider and three
 * callbacks that each receive the message id. Initialize stores that data, fills labels and
 * rewards through Refresh, and wires the button so that select and deselect wait for the pointer
 * to be released before calling back. InitCountDown must run after Initialize because it reads the
 * message expiration from the stored data. ClaimAnimation plays particles and sounds, then slides
 * and fades the row away, and Initialize undoes that slide and fade when the widget is initialised
 * again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;
using DG.Tweening;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Utils;
using Zaltanix.Core;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Core.Game.Base.Model.Inbox;

namespace Zaltanix.Rings.UI
{
    public class InboxItemWidgetData : BaseWidgetData
    {
        /// <summary>
        /// Set from message.body.loot in the constructor; each entry's json picks the icon and its
        /// value is the amount shown.
        /// </summary>
        public zaltanix.coreserver.calls.gachas.GachaPrizesModel[] rewards;
        public IAssetProvider assetProvider;
        public System.Action<string> selectCallback;
        public System.Action<string> deselectCallback;
        public System.Action<string> onTimeExpire;
        public bool newMessage;
        public Zaltanix.Core.Game.Base.Model.Inbox.Message message;

        /// <summary>
        /// message is dereferenced here, so a null message throws before any field is set.
        /// </summary>
        public InboxItemWidgetData(IAssetProvider assetProvider, Message message, bool newMessage, System.Action<string> selectCallback, System.Action<string> deselectCallback, System.Action<string> onTimeExpire)
        {
            this.message = message;
            this.rewards = message.body.loot;
            this.newMessage = newMessage;
            this.assetProvider = assetProvider;
            this.selectCallback = selectCallback;
            this.deselectCallback = deselectCallback;
            this.onTimeExpire = onTimeExpire;
        }
    }

    public class InboxItemWidget : BaseWidget
    {
        public Text titleLabel;
        public Text timeleftLabel;
        public Text fromLabel;
        public List<ResourceWidget> rewardWidgets;
        public List<ParticleSystem> rewardsParticles = new List<ParticleSystem>();
        public CountDown countDown;
        public CustomButton button;
        public GameObject newMessageIcon;
        public ParticleSystem barParticles;
        public RectTransform container;

        private Action<string> collectCallback;

        /// <summary>
        /// Explicit cast of baseData; reading it throws InvalidCastException if a different data
        /// type was passed to Initialize.
        /// </summary>
        private InboxItemWidgetData data
        {
            get { return (InboxItemWidgetData)baseData; }
            set { baseData = value; }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);

            Refresh();
            button.OnDeselectCallback = OnMessageDeselect;
            button.OnSelectCallback = OnMessageClick;

            newMessageIcon.gameObject.SetActive(this.data.newMessage);

            // The claim animation moves the container away and fades its CanvasGroup to 0; killing
            // running tweens and resetting position and alpha here makes a widget that already
            // played it visible again.
            container.DOKill();
            container.anchoredPosition = Vector2.zero;
            container.GetComponent<CanvasGroup>().DOKill();
            container.GetComponent<CanvasGroup>().alpha=1;

         
        }

        public override void Refresh()
        {
            titleLabel.text = data.message.title.GetText();
            fromLabel.text = LanguageWrapper.Get("BU_INBOX_FROM_TEXT", LanguageSheetType.BUILDER) + " " + data.message.from;
            timeleftLabel.text = string.Empty;

            int num = 0;
            // Rewards are packed into widgets in order, skipping "none" entries, until every
            // widget is used; e.g. loot [none, gold, fragment_ab] with four widgets fills widget 0
            // with gold and widget 1 with ab, and hides widgets 2 and 3.
            for (int i = 0; i < data.rewards.Length && num < rewardWidgets.Count; i++)
            {
                if (data.rewards[i].json != "none")
                {
                    Sprite sprite;
                    Vector2 vector = Vector2.one;
                    // The test is Contains, but Remove always drops the first nine characters, so
                    // "fragment_ab" becomes character id "ab", shown as a hexagon icon at 1.6
                    // scale; other entries use the default icon at scale 1.
                    if (data.rewards[i].json.Contains("fragment_"))
                    {
                        string text = data.rewards[i].json.Remove(0, "fragment_".Length);
                        sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(text, ConfigResources.TYPE_ICON.HEXAGON), false, CleanType.MENU);
                        vector = new Vector2(1.6f, 1.6f);
                    }
                    else
                    {
                        sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(data.rewards[i].json), false, CleanType.MENU);
                    }
                    rewardWidgets[num].Awake();
                    rewardWidgets[num].Initialize(new ResourceWidgetData(sprite, data.rewards[i].value, vector));
                    rewardWidgets[num].gameObject.SetActive(true);
                    num++;
                }
            }
            // Hides widgets left over from an earlier message that had more rewards.
            for (int j = num; j < rewardWidgets.Count; j++)
            {
                rewardWidgets[j].gameObject.SetActive(false);
            }
        }

        public void OnMessageClick()
        {
            // Unity cannot start a coroutine on an inactive object, so clicks on a hidden row are
            // ignored.
            if (gameObject.activeInHierarchy)
            {
                // Started by name, so renaming WaitInputOut breaks both this call and the one in
                // OnMessageDeselect.
                StartCoroutine("WaitInputOut", true);
            }
        }

        /// <summary>
        /// Polls once per frame until no touch is down and the left mouse button is up, so the
        /// callback fires only after the press ends; true selects and hides the new-message icon,
        /// false deselects.
        /// </summary>
        IEnumerator WaitInputOut(bool select)
        {
            while (Input.touchCount > 0 || Input.GetMouseButton(0))
            {
                yield return new WaitForEndOfFrame();
            }
            if (select)
            {
                if (data.selectCallback != null)
                {
                    data.selectCallback(data.message.id);
                }
                newMessageIcon.SetActive(false);
            }
            else if (data.deselectCallback != null)
            {
                data.deselectCallback(data.message.id);
            }
        }

        public void OnMessageDeselect()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine("WaitInputOut", false);
            }
        }

        public void InitCountDown(int serverTimeStamp)
        {
            if (data != null)
            {
                // Both values are seconds: expiration 1000 with server time 940 gives a 60-second
                // span.
                int expiration = data.message.expiration - serverTimeStamp; 
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, expiration);
                // Stop runs before Init so that a repeated call starts over from the new span.
                countDown.Stop();
                countDown.Init(timeSpan, RefreshCooldown, OnTimeExpire);
                countDown.StartCountDown();
            }
        }

        /// <summary>
        /// Tick callback passed to countDown.Init; rewrites the label with the remaining time each
        /// time it is called.
        /// </summary>
        private void RefreshCooldown(TimeSpan time)
        {
            timeleftLabel.text = time.ToUnits(-1, Zaltanix.ExtensionMethods.RingsMiscExtensions.TIME_UNIT.SECOND, Zaltanix.ExtensionMethods.RingsMiscExtensions.TIME_UNIT.DAY, true);
        }

        private void OnTimeExpire()
        {
            countDown.Stop();
            timeleftLabel.text = LanguageWrapper.Get("BU_INBOX_MESSAGE_EXPIRED", LanguageSheetType.BUILDER);
            if (data.onTimeExpire != null)
            {
                data.onTimeExpire(data.message.id);
            }

            // The inbox menu is refreshed only when it exists and is active in the hierarchy,
            // after the owner has been told which message expired.
            InboxMenuUI menu = MenuProvider.GetMenu<InboxMenuUI>(TYPE_MENU.InboxMenuUI);
            if (menu != null && menu.gameObject.activeInHierarchy)
            {
                menu.RefreshInbox();
            }
        }

        public void ClaimAnimation(System.Action onAnimationFinish)
        {
            StartCoroutine(DoClaimAnimation(onAnimationFinish));
        }

        IEnumerator DoClaimAnimation(System.Action onAnimationFinish = null)
        {
            // Random.Range with int bounds excludes the upper bound, so each reward plays one of
            // these two sounds, index 0 or 1.
            string[] rewardsSounds = { "technology_available", "technology_done" };
            barParticles.gameObject.SetActive(true);
            barParticles.Play();
            AudioCollection._instance.Play("castle_destroy");
            yield return new WaitForSeconds(0.05f);
            int count = 0;
            // Particle i belongs to reward widget i; only widgets shown by Refresh play, each 0.1
            // s after the previous one.
            for (int i = 0; i < rewardWidgets.Count && i < rewardsParticles.Count; i++)
            {
                if (rewardWidgets[i].gameObject.activeSelf)
                {
                    rewardsParticles[i].gameObject.SetActive(true);
                    rewardsParticles[i].Play();
                    AudioCollection._instance.Play(rewardsSounds[UnityEngine.Random.Range(0, rewardsSounds.Length)]);
                    yield return new WaitForSeconds(0.1f);
                    count++;
                }
            }
            // Pads short bursts: 0 rewards wait 0.44 s, 1 waits 0.33 s, 2 wait 0.22 s, and 3 or
            // more wait 0.11 s, so up to three rewards the burst lasts about 0.4 s.
            count = Mathf.Clamp(count, 0, 3);
            yield return new WaitForSeconds(0.11f * (4 - count));
            barParticles.Stop();
            yield return new WaitForSeconds(0.1f);
            barParticles.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < rewardWidgets.Count && i < rewardsParticles.Count; i++)
            {
                if (rewardWidgets[i].gameObject.activeSelf)
                {
                    rewardsParticles[i].Stop();
                    rewardsParticles[i].gameObject.SetActive(false);
                }
            }

            // Slides the row 2000 units left while fading it out over the same 0.5 s; the wait
            // below lets both finish before onAnimationFinish runs.
            container.DOLocalMoveX(-2000f,0.5f).SetEase(Ease.OutQuad);
            container.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
            yield return new WaitForSeconds(0.5f);
            if (onAnimationFinish != null)
            {
                onAnimationFinish();
            }
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
