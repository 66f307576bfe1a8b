/*
 * Menu shown while a building is being placed: it shows and hides a named UI element over its
 * lifetime, and lets other code toggle the accept button, which starts hidden.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI{		
	public class BuildingConstruictionMenuUI : BaseMenuUI {
		[SerializeField]
		private UIButton buttonAccept;
		[SerializeField]
		private UIButton buttonCancel;

		public override void Initialize () {
			buttonAccept.gameObject.SetActive(false);
			UIManager.ShowUiElement("BuildingConstructionMenuUI");
		}

		public void ShowAcceptButton() {
			buttonAccept.gameObject.SetActive(true);	
		}

		public void HideAcceptButton() {
			buttonAccept.gameObject.SetActive(false);
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
			UIManager.HideUiElement("BuildingConstructionMenuUI");
		}

        /// <summary>
        /// Left empty, so blocking or unblocking does nothing for this menu.
        /// </summary>
        protected override void BlockingMenu() {
        }

        protected override void UnBlockingMenu() {
        }
    }
}
