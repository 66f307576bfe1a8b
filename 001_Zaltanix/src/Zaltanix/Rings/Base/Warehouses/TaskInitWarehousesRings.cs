/*
 * Startup task that switches Unity to the quality level named "Fastest" if one exists and
 * initialises the local player's dynamic model. It then subscribes to gacha success, warehouse
 * refresh and successful server call events, each of which refreshes that model's warehouses.
 * Complete is called last, after the subscriptions are in place.
 */
using Zaltanix.Messaging;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Kernel;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;
using zaltanix.corebase;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.Base.Warehouses
{
	/// <summary>
	/// Custom task to initialize warehouses in the proper order
	/// </summary>
	public class TaskInitWarehousesRings : Task
	{
		[Inject(Id = "localplayer")]
		private IGameDynamicModel _gameDynamicModel;
		[Inject] private IMessageBusGlobalSubscriber _messageBus;
        
		protected override void DoStart()
		{
            // Stops at the first matching name; without a match, the current quality level is left
            // unchanged.
            for (int i = 0; i < QualitySettings.names.Length; i++) {
                if (QualitySettings.names [i] == "Fastest") {
                    Debug.Log ("#Quality# Setting to level " + i);
                    QualitySettings.SetQualityLevel (i);
                    	break;
                }
            }
            Debug.Log ("#Quality# Actual quality setting " + QualitySettings.GetQualityLevel ());
			RingsGameDynamicModel rgdm = (RingsGameDynamicModel)_gameDynamicModel;
			rgdm.Init();

			_messageBus.Subscribe<EventGachaCallSuccessful>(RefreshMainWarehouse);
			_messageBus.Subscribe<EventRefreshWarehouses>(RefreshMainWarehouse);
			_messageBus.Subscribe<zaltanix.coreserver.calls.OnCallBaseOk>(RefreshMainWarehouse);
			
			Complete();
		}

		protected void RefreshMainWarehouse(IMessageBusEvent ev)
		{
			RingsGameDynamicModel rgdm = (RingsGameDynamicModel)_gameDynamicModel;
			rgdm.RefreshWarehouses();
		}

	}
}
