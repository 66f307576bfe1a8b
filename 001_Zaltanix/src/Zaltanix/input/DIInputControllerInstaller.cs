/*
 * Binds the Inspector-assigned InputController as the container's single instance, so every
 * injection of InputController gets this scene object.
 */
using Zaltanix.Tasks;
using UnityEngine;
using Zenject;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using Zaltanix.Rings.Utils;

namespace zaltanix.input{
	public class DIInputControllerInstaller : MonoInstaller
	{
		public InputController inputController;

		public override void InstallBindings ()
		{

			Container.Bind<InputController>().FromInstance(inputController).AsSingle();
		}
	}

}
