/*
 * Shows one quest: its localized title and description, its progress text, reward icons with an
 * optional XP icon, and a collect button that is enabled only for completed, unclaimed quests.
 * Initialize lets the base store the MissionWidgetData, then Refresh fills the labels and reward
 * slots. Initialize then kills any running tweens and resets the container's position and alpha,
 * so a reused widget starts visible. OnCollectClick passes the quest id to the data's collect
 * callback and starts a coroutine. The coroutine plays bar and per-reward particles with sounds,
 * slides and fades the container out, and then calls the data's onAnimationFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class MissionWidget : BaseWidget
    {
        /// <summary>
        /// Typed view over baseData. The explicit cast throws if the base holds a different data
        /// type.
        /// </summary>
        private MissionWidgetData data
        {
            get { return (MissionWidgetData) baseData;}
            set { baseData = value; }
        }

        public TMP_Text titleLabel;
        public TMP_Text quantityLabel;
        public TMP_Text descriptionLabel;

        /// <summary>
        /// Reward slots. Their count caps how many rewards, XP included, can be shown.
        /// </summary>
        public List<ResourceWidget> rewardWidgets;
        public ActiveColorButtonWidget collectButton;

        /// <summary>
        /// Paired by index with rewardWidgets in the claim animation. Only indices present in both
        /// lists are animated.
        /// </summary>
        public List<ParticleSystem> rewardsParticles = new List<ParticleSystem>();
        public ParticleSystem barParticles;

        public RectTransform container;
        
        private Zaltanix.Core.Game.Base.Model.Quests.QuestDynamicModel quest;
        private Action<string> collectCallback;
        
        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            Refresh();
            
            // Stops leftover tweens from an earlier claim animation, which moves and fades the
            // container, before snapping it back to rest and full opacity.
            container.DOKill();
            container.anchoredPosition = Vector2.zero;
            
            container.GetComponent<CanvasGroup>().DOKill();
            container.GetComponent<CanvasGroup>().alpha = 1f;
        }

        public override void Refresh()
        {
            // The template's description field is the key prefix for both the title string and the
            // description string.
            string id = data.gameStaticModel.quests[data.quest.template_id].description;
            
            titleLabel.text = LanguageWrapper.Get(id + "_TITLE", LanguageSheetType.QUESTS).ToUpper();
            descriptionLabel.text = LanguageWrapper.Get(id + "_DESCRIPTION", LanguageSheetType.QUESTS);
            // Only the first entry of visual_progress is displayed.
            quantityLabel.text = data.quest.visual_progress[0];

            // Number of slots filled so far. The XP step and the hiding loop continue from this
            // index.
            int i = 0;

            // Stops at the shortest of the three lengths. For example, 3 resources, 2 amounts and
            // 4 slots fill slots 0 and 1 only.
            for (int j = 0; j < data.rewardAmount.Length && j < data.rewardResource.Length && j < rewardWidgets.Count; j++)
            {
                Sprite sprite;

                Vector2 scale = Vector2.one;
                
                // Fragment rewards show the hexagon icon of the character whose id follows the
                // prefix, enlarged to 1.6. Every other id uses its default icon at scale 1.
                if (data.rewardResource[j].Contains("fragment_"))
                {
                    // Drops as many leading characters as the prefix has, so "fragment_x" gives
                    // "x".
                    string charId = data.rewardResource[j].Remove(0, "fragment_".Length);
                    
                    sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(charId, ConfigResources.TYPE_ICON.HEXAGON), false);
                    
                    scale = new Vector2(1.6f, 1.6f); //this is to account for the empty space in icons
                }
                else
                {
                    sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(data.rewardResource[j]), false);
                }

                rewardWidgets[j].Awake();
                rewardWidgets[j].Initialize(new ResourceWidgetData(sprite, data.rewardAmount[j], scale));
                rewardWidgets[j].gameObject.SetActive(true);
                i++;
            }

            // XP takes the next free slot, but only if one remains and xp is positive. For
            // example, 2 rewards with 3 slots put XP in slot 2, leaving nothing to hide.
            if (i < rewardWidgets.Count && data.xp > 0)
            {
                Sprite sprite = data.assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault("XP"), false);

                rewardWidgets[i].Awake();
                rewardWidgets[i].Initialize(new ResourceWidgetData(sprite, data.xp));
                rewardWidgets[i].gameObject.SetActive(true);
                i++;
            }
            
            // Hides every slot after the last filled one, so rewards from an earlier Refresh do
            // not stay visible.
            for (int j = i; j < rewardWidgets.Count; j++)
            {
                rewardWidgets[j].gameObject.SetActive(false);
            }

            bool collectActiveButton = false;

            // The button is active only for completed, unclaimed quests. Otherwise it is drawn
            // grey.
            if (data.quest.is_completed && !data.quest.is_claimed)
                collectActiveButton = true;

            // The active colour is given as 0–255 RGB components divided by 255.
            ActiveColorButtonWidgetData buttonData = new ActiveColorButtonWidgetData(
                collectActiveButton,
                new Color(253 / 255f, 199 / 255f, 11 / 255f, 1),
                Color.grey,
                LanguageWrapper.Get("BU_COLLECT_BUTTON", LanguageSheetType.BUILDER));

            collectButton.Initialize(buttonData);
        }

        public void OnCollectClick()
        {
            // Uses the same condition as the button state, so clicking a greyed-out button does
            // nothing.
            if (data.quest.is_completed && !data.quest.is_claimed)
            {
                if (data.collectCallback != null)
                    data.collectCallback(data.quest.id);
                
                // The coroutine runs on this MonoBehaviour, so deactivating the object stops it
                // before onAnimationFinish is called.
                StartCoroutine(DoClaimAnimation());
            }
        }

        public void ClaimAnimation(Action onAnimationFinish)
        {
        }

        private IEnumerator DoClaimAnimation()
        {
            // One of these two sounds is picked at random for each animated reward.
            string[] rewardsSounds = { "technology_available", "technology_done" };
            
            barParticles.gameObject.SetActive(true);
            barParticles.Play();
            AudioCollection._instance.Play("castle_destroy");
            yield return new WaitForSeconds(0.05f);

            int count = 0;
            
            // Only slots that Refresh left active get particles, with 0.1 s between them.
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
            
            // With the cap, the wait below is 0.44 s for no rewards, 0.11 s for three, and stays
            // 0.11 s for any count above three.
            count = Mathf.Clamp(count, 0, 3);
            
            yield return new WaitForSeconds(0.11f * (4 - count));
            barParticles.Stop();

            yield return new WaitForSeconds(0.1f);
            barParticles.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.1f);
            
            // Stops the particles started above, again selected by which slots are active.
            for (int i = 0; i < rewardWidgets.Count && i < rewardsParticles.Count; i++)
            {
                if (rewardWidgets[i].gameObject.activeSelf)
                {
                    rewardsParticles[i].Stop();
                    rewardsParticles[i].gameObject.SetActive(false);
                }
            }

            // Slides the container 2000 units left and fades it out over 0.5 s. The following wait
            // matches that duration before onAnimationFinish runs.
            container.DOLocalMoveX(-2000, 0.5f).SetEase(Ease.OutQuad);
            container.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
            
            yield return new WaitForSeconds(0.5f);

            if (data.onAnimationFinish != null)
                data.onAnimationFinish();
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }
}
