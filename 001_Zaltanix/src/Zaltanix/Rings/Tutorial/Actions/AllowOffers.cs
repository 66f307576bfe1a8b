/*
 * PlayMaker tutorial action that sets two PlayerPrefs flags to 1, which TaskInitTutorial's
 * AllowOffers and AllowActivity properties read back, then finishes immediately.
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
	public class AllowOffers : FsmStateAction
	{
		public override void OnEnter ()
		{
			PlayerPrefs.SetInt ("AllowOffers", 1);
			PlayerPrefs.SetInt ("AllowActivity", 1);
			Finish ();
		}
	}
}
