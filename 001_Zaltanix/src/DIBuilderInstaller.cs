/*
 * Registers four scene objects assigned in the Inspector with the Zenject container, so any class
 * that injects BuildingsButtonsWarehouse, BuildingConstructorManager, BuildingConstruictionMenuUI
 * or ParticlesToResources receives exactly these instances.
 */
using UnityEngine;
using Zenject;
using Zaltanix.Rings.UI;

public class DIBuilderInstaller : MonoInstaller {

    [SerializeField]
    private BuildingsButtonsWarehouse buildingsButtonsWarehouse;
    [SerializeField]
    private BuildingConstructorManager buildingManager;
    [SerializeField]
    private BuildingConstruictionMenuUI buildingConstruction;
    [SerializeField]
    private ParticlesToResources particlesToResources;

    /// <summary>
    /// Zenject runs this while building the container, so the fields must be assigned before the
    /// scene's injection pass.
    /// </summary>
    public override void InstallBindings()
    {
        Container.Bind<BuildingsButtonsWarehouse>().FromInstance(buildingsButtonsWarehouse);
        Container.Bind<BuildingConstructorManager>().FromInstance(buildingManager);
        Container.Bind<BuildingConstruictionMenuUI>().FromInstance(buildingConstruction);
        Container.Bind<ParticlesToResources>().FromInstance(particlesToResources);
    }
}
