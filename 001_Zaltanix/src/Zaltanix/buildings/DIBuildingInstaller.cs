/*
 * Zenject installer for the building system. The installer creates its BuildingsController when it
 * is constructed and registers it with FromInstance, so every injection gets that exact object.
 * BuildingSystem is a single instance per container, and Building is bound with no scope given.
 */
using UnityEngine;
using Zenject;
using zaltanix.buildings;

namespace zaltanix.buildings
{
    public class DIBuildingInstaller : MonoInstaller<DIBuildingInstaller>
    {
        #region MEMBERS

        //-----------------------------------------------------
        // MEMBERS
        //-----------------------------------------------------

        BuildingsController _buildings = new BuildingsController();
        #endregion

        #region MonoInstaller METHODS

        //-----------------------------------------------------
        // MonoInstaller METHODS
        //-----------------------------------------------------
        
        public override void InstallBindings()
        {
            Container.Bind<Building>();
            Container.Bind<BuildingsController>().FromInstance(_buildings).AsSingle();        
            Container.Bind<BuildingSystem>().AsSingle();  
        }     

        #endregion
    }
}
