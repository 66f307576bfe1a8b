// What a ZenjectBinding component does in a scene or prefab: binds an object of the scene (or a new object of the
// named concrete type) to contracts of its context, where no installer of the game binds what the code injects
// (RestartManager, IAREngine, the in-app systems).
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Host
{
    public class BindInstance : MonoInstaller
    {
        public Component instance;
        /// <summary>
        /// The contracts' (separated by ';') and the concrete type's assembly-qualified names (kept as text so that
        /// prefab copies keep them).
        /// </summary>
        public string contract, concrete;

        public override void InstallBindings()
        {
            var contracts = contract.Split(';').Select(name => Type.GetType(name, true)).ToArray();
            if (instance != null) Container.Bind(contracts).FromInstance(instance);
            else Container.Bind(contracts).To(Type.GetType(concrete, true)).AsSingle();
        }

        public static string Names(params Type[] types)
        {
            return string.Join(";", types.Select(t => t.AssemblyQualifiedName));
        }
    }
}
