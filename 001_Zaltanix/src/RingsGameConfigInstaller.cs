/*
 * A Zenject installer that binds two single shared instances in the container: the RingsGameConfig
 * asset assigned in the inspector, and a newly constructed BattleLevelConfig.
 */
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using UnityEngine;
using Zenject;

public class RingsGameConfigInstaller : MonoInstaller {

    public RingsGameConfig ringsGameConfigInstaller;
    public override void InstallBindings() {


        this.Container.Bind<RingsGameConfig>().FromInstance(ringsGameConfigInstaller).AsSingle();

        this.Container.Bind<BattleLevelConfig>().FromInstance(new BattleLevelConfig()).AsSingle();

    }
}
