/*
 * Drives a mine's resource badge. While the badge is hidden, it estimates about once a second what
 * has been produced since the last production time. It shows the badge once that amount passes 5%
 * of storage, tints the icon when storage is full, and schedules a local "mine full" notification.
 * Claiming collects through the building system, hides the badge, reschedules the notification and
 * plays particles. Update does nothing until SetBuildingModels has been called. The notification
 * id and due time are stored in PlayerPrefs for each template id.
 */
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Rings.Config;
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using System;
using Zaltanix.Messaging;
using Zenject;
using zaltanix.localpushnotification;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.buildings;

namespace Zaltanix.Rings.UI
{
	public class MineViewController : MonoBehaviour
	{
		private ParticlesToResources particlesToResources;

		[SerializeField] private UIElement resourceUIElement;
		[SerializeField] private Image iconResource;
		[SerializeField] private Color iconColor;
		[SerializeField] private BoxCollider iconCollider;

		private BuildingSystem buildingSystem;
		
		private float lastResourceClaim;
		private BuildingDynamicModel dynamicModel;
		private BuildingStaticModel staticModel;
		private LocalPushNotificationApi localNotificationApi;
		private ServerTimeController serverTimeController;
		private bool resourcesVisible;
		private float resourcesToClaim;
		private float lastCheck;

		public void SetBuildingModels(BuildingDynamicModel _dynamicModel, BuildingStaticModel _staticModel, BuildingSystem _buildingSystem, LocalPushNotificationApi _localNotificationApi, ServerTimeController _serverTimeController, ParticlesToResources _particlesToResources)
		{
			dynamicModel = _dynamicModel;
			staticModel = _staticModel;
			buildingSystem = _buildingSystem;
			localNotificationApi = _localNotificationApi;
			serverTimeController = _serverTimeController;
			particlesToResources = _particlesToResources;
		}

		/// <summary>
		/// Runs only while the badge is hidden, at most once a second, and not within 5 seconds of
		/// a claim. productionRate is seconds per unit: 120 per hour gives 30, so 900 seconds
		/// passed gives 30 units.
		/// </summary>
		void Update()
		{
		    if (dynamicModel != null && resourcesVisible == false && Time.time - lastCheck > 1f 
                && Time.time - lastResourceClaim > 5f)
			{
				float productionRate = 3600 / staticModel.resource_production[dynamicModel.level];

                int currentServerTime = serverTimeController.GetServerTimestamp();
                float passedTime = currentServerTime - dynamicModel.lastProductionTime;
				resourcesToClaim = passedTime / productionRate;

				float storageCapacity = staticModel.resource_storage[dynamicModel.level];
				// The threshold is 5% of storage but never below 1: storage 200 gives 10, and
				// storage 10 gives 1.
				if (resourcesToClaim > Mathf.Max(5 * storageCapacity / 100f, 1))
				{
				    resourceUIElement.Show(false);
				    resourcesVisible = true;
					iconCollider.enabled = true;
				}

				if (resourcesToClaim >= staticModel.resource_storage[dynamicModel.level])
				{
					iconResource.color = iconColor;
				}
				else
				{
					iconResource.color = Color.white;
				}

				lastCheck = Time.time;

                // A notification is created when none is stored for this template or when the
                // stored due time has already passed.
                if (PlayerPrefs.GetInt("NOTIFICATION_FULL_MINE_ID_" + dynamicModel.templateId, -1) == -1 || PlayerPrefs.GetInt("NOTIFICATION_FULL_MINE_TIME_" + dynamicModel.templateId, 0) < currentServerTime)
                {
                    CreateNotification(resourcesToClaim);
                }
			}
		}

		/// <summary>
		/// Claims of 1 unit or less are ignored. Update's 5-second pause is measured from
		/// lastResourceClaim.
		/// </summary>
		public void ClaimResources()
		{
		    if (resourcesToClaim <= 1)
		    {
		        return;
		    }

            AudioCollection._instance.Play("premium_click");

			buildingSystem.CollectResources(dynamicModel.id);
		    lastResourceClaim = Time.time;
            resourceUIElement.Hide(false);
		    resourcesVisible = false;
			iconCollider.enabled = false;

		    if (dynamicModel.templateId == "TECH_MINE")
		    {
		        MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI).ShowTechResources(true);
		    }

            // Cancels the stored notification, then schedules a new one for an empty mine, since
            // the amount passed is 0.
            int idNotification = PlayerPrefs.GetInt("NOTIFICATION_FULL_MINE_ID_" + dynamicModel.templateId, -1);
            if (idNotification != -1)
            {
                localNotificationApi.RemoveNotification(idNotification);
            }

            CreateNotification(0);

			ShowParticles();

            resourcesToClaim = 0;

        }

        /// <summary>
        /// Schedules the alert for when storage fills: the free capacity times seconds per unit.
        /// For example, capacity 200, 50 units held and 30 seconds per unit give 4500 seconds. It
        /// stores the returned id and the server time plus that delay, which Update compares
        /// against.
        /// </summary>
        private void CreateNotification(float resourcesToClaim)
        {
            float productionRate = 3600 / staticModel.resource_production[dynamicModel.level];
            float storageCapacity = staticModel.resource_storage[dynamicModel.level];
            float secondsUntilGetFilled = (storageCapacity - resourcesToClaim) * productionRate;

            string title = LanguageWrapper.Get(("NA_" + dynamicModel.templateId + "_FULL_TITLE"), "NATIVE");
            string message = LanguageWrapper.Get(("NA_" + dynamicModel.templateId + "_FULL_DESCRIPTION"), "NATIVE");
            int id = localNotificationApi.CreateNotification(title, title, message, "PLAY_NOTIFICATION", secondsUntilGetFilled);
            PlayerPrefs.SetInt("NOTIFICATION_FULL_MINE_ID_" + dynamicModel.templateId, id);
            PlayerPrefs.SetInt("NOTIFICATION_FULL_MINE_TIME_" + dynamicModel.templateId, serverTimeController.GetServerTimestamp() + (int)(secondsUntilGetFilled));
        }

        /// <summary>
        /// Picks GOLD or TECH by substring of the static id, and NONE otherwise. It shows 3 to 5
        /// particles, because the integer Random.Range excludes its upper bound.
        /// </summary>
        private void ShowParticles()
		{
			RESOURCE_TYPE resource = RESOURCE_TYPE.NONE;

			if (this.staticModel.id.Contains("GOLD"))
			{
				resource = RESOURCE_TYPE.GOLD;
			}
			else if(this.staticModel.id.Contains("TECH"))
			{
				resource = RESOURCE_TYPE.TECH;
			}

			int particleAmount = UnityEngine.Random.Range(3, 6);

			this.particlesToResources.Show3D(this.transform.position, resource, particleAmount);
		}

        /// <summary>
        /// Both methods act only while resourcesVisible is true and leave the flag unchanged, so a
        /// forced hide can later be undone by TryShowResources.
        /// </summary>
        public void ForceHideResources()
        {
            if (resourcesVisible)
            {
                resourceUIElement.Hide(false);
            }
        }

        public void TryShowResources()
        {
            if (resourcesVisible)
            {
                resourceUIElement.Show(false);
            }
        }
    }
}
