/*
 * Asks the server to refresh tower data through a RefreshTowerCall made by the injected call
 * factory. The outcome goes to whichever of the two optional callbacks matches.
 */
using System;
using Zaltanix.Rings.Player;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Tower
{


	public class TowerSystem
	{
           [Inject(Id = "localplayer")]
            public zaltanix.corebase.IGameDynamicModel player;

		    [Inject]
		    private zaltanix.coreserver.calls.CallFactory _callFactory;
        
			public void RefreshTower(Action SuccessCallback,Action FailureCallback)
			{
				//Chamada ao server
				var refreshCall = _callFactory.Create<RefreshTowerCall>();
				// Either callback may be null; the returned call object is ignored, so callers
				// learn only success or failure.
				refreshCall.Call(callObject =>
				    {
				        if (SuccessCallback != null)
				            SuccessCallback();
				    },
				    callObject =>
				    {
				        if (FailureCallback != null)
				            FailureCallback();
				    });
			}
		
		   
	}
	
	
		


}
