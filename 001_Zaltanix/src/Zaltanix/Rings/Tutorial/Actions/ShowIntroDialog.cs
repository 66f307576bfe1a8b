/*
 * ShowDialog variant for the intro popup: it keeps the inherited sheet parsing and Finish, stores
 * the popup in tutorialMenu, and fills it with the sprite named by imageName and the localized
 * infoKey text.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Lang;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;
using UnityEngine.UI;
namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class ShowIntroDialog : ShowDialog
	{
		public string imageName;

		protected override void EnableDialog()
		{
			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();

			IntroPopup popup = MenuProvider.GetMenu<IntroPopup> (TYPE_MENU.IntroPopup);
			tutorialController.tutorialMenu = popup;
			Sprite sprite = tutorialController.assetProvider.ProvideResourceByName<Sprite> (imageName, false, CleanType.Core);
			popup.Init (sprite);
			popup.uiElement.Show (true);
			// Only infoKey is localized here; IntroDialogSetText and HideIntroDialog later work on
			// this popup through tutorialMenu.
			popup.SetText (LanguageWrapper.Get (infoKey.Value, sheet));					
		}
	}
}
