using UnityEngine;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zenject;

namespace zaltanix.coreserver
{
	/// <summary>
	/// The game server's client, on the ProjectContext: its settings, clock, call factory and the object that runs
	/// the calls, the login, and the framework calls the game resolves or whose factories it injects (the other call
	/// factories are bound by the game's own installers).
	/// </summary>
	public class DICoreServerInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<CoreServerSettings>().AsSingle();
			Container.Bind<ServerTimeController>().AsSingle();
			Container.Bind<CallFactory>().AsSingle();

			GameObject runner = new GameObject("CoreServerCalls");
			DontDestroyOnLoad(runner);
			Container.Bind<CallsRunner>().FromInstance(runner.AddComponent<CallsRunner>());

			Container.Bind<CallUserController>().AsSingle();
			Container.Bind<ICallUserController>().To<CallUserController>().FromResolve();
			Container.Bind<ICallGeoIp>().To<CallGeoIp>();

			Container.Bind<CallCreateMainBuilding>();
			Container.Bind<CallCreate>();
			Container.Bind<CallCreateInstantly>();
			Container.Bind<CallLevelUp>();
			Container.Bind<CallLevelUpInstantly>();
			Container.Bind<CallCancelLevelUp>();
			Container.Bind<CallFinishLevelUp>();
			Container.Bind<CallFinishLevelUpInstantly>();
			Container.Bind<CallProduce>();
			Container.Bind<CallCollect>();
			Container.Bind<CallBoost>();
			Container.Bind<CallCraftItem>();
			Container.Bind<CallImproveItem>();
			Container.Bind<CallInGame>();

			Container.BindFactory<CallTestTid, CallTestTid.Factory>();
			Container.BindFactory<CallRefreshSales, CallRefreshSales.Factory>();
			Container.BindFactory<CallPurchaseSale, CallPurchaseSale.Factory>();
		}
	}
}
