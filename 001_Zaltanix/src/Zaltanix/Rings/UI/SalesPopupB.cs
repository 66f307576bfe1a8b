/*
 * Sale popup with one fixed big widget placed in the popup itself and a static bottom text instead
 * of a countdown. Setup fills the big widget, instantiates small widgets under the grid, then
 * detaches them. On enable, the animation controller plays and AnimateWidgets shows the big widget
 * first, waits startWidgetsDelay, then re-parents the small widgets one by one. A successful
 * purchase runs the optional callback given to Setup before closing. Setup must run before
 * enabling, because AnimateWidgets walks the list that Setup creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.inapp;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Sales;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class SalesPopupB : BaseMenuUI, IDisposable
	{
		[Inject( Id = "localplayer" )]
		private IGameDynamicModel _iGameDynamicModel;

		public RingsGameDynamicModel _gameDynamicModel => ( RingsGameDynamicModel ) this._iGameDynamicModel;


		[Inject]
		private IAssetProvider assetProvider;

		[Inject]
		private SalesSystem salesSystem;

		[SerializeField]
		private TextMeshProUGUI title;

		[SerializeField]
		private TextMeshProUGUI subTitle;

		[SerializeField]
		private TextMeshProUGUI discountAmount;

		[SerializeField]
		private BuySaleButtonController buyButton;

		[SerializeField]
		private GameObject smallItemPrefab;

		/// <summary>
		/// Lives in the popup itself, so it is never added to widgets and Dispose does not destroy
		/// it.
		/// </summary>
		[SerializeField]
		private OfferWidget bigWidget;

		[SerializeField]
		private Transform parentGrid;

		[SerializeField]
		private TextMeshProUGUI bottomText;


		private List<GameObject> widgets;

		private IRingsSale sale;
		public SalePopupAnimationController anim;

		[SerializeField]
		private float startWidgetsDelay = 1f;

		[SerializeField]
		private float widgetsDelay = 0.15f;

		private Action OnSuccessCallBack;

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void InitializeAfterEnable()
		{
			this.anim.Play();
			this.StartCoroutine( this.AnimateWidgets() );
		}

		public void Setup( IRingsSale sale , Action OnSuccessCallBack = null )
		{
			this.sale = sale;
			this.SetupWidgets( sale );
			this.buyButton.Init( sale );
			this.buyButton.AddListener( this.Buy );
			this.discountAmount.text = LanguageWrapper.Get( sale.Description.discount_amount_key , LanguageSheetType.BUILDER );
			this.title.text = LanguageWrapper.Get( sale.Description.title_key , LanguageSheetType.BUILDER );
			this.subTitle.text = LanguageWrapper.Get( sale.Description.subtitle_key , LanguageSheetType.BUILDER );
			// The bubble key text is shown as a fixed string here, with no countdown formatting.
			this.bottomText.text = LanguageWrapper.Get( sale.Description.bubble_key , LanguageSheetType.BUILDER );
			this.OnSuccessCallBack = OnSuccessCallBack;
		}

		private void OnEndTime()
		{
			GoBackMenu();
		}

		private void SetupWidgets( IRingsSale sale )
		{
			this.widgets = new List<GameObject>();
			OfferWidget widget = null;
			foreach( var data in sale.saleItems )
			{
				GameObject item = null;
				if( data.Size == SaleItemSize.BIG )
				{
					// Every BIG item writes into the same bigWidget, so with several the last one
					// wins. It also skips the instantiate and grid steps below.
					widget = this.bigWidget;
					this.SetupWidget( widget , data );
					continue;
				}

				item = Instantiate( this.smallItemPrefab , this.parentGrid );
				widget = item.GetComponent<OfferWidget>();
				this.SetupWidget( widget , data );
				// Called on each small widget here, whereas SalesPopupA calls it only on the final
				// one.
				widget.SetAsLast();
				this.widgets.Add( item );
			}

			// Unparents all grid children, so the small widgets rejoin the grid only as
			// AnimateWidgets reaches them.
			this.parentGrid.DetachChildren();
		}

		private void SetupWidget( OfferWidget widget , SaleItemData data )
		{
			widget.Init( $"<color=#ffff00>{data.quantity.ToResource()}</color>" , LanguageWrapper.Get( data.translation_key , LanguageSheetType.BUILDER ) , this.assetProvider.ProvideResourceByName<Sprite>( data.icon , false ) );
		}

		private IEnumerator AnimateWidgets()
		{
			bigWidget.Play();
			if( AudioCollection._instance != null )
			{
				AudioCollection._instance.Play( "ui_level_up" );
			}
			// With the default 1 s start delay and 0.15 s spacing, three small widgets are
			// parented at 1.00, 1.15 and 1.30 s.
			yield return new WaitForSeconds( startWidgetsDelay );
			foreach( var widget in widgets )
			{
				if( widget != null && parentGrid != null )
				{
					widget.transform.SetParent( parentGrid.transform );
					var item = widget.GetComponent<OfferWidget>();
					item.Play();

					if( AudioCollection._instance != null )
					{
						AudioCollection._instance.Play( "ui_build_summon" );
					}
				}

				yield return new WaitForSeconds( widgetsDelay );
			}
		}

		private void Buy()
		{
			MenuProvider.LoadingOn();
			this.salesSystem.Purchase( this.sale.Id , this.OnSuccess , this.OnFail );
		}

		private void OnSuccess( Zaltanix.Core.Game.Server.Calls.InApp.Sales.CallPurchaseSale obj )
		{
			MenuProvider.LoadingOff();
			// The callback runs before GoBackMenu, while this menu is still open.
			if( OnSuccessCallBack != null )
			{
				OnSuccessCallBack.Invoke();
			}
			GoBackMenu();
		}

		private void OnFail()
		{
			MenuProvider.LoadingOff();
			Debug.Log( "fail" );
		}

		public void Dispose()
		{
			StopCoroutine( AnimateWidgets() );
			this.buyButton.RemoveListener( this.Buy );
			this.parentGrid.DetachChildren();
			foreach( var widget in widgets )
			{
				Destroy( widget );
			}
		}

		public override void FreeResources()
		{
			base.FreeResources();
			Dispose();
		}

		protected override void BlockingMenu()
		{
		}

		protected override void UnBlockingMenu()
		{
		}
	}
}
