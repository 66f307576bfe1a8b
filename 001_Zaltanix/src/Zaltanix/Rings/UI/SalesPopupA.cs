/*
 * Shows a timed sale offer. Setup stores the sale, starts the bubble countdown that closes the
 * menu when it ends, builds one offer widget per sale item, and wires the buy button and localized
 * texts; the widgets then leave the grid until animated in. On enable, the animation controller
 * plays and AnimateWidgets re-parents the widgets one at a time with a sound, then starts the
 * particles that Setup stopped. Buying runs through SalesSystem behind a loading overlay. Setup
 * must run before enabling, since AnimateWidgets walks the list that Setup creates.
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
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tweens;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class SalesPopupA : BaseMenuUI, IDisposable
	{
		[Inject( Id = "localplayer" )]
		private IGameDynamicModel _iGameDynamicModel;

		/// <summary>
		/// Casts the injected model on each access; the cast throws if the bound model is not a
		/// RingsGameDynamicModel.
		/// </summary>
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

		[SerializeField]
		private GameObject bigItemPrefab;

		[SerializeField]
		private Transform parentGrid;

		[SerializeField]
		private SalesPopupBubbleController bubbleController;

		[SerializeField]
		private ParticleSystem bgParticles;

		private List<GameObject> widgets;

		private IRingsSale sale;
		public SalePopupAnimationController anim;

		[SerializeField]
		private float widgetsDelay = 0.15f;

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void InitializeAfterEnable()
		{
			this.anim.Play();
			this.StartCoroutine( this.AnimateWidgets() );
		}

		public void Setup( IRingsSale sale )
		{
			// The particles stay stopped until AnimateWidgets has shown every widget.
			this.bgParticles.Stop();
			this.sale = sale;
			this.bubbleController.Setup( string.Empty , sale.EndTime , sale.Description.bubble_key , this.OnEndTime );
			this.SetupWidgets( sale );
			this.buyButton.Init( sale );
			// Dispose removes this listener again, pairing each Setup with one removal.
			this.buyButton.AddListener( this.Buy );
			this.discountAmount.text = LanguageWrapper.Get( sale.Description.discount_amount_key , LanguageSheetType.BUILDER );
			this.title.text = LanguageWrapper.Get( sale.Description.title_key , LanguageSheetType.BUILDER );
			this.subTitle.text = LanguageWrapper.Get( sale.Description.subtitle_key , LanguageSheetType.BUILDER );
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
				GameObject item;
				// BIG items use the large prefab; every other size uses the small one.
				if( data.Size == SaleItemSize.BIG )
				{
					item = Instantiate( this.bigItemPrefab , this.parentGrid );
				}
				else
				{
					item = Instantiate( this.smallItemPrefab , this.parentGrid );
				}

				widget = item.GetComponent<OfferWidget>();

				// The quantity is wrapped in a yellow TextMeshPro rich-text color tag.
				widget.Init( $"<color=#ffff00>{data.quantity.ToResource()}</color>" , LanguageWrapper.Get( data.translation_key , LanguageSheetType.BUILDER ) , assetProvider.ProvideResourceByName<Sprite>( data.icon , false ) );
				widget.SetIconNativeSize();
				this.widgets.Add( item );
			}


			// Only the last widget created gets SetAsLast, because widget holds the final loop
			// value.
			widget.SetAsLast();

			// Unparents every child of the grid, including the widgets just added, so each appears
			// only when AnimateWidgets parents it back.
			this.parentGrid.DetachChildren();
		}

		private IEnumerator AnimateWidgets()
		{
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

				// The wait runs even for destroyed entries. With 4 widgets and 0.15 s, they are
				// parented at 0, 0.15, 0.30 and 0.45 s, and the particles start at 0.60 s.
				yield return new WaitForSeconds( widgetsDelay );
			}
			this.bgParticles.Play();
		}

		private void Buy()
		{
			MenuProvider.LoadingOn();
			// The loading overlay stays on until OnSuccess or OnFail turns it off.
			salesSystem.Purchase( this.sale.Id , this.OnSuccess , this.OnFail );
		}

		private void OnSuccess( Zaltanix.Core.Game.Server.Calls.InApp.Sales.CallPurchaseSale obj )
		{
			MenuProvider.LoadingOff();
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
			this.bubbleController.Dispose();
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
