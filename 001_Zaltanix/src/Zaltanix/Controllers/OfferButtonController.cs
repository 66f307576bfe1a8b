using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Sales;
using Zaltanix.Rings.UI;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Controllers
{
	// The main menu's offer button: opens the popup of the running sale, by itself once a day.
	public class OfferButtonController : MonoBehaviour
	{
		private const string LAST_OFFER_TIME = "lastOfferTime";

		[Inject] private IWarehouse<ISale> salesWarehouse;
		[Inject] private ServerTimeController serverTime;

		public Button button;

		private IRingsSale sale;

		public void Setup()
		{
			int now = serverTime.GetServerTimestamp();
			sale = salesWarehouse.OfType<IRingsSale>().FirstOrDefault(s => s.Description != null && s.EndTime > now);
			button.onClick.RemoveListener(OpenOffer);
			button.onClick.AddListener(OpenOffer);
		}

		public void ShowOfferMenuAtInitialize()
		{
			if (sale == null)
			{
				gameObject.SetActive(false);
				return;
			}
			if (PlayerPrefs.GetString(LAST_OFFER_TIME, "0") != EndOfToday().ToBinary().ToString())
				OpenOffer();
		}

		public void OpenOffer()
		{
			if (sale == null)
				return;
			AudioCollection._instance?.Play("ui_click");
			PlayerPrefs.SetString(LAST_OFFER_TIME, EndOfToday().ToBinary().ToString());
			if (sale.Description.popup_type == "SALE_A")
			{
				SalesPopupA menu = MenuProvider.GetMenu<SalesPopupA>(TYPE_MENU.SalePopupA);
				menu.Setup(sale);
				MenuProvider.GoNextMenu(menu);
			}
			else
			{
				SalesPopupB menu = MenuProvider.GetMenu<SalesPopupB>(TYPE_MENU.SalePopupB);
				menu.Setup(sale);
				MenuProvider.GoNextMenu(menu);
			}
		}

		private static DateTime EndOfToday()
		{
			return DateTime.Today.AddDays(1).AddTicks(-1);
		}
	}
}
