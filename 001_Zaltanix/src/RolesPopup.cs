/*
 * Popup listing the role entries found among its children. Initialize localizes the title and
 * subtitle, and Setup highlights the entries matching the chosen role and scrolls toward the
 * match.
 */
using Zaltanix.Rings.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class RolesPopup : BasePopupUI
{
	[SerializeField]
	private RolEntry[] entries;
	[SerializeField]
	private Scrollbar scrollBar;
	[SerializeField]
	private TMP_Text titleLabel;

	[SerializeField]
	private string titleKey;

	[SerializeField]
	private TMP_Text SUBtitleLabel;

	[SerializeField]
	private string SUBtitleKey;

	private void Awake()
	{
		this.entries = GetComponentsInChildren<RolEntry>();
	}

	public override void Initialize()
	{
		base.Initialize();
		this.titleLabel.text = LanguageWrapper.Get( this.titleKey , LanguageSheetType.BUILDER );
		this.SUBtitleLabel.text = LanguageWrapper.Get( this.SUBtitleKey , LanguageSheetType.BUILDER );
	}


	public void Setup( string selectedRol )
	{
		float i = 0;
		foreach( var entry in entries )
		{
			// Matching is a case-insensitive substring test on the GameObject name, not on
			// RoleName.
			if( entry.name.ToLower().Contains( selectedRol.ToLower() ) )
			{
				entry.SetSelected();
				// Maps index to scroll position: with 4 entries, a match at index 1 gives (4 - 1)
				// / 4 = 0.75, and the first entry gives 1. Because i is a float, the division is
				// not truncated. With several matches, the last one sets the final value.
				scrollBar.value = ( entries.Length - i ) / entries.Length;
				Canvas.ForceUpdateCanvases();
			}
			else
			{
				entry.SetNotSelected();
			}
			i++;
		}
	}

	protected override void BlockingMenu()
	{
	}

	protected override void UnBlockingMenu()
	{
	}
}
