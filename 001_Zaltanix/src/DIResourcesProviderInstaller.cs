/*
 * Binds the ResourcesProvider assigned in the inspector as the container's single shared instance.
 */
using Zenject;
using UnityEngine;
using Zaltanix.Rings.Resource;
using zaltanix.corebase;

public class DIResourcesProviderInstaller : MonoInstaller
{
    /// <summary>
    /// Assigned in the inspector. Every injection of ResourcesProvider receives this exact object.
    /// </summary>
    public ResourcesProvider resourcesProvider;

    public override void InstallBindings()
    {
        Container.Bind<ResourcesProvider>().FromInstance(resourcesProvider).AsSingle();
    }
}
