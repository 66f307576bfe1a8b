/*
 * Binds the inspector-assigned IronSourceSettings asset and VideoAdSystem component as single
 * instances, so injections of either type receive exactly these objects.
 */
using zaltanix.video;
using Zenject;

public class DIVideoAdInstaller : MonoInstaller {
    #region serializable fields

    public IronSourceSettings IronSourceSettings;
    public VideoAdSystem videoAdSystem;
    
    #endregion
    
    public override void InstallBindings() {
        Container.Bind<IronSourceSettings>().FromInstance(IronSourceSettings).AsSingle();
        Container.Bind<VideoAdSystem>().FromInstance(videoAdSystem).AsSingle();
    }

}
