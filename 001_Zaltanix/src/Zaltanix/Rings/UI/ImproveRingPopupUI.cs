/*
 * Runs the popup where the player spends gold to improve one ring. Setup binds the ring, inventory
 * and character, keeps the gold display live, and decides whether the improve button or a
 * max-level notice appears. A click checks the gold, unequips the ring, locks the buttons and,
 * after a two-second effect, asks RingItemSystem to improve the ring. The callback re-equips the
 * ring fetched again from the warehouse, sends analytics, then plays either the success sequence
 * or the fail effect, and each path unlocks the buttons when it ends. Dispose, run on disable,
 * stops effects and coroutines and drops the gold subscription and click listener.
 */
using System;
using System.Collections;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingItemSystems;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.corebase;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace Zaltanix.Rings.UI
{
    public class ImproveRingPopupUI : BasePopupUI, IDisposable
    {
        [Inject]
        RingsUserModel userModel;
        [Inject]
        IAssetProvider assetProvider;
        [Inject]
        RingItemSystem itemSystem;
        [Inject]
        IWarehouse<ItemRing> ringsWarehouse;
        [Inject(Id = "localplayer")]
        IGameDynamicModel gameDynamicModel;
        RingsGameDynamicModel dynamicModel;
        [Inject]
        Zaltanix.Kongregate.Analytics.Collectors.NavActionsCollector navCollector;

        [SerializeField]
        RingInfoWidget info;
        [SerializeField]
        TextMeshProUGUI goldText;
        [SerializeField]
        AvatarWidget avatar;
        [SerializeField]
        RingImproveStatController improvingController;
        [SerializeField]
        Button improveButton;
        [SerializeField]
        TextMeshProUGUI improveButtonGoldText;
        [SerializeField]
        TextMeshProUGUI maxLevelReachedText;

        [SerializeField]
        ParticleSystem failParticles;

        [SerializeField]
        ParticleSystem startParticles;

        [SerializeField]
        ParticleSystem successParrticles;

        [SerializeField]
        ParticleSystem levelUpParticles;
        [SerializeField]
        AudioSource improvingSource1;
        [SerializeField]
        AudioSource improvingSource2;

        IDisposable goldSubscription;
        ItemRing ring;
        Inventory inventory;
        public void Setup(ItemRing ring, Inventory inventory, int slot, RingsCharacterModel character)
        {
            // Stops particles still running from an earlier opening of the popup.
            DisposeParticles(failParticles);
            DisposeParticles(startParticles);
            DisposeParticles(successParrticles);
            this.ring = ring;
            this.inventory = inventory;
            this.character = character;

            info.Setup(ring, assetProvider);

            // The gold text updates whenever the gold resource changes, until Dispose ends this
            // subscription.
            goldSubscription = userModel.resources["gold"].Subscribe(goldAmount =>
            {
                goldText.text = goldAmount.ToResource();
            });

            avatar.Init(assetProvider, userModel.avatar_character);
            CheckIfMaxLevelReached();

            improvingController.Init(ring, assetProvider);

            // Each Setup adds one click listener, and Dispose or reaching the max level removes
            // it.
            improveButton.onClick.AddListener(DoImproveClick);
            this.dynamicModel = (RingsGameDynamicModel)gameDynamicModel;
        }

        void DisposeParticles(ParticleSystem particles)
        {
            particles.Stop();
            particles.gameObject.SetActive(false);
        }

        void PlayParticles(ParticleSystem particles)
        {
            particles.gameObject.SetActive(true);
            particles.Play();
        }

        void DoImproveClick()
        {
            KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", this.navCollector.Collect("Improve ring", "Rings Menu", "improves a ring"));
            // Compares current gold with the cost for the ring's current level. When gold is
            // short, a message popup opens and nothing else happens.
            if (userModel.resources["gold"].Value < ring.GetCurrenImprovingCostValue())
            {
                string title = LanguageWrapper.Get("ME_CHARACTERNORESOUIRCES_TITLE", LanguageSheetType.MESSAGES);
                string msg = LanguageWrapper.Get("ME_ERRORCODE_CHARACTERNORESOURCES_MSG", LanguageSheetType.MESSAGES);
                MenuProvider.EnablePopup(title, msg, null, this);
                return;
            }
            // The ring comes off the character before improving and is re-equipped once
            // ImproveRing reports back, whatever the outcome.
            character.UnEquipitem(ring);
            // Both buttons stay locked until the success or fail path unlocks them, so the popup
            // can't close or start a second improvement midway.
            closeButton.interactable = false;
            improveButton.interactable = false;
            StartCoroutine(StartImproving());
        }

        IEnumerator StartImproving()
        {
            this.improvingSource1.Play();
            this.improvingSource2.Play();
            PlayParticles(startParticles);

            // The start effect plays for two seconds before the improvement is requested.
            yield return new WaitForSeconds(2f);

            itemSystem.ImproveRing(ring.Id, inventory, OnCallImproveRingEnds);
        }
        /// <summary>
        /// Set in Setup. The ring being improved is unequipped from this character and then
        /// equipped again.
        /// </summary>
        RingsCharacterModel character;
        void OnCallImproveRingEnds(bool improved)
        {
            // Fetches the ring again by id, so equipping and analytics use the warehouse's current
            // entry.
            ItemRing improvedRing = ringsWarehouse.Find(ring.Id);
            character.EquipItem(improvedRing);

            this.improvingSource1.Stop();
            this.improvingSource2.Stop();

            // Sends the outcome as SUCCESS_True or SUCCESS_False, from the bool's string form,
            // followed by an event carrying the ring's tab id.
            analyticsProvider.SendEvent(new Zaltanix.Core.Analytics.DesignEvent("RINGS:IMPROVED:SUCCESS_" + improved));
            analyticsProvider.SendEvent(new Zaltanix.Core.Analytics.DesignEvent("RINGS:IMPROVED:" + improvedRing.Template.tab_id));
            if (improved)
            {
                AudioCollection._instance.Play("improvingRingsSuccess");
                StartCoroutine(ShowImproved());
            }
            else
            {
                // On failure the fail effect replaces the start effect and the buttons unlock at
                // once.
                AudioCollection._instance.Play("improvingRingsFail");
                DisposeParticles(startParticles);
                PlayParticles(failParticles);
                closeButton.interactable = true;
                improveButton.interactable = true;
            }
        }
        IEnumerator ShowImproved()
        {
            PlayParticles(successParrticles);

            yield return new WaitForSeconds(0.2f);
            // The start particles stop 0.2 seconds after the success particles begin, so the two
            // effects overlap briefly.
            startParticles.Stop();

            yield return new WaitForSeconds(2f);

            // After two more seconds the rings menu redraws the equipped rings and the stats show
            // the warehouse's current ring.
            RingsMenuUI ringsMenu = MenuProvider.GetMenu<RingsMenuUI>(TYPE_MENU.RingsMenuUI);
            ringsMenu.RefreshEquipedRings(false);

            ItemRing improvedRing = ringsWarehouse.Find(ring.Id);

            this.improvingController.UpdateStats(improvedRing);

            AudioCollection._instance.Play("improvingRingStatImproved");

            this.levelUpParticles.Play();

            info.Refresh();

            // Checks the level again, so a ring that has just reached the cap hides the improve
            // button.
            CheckIfMaxLevelReached();
            improveButton.interactable = true;
            closeButton.interactable = true;
        }
        void CheckIfMaxLevelReached()
        {
            // The last ImprovingCosts index is the cap: with 5 costs, level 4 or higher counts as
            // maxed.
            if (ring.Level >= ring.ImprovingCosts.Count - 1)
            {
                SetAsMaxLevelReached();
            }
            else
            {
                SetAsNormal();
            }
        }
        void SetAsNormal()
        {
            // Shows the cost of the next improvement on the button.
            improveButtonGoldText.text = ring.GetCurrenImprovingCostValue().ToResource().ToString();
            maxLevelReachedText.gameObject.SetActive(false);
            improveButton.gameObject.SetActive(true);
            improveButton.interactable = true;
        }

        void SetAsMaxLevelReached()
        {
            maxLevelReachedText.gameObject.SetActive(true);
            improveButton.gameObject.SetActive(false);
            improveButton.interactable = false;
            // Removing the listener stops further clicks even if the button is shown again.
            improveButton.onClick.RemoveListener(DoImproveClick);
        }
        public void Dispose()
        {
            // Guards on the subscription made in Setup, so a disable before any Setup does
            // nothing.
            if (goldSubscription != null)
            {
                DisposeParticles(failParticles);
                DisposeParticles(startParticles);
                DisposeParticles(successParrticles);
                improvingController.Dispose();
                // Ends a pending two-second wait or success sequence.
                StopAllCoroutines();

                goldSubscription.Dispose();

                improveButton.onClick.RemoveListener(DoImproveClick);
            }
        }

        private void OnDisable()
        {
            Dispose();
        }
    }
}
