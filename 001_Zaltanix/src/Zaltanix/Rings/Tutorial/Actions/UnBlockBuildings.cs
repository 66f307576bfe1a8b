/*
 * PlayMaker tutorial action that writes "ALL" into the static BuildingPlaceholder.BUILDING_ALLOWED
 * on state entry, replacing the "NONE" from BlockBuildings or the single name from
 * AllowBuildingClick.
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
	[Tooltip("Hides the dialog menu")]
	public class UnBlockBuildings : FsmStateAction
	{
		public override void OnEnter ()
		{
			BuildingPlaceholder.BUILDING_ALLOWED = "ALL";
			Finish ();
		}
	}
}
