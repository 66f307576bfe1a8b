/*
 * A reward widget for daily rewards. After filling the resources, its label shows the percent with
 * a % sign when position is 0 and the position number otherwise, and the background shows when
 * imIn is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI {
	
	public class DailyRewardWidget : RewardWidget {
		public Image indexIcon;
		public TMPro.TMP_Text indexLabel;

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}

		public override void Refresh ()
		{
			FillResources ();

			if (data.model.position == 0) {
				indexLabel.text = data.model.percent.ToString () + "%";
			}
			else {
				indexLabel.text = data.model.position.ToString ();
			}

			myBackground.SetActive (data.imIn);
		}
	}
}
