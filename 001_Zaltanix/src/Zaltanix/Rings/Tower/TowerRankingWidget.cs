/*
 * Fills one leaderboard row with position, avatar, nick, a coloured level and an optional time,
 * shows or hides the own-player marker, then activates the row. That activation brings back rows
 * the popup hid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.Tower
{
	public class TowerRankingWidget : MonoBehaviour {

		[SerializeField]
		private Text rankingPositionText;
		
		[SerializeField]
		private Text rankingNickText;

		[SerializeField]
		private Image avatarIcon;

		[SerializeField]
		private GameObject ownMarker;



		public void Initialize(int position, Sprite icon, string nick,int lvl,string time = "", bool own = false)
		{
			rankingPositionText.text = position.ToString();
			avatarIcon.sprite = icon;
			// A null or empty time leaves out the bracketed time, as the popup does for repeated
			// levels.
			if (!string.IsNullOrEmpty(time))
				rankingNickText.text = nick + " <color=\"#FAF671FF\">LV " + lvl + "</color> <color=\"#37EBE0FF\">(" + time + ")</color>";
			else
				rankingNickText.text = nick + " <color=\"#FAF671FF\">LV " + lvl + "</color>";

			if (own)
			{
				ownMarker.SetActive(true);
			}
			else
			{
				ownMarker.SetActive(false);
			}
			gameObject.SetActive(true);
		}
		
	}
}
