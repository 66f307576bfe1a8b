/*
 * Zenject installer that registers the Kongregate analytics pieces in the container: a factory for
 * SetKongDataCall, each event collector as one shared instance created eagerly at install time,
 * and the scene's KongregateRingsController. These bindings resolve the [Inject] fields of the
 * controller and of the collectors it uses.
 */
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Kongregate.Calls;
using Zaltanix.Kongregate.Analytics.Collectors;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using UnityEngine;
using Zenject;

public class DIKongregateInstaller : MonoInstaller
{
    public KongregateRingsController kongregateController;

    public override void InstallBindings()
    {
        Container.BindFactory<SetKongDataCall, SetKongDataCall.Factory>().NonLazy();

        Container.Bind<NavActionsCollector>().AsSingle().NonLazy();
        Container.Bind<SocialActionsCollector>().AsSingle().NonLazy();
        Container.Bind<BackgroundVisitsCollector>().AsSingle().NonLazy();
        Container.Bind<ForegroundVisitsCollector>().AsSingle().NonLazy();
        Container.Bind<LoadingCollector>().AsSingle().NonLazy();
        Container.Bind<PlayEndsCollector>().AsSingle().NonLazy();
        Container.Bind<PlayStartsCollector>().AsSingle().NonLazy();
        Container.Bind<SessionEndsCollector>().AsSingle().NonLazy();
        Container.Bind<SessionStartsCollector>().AsSingle().NonLazy();
        Container.Bind<AdStartCollector>().AsSingle().NonLazy();
        Container.Bind<AdEndCollector>().AsSingle().NonLazy();
        Container.Bind<CommonPropsCollector>().AsSingle().NonLazy();
        Container.Bind<IAPAttempCollector>().AsSingle().NonLazy();
        Container.Bind<IAPFailsCollector>().AsSingle().NonLazy();
        Container.Bind<IAPTransactionCollector>().AsSingle().NonLazy();
        Container.Bind<TutorialStepEndsCollector>().AsSingle().NonLazy();
        Container.Bind<EconomyTransactionsCollector>().AsSingle().NonLazy();
        Container.Bind<TaskCompleteCollector>().AsSingle().NonLazy();
        // The controller is taken from the inspector field rather than constructed, so
        // kongregateController must be assigned in the scene. AsSingle makes every injection
        // receive that same object.
        Container.Bind<KongregateRingsController>().FromInstance(kongregateController).AsSingle();
    }
}
