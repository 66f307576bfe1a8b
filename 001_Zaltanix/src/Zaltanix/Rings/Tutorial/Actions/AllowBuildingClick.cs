/*
 * PlayMaker tutorial action that, on entering its state, stores the configured building name in a
 * static shared by building placeholders, then finishes immediately.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Lang;
using UnityEngine;
using UnityEngine.UI;
namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]	
	public class AllowBuildingClick : FsmStateAction
	{
		public FsmString buildingName;
		public override void OnEnter ()
		{
			BuildingPlaceholder.BUILDING_ALLOWED = buildingName.Value;
			Finish ();
		}
	}
}
