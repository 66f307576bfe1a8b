// What a ZenjectBinding component does in a scene or prefab: binds an object of the scene to a contract of its
// context (used where no installer of the game binds an object the code injects, e.g. RestartManager).
using System;
using UnityEngine;
using Zenject;

namespace Host
{
    public class BindInstance : MonoInstaller
    {
        public Component instance;
        /// <summary>The contract's assembly-qualified type name (kept as text so that prefab copies keep it).</summary>
        public string contract;

        public override void InstallBindings()
        {
            Container.Bind(Type.GetType(contract, true)).FromInstance(instance);
        }
    }
}
