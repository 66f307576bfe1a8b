/*
 * Registers the scene's kernel objects, settings and push-notification API in the Zenject
 * container so injected classes can receive them. It also binds the container under the id
 * "MainContainer" and maps ILogFilter to SimpleLogFilter.
 */
using zaltanix.corebase;
using zaltanix.kernel;
using zaltanix.localpushnotification;
using Zenject;

public class DIRingsKernelInstaller : MonoInstaller
{
    public KernelSettings settings;
    public Kernel kernel;
    public LocalPushNotificationApi notificationApi;
    public GameSettings gameSettings;
    public DIRingsKernelInstaller()
    {
    }

    public override void InstallBindings()
    {
        // Binding the container to itself under an id lets classes that ask for DiContainer with
        // that id receive this same container.
        Container.Bind<DiContainer>()
            .WithId("MainContainer")
            .FromInstance(Container).AsSingle();

        // Each FromInstance binding hands out the object assigned to the matching public field, so
        // those fields must be set before bindings install.
        Container.Bind<KernelSettings>().FromInstance(settings).AsSingle();
        Container.Bind<Kernel>().FromInstance(kernel).AsSingle();
       
        Container.Bind<GameSettings>().FromInstance(gameSettings);
        Container.Bind<LocalPushNotificationApi>().FromInstance(notificationApi).AsSingle();
        
        Container.Bind<ILogFilter>().To<SimpleLogFilter>().AsSingle();
    }
}
