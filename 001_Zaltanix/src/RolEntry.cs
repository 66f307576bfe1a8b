/*
 * Shows one role row in a list: on Start it fills the name and description labels from localized
 * keys, loads the icon sprite by a name that ConfigResources.GetIconDefault builds from RoleName,
 * and begins unselected. RolesPopup then calls SetSelected or SetNotSelected, which swap the
 * highlight background and the description color.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class RolEntry : MonoBehaviour
{
	[SerializeField]
	public string RoleName;
	[SerializeField]
	private TMP_Text roleNameLabel;

	[SerializeField]
	private TMP_Text roleDescriptionLabel;

	[SerializeField]
	private string roleNameKey;

	[SerializeField]
	private string roleDescriptionKey;

	[SerializeField]
	private GameObject Background;

	[SerializeField]
	private Image Icon;

	[Inject]
	private IAssetProvider assetProvider;

	/// <summary>
	/// Start ends with SetNotSelected, so a selection applied before this object's first Start is
	/// replaced by the unselected look.
	/// </summary>
	private void Start()
	{
		roleNameLabel.text = LanguageWrapper.Get( this.roleNameKey , LanguageSheetType.BUILDER );
		roleDescriptionLabel.text = LanguageWrapper.Get( this.roleDescriptionKey , LanguageSheetType.BUILDER );
		Icon.sprite = this.assetProvider.ProvideResourceByName<Sprite>( ConfigResources.GetIconDefault( this.RoleName ) , false , CleanType.NONE );
		SetNotSelected();
	}

	public void SetSelected()
	{
		this.Background.gameObject.SetActive( true );
		this.roleDescriptionLabel.color = Color.black;
	}

	public void SetNotSelected()
	{
		this.Background.gameObject.SetActive( false );
		this.roleDescriptionLabel.color = Color.white;
	}
}
