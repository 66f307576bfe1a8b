// Stand-in for Zenject's attributes, installers and contexts (Extenject). ProjectContext.Instance instantiates the
// "ProjectContext" prefab from Resources (the host registers it), installs its MonoInstallers, injects its objects and
// keeps it across scenes; a SceneContext runs first in its scene (execution order -9999), installs into a child
// container and injects every MonoBehaviour of its scene before their Awake. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : Attribute { }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }

    public abstract class InstallerBase
    {
        [Inject] DiContainer container;
        protected DiContainer Container { get { return container; } }
        public abstract void InstallBindings();
    }
    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) { container.Instantiate<TDerived>().InstallBindings(); }
    }

    public class MonoInstaller : MonoBehaviour
    {
        [Inject] DiContainer container;
        protected DiContainer Container { get { return container; } }
        public virtual void InstallBindings() { }
    }
    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public abstract DiContainer Container { get; }

        protected void Install(DiContainer container, GameObject[] roots)
        {
            foreach (var installer in Installers.Where(i => i != null))
            {
                container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var root in roots)
                foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (!(mb is MonoInstaller) && !(mb is Context)) container.Inject(mb);
            container.ResolveRoots();
        }

        protected static void Tick(DiContainer container)
        {
            foreach (var t in container.Tickables) t.Tick();
        }
    }

    public class ProjectContext : Context
    {
        static ProjectContext instance;
        DiContainer container;

        static ProjectContext() { EngineLoop.onReset += () => instance = null; }

        public static bool HasInstance { get { return instance != null; } }
        public override DiContainer Container { get { return container; } }

        public static ProjectContext Instance
        {
            get
            {
                if (instance == null)
                {
                    var prefab = Resources.Load<GameObject>("ProjectContext");
                    GameObject go;
                    if (prefab != null)
                    {
                        bool active = prefab.activeSelf;
                        prefab.SetActive(false);
                        go = Instantiate(prefab);
                        prefab.SetActive(active);
                        go.name = "ProjectContext";
                    }
                    else
                    {
                        go = new GameObject("ProjectContext");
                        go.SetActive(false);
                    }
                    DontDestroyOnLoad(go);
                    instance = go.GetComponent<ProjectContext>() ?? go.AddComponent<ProjectContext>();
                    if (instance.Installers.Count == 0) instance.Installers.AddRange(go.GetComponents<MonoInstaller>());
                    instance.container = new DiContainer();
                    instance.container.Bind<Context>().FromInstance(instance);
                    instance.Install(instance.container, new[] { go });
                    go.SetActive(true);
                }
                return instance;
            }
        }

        void Update() { Tick(container); }
    }

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        DiContainer container;
        public override DiContainer Container { get { return container; } }

        void Awake()
        {
            container = new DiContainer(ProjectContext.Instance.Container);
            container.Bind<SceneContext>().FromInstance(this);
            container.Bind<Context>().FromInstance(this);
            Install(container, gameObject.scene.GetRootGameObjects());
        }

        void Update() { Tick(container); }
    }
}
