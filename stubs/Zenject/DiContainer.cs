// Stand-in for Zenject's DiContainer (Extenject, a dependency-injection library): bindings by contract type and id,
// resolved through the parent containers, with constructor, field, property and method injection ([Inject], Id,
// Optional), singletons, factories, NonLazy and IInitializable/ITickable. Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        internal sealed class Binding
        {
            public Type contract;
            public object id;
            public Type concrete;
            public object instance;
            public bool hasInstance, fromResolve, single, cached, nonLazy, instanceInjected;
            public Func<DiContainer, object> method;
            public object cachedValue;
            public bool hasCached;
        }

        readonly Dictionary<Type, List<Binding>> bindings = new Dictionary<Type, List<Binding>>();
        readonly List<Binding> all = new List<Binding>();
        readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        readonly HashSet<Binding> resolving = new HashSet<Binding>();
        public DiContainer ParentContainer { get; }

        public DiContainer() : this(null) { }
        public DiContainer(DiContainer parent)
        {
            ParentContainer = parent;
            Bind<DiContainer>().FromInstance(this);
        }

        internal Binding AddBinding(Type contract)
        {
            var b = new Binding { contract = contract, concrete = contract };
            if (!bindings.TryGetValue(contract, out var list)) bindings[contract] = list = new List<Binding>();
            list.Add(b);
            all.Add(b);
            return b;
        }

        public ConcreteIdBinder<TContract> Bind<TContract>() { return new ConcreteIdBinder<TContract>(this, new[] { AddBinding(typeof(TContract)) }); }
        public ConcreteIdBinder<object> Bind(params Type[] contracts) { return new ConcreteIdBinder<object>(this, contracts.Select(AddBinding).ToArray()); }
        public ConcreteIdBinder<T> BindAllInterfacesAndSelf<T>() { return BindInterfacesAndSelfTo<T>(); }
        public ConcreteIdBinder<T> BindInterfacesAndSelfTo<T>()
        {
            var types = typeof(T).GetInterfaces().Concat(new[] { typeof(T) });
            return new ConcreteIdBinder<T>(this, types.Select(AddBinding).ToArray()).To<T>();
        }
        public ConcreteIdBinder<T> BindInterfacesTo<T>() { return new ConcreteIdBinder<T>(this, typeof(T).GetInterfaces().Select(AddBinding).ToArray()).To<T>(); }
        public ConcreteIdBinder<T> BindInstance<T>(T instance) { return Bind<T>().FromInstance(instance); }

        public FactoryBinder BindFactory<TValue, TFactory>() { return BindFactoryOf(typeof(TValue), typeof(TFactory)); }
        public FactoryBinder BindFactory<TParam1, TValue, TFactory>() { return BindFactoryOf(typeof(TValue), typeof(TFactory)); }
        public FactoryBinder BindFactory<TParam1, TParam2, TValue, TFactory>() { return BindFactoryOf(typeof(TValue), typeof(TFactory)); }
        public FactoryBinder BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>() { return BindFactoryOf(typeof(TValue), typeof(TFactory)); }
        public FactoryBinder BindFactory<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>() { return BindFactoryOf(typeof(TValue), typeof(TFactory)); }

        FactoryBinder BindFactoryOf(Type value, Type factory)
        {
            var b = AddBinding(factory);
            b.single = true;
            var binder = new FactoryBinder(this, b, value);
            b.method = c =>
            {
                var f = (IFactoryBase)c.Instantiate(factory);
                f.Setup(this, binder.concrete);
                return f;
            };
            return binder;
        }

        public bool HasBinding<T>() { return HasBinding(typeof(T), null); }
        public bool HasBinding(Type type, object id)
        {
            for (var c = this; c != null; c = c.ParentContainer)
                if (c.bindings.TryGetValue(type, out var list) && list.Any(b => Equals(b.id, id))) return true;
            return false;
        }

        public T Resolve<T>() { return (T)Resolve(typeof(T)); }
        public object Resolve(Type type) { return ResolveId(type, null); }
        public T ResolveId<T>(object id) { return (T)ResolveId(typeof(T), id); }
        public object ResolveId(Type type, object id)
        {
            if (TryResolve(type, id, out var value)) return value;
            throw new ZenjectException("Unable to resolve '" + type.FullName + "'" + (id != null ? " with ID '" + id + "'" : "") + ".");
        }
        public T TryResolve<T>() where T : class { return TryResolve(typeof(T), null, out var v) ? (T)v : null; }
        public object TryResolve(Type type) { return TryResolve(type, null, out var v) ? v : null; }

        public List<T> ResolveAll<T>() { return ResolveAll(typeof(T)).Cast<T>().ToList(); }
        public IList ResolveAll(Type type)
        {
            var result = new List<object>();
            for (var c = this; c != null; c = c.ParentContainer)
                if (c.bindings.TryGetValue(type, out var list))
                    foreach (var b in list.Where(b => b.id == null).ToList()) result.Add(c.Produce(b));
            return result;
        }

        internal bool TryResolve(Type type, object id, out object value)
        {
            for (var c = this; c != null; c = c.ParentContainer)
            {
                if (!c.bindings.TryGetValue(type, out var list)) continue;
                var matches = list.Where(b => Equals(b.id, id)).ToList();
                if (matches.Count == 0) continue;
                if (matches.Count > 1) throw new ZenjectException("Found multiple matches when only one was expected for type '" + type.FullName + "'.");
                value = c.Produce(matches[0]);
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var itemType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in ResolveAll(itemType)) list.Add(item);
                value = list;
                return true;
            }
            value = null;
            return false;
        }

        object Produce(Binding b)
        {
            if (b.hasInstance)
            {
                InjectInstance(b);
                return b.instance;
            }
            if (b.cached && b.hasCached) return b.cachedValue;
            if (b.single && b.method == null && !b.fromResolve && singletons.TryGetValue(b.concrete, out var single)) return single;
            if (b.single && b.method != null && b.hasCached) return b.cachedValue;
            if (!resolving.Add(b)) throw new ZenjectException("Found circular dependency when creating type '" + b.concrete.FullName + "'.");
            object value;
            try
            {
                if (b.method != null) value = b.method(this);
                else if (b.fromResolve) value = Resolve(b.concrete);
                else value = Instantiate(b.concrete, new object[0], created =>
                {
                    // a singleton is known before its fields are injected, so two of them may inject each other, as in Zenject
                    if (!b.single && !b.cached) return;
                    if (b.single) singletons[b.concrete] = created;
                    b.cachedValue = created;
                    b.hasCached = true;
                    resolving.Remove(b);
                });
            }
            finally { resolving.Remove(b); }
            if (b.single && b.method == null && !b.fromResolve) singletons[b.concrete] = value;
            if (b.cached || b.single) { b.cachedValue = value; b.hasCached = true; }
            return value;
        }

        // An instance bound with FromInstance is injected once, after installing (scene objects are injected by their context).
        void InjectInstance(Binding b)
        {
            if (b.instanceInjected) return;
            b.instanceInjected = true;
            if (b.instance != null && !(b.instance is Component) && !(b.instance is DiContainer) && injectedInstances.Add(b.instance)) Inject(b.instance);
        }
        readonly HashSet<object> injectedInstances = new HashSet<object>(ReferenceEqualityComparer.Instance);

        // ---- instantiation and injection ----------------------------------------------------------------------------

        public T Instantiate<T>() { return (T)Instantiate(typeof(T), new object[0]); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }
        public object Instantiate(Type type) { return Instantiate(type, new object[0]); }
        public object Instantiate(Type type, IEnumerable<object> extraArgs) { return Instantiate(type, extraArgs, null); }

        object Instantiate(Type type, IEnumerable<object> extraArgs, Action<object> onCreated)
        {
            var args = extraArgs.ToList();
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(type.Name);
                var c = go.AddComponent(type);
                onCreated?.Invoke(c);
                Inject(c, args);
                return c;
            }
            if (type.IsAbstract || type.IsInterface) throw new ZenjectException("Unable to instantiate abstract type '" + type.FullName + "'.");
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.GetCustomAttribute<InjectAttribute>() != null)
                ?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            var values = ctor.GetParameters().Select(p => ValueFor(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.IsOptional || p.GetCustomAttribute<InjectOptionalAttribute>() != null, args, type, p.Name)).ToArray();
            object instance;
            try { instance = ctor.Invoke(values); }
            catch (TargetInvocationException e) { throw new ZenjectException("Error while constructing '" + type.FullName + "': " + e.InnerException); }
            onCreated?.Invoke(instance);
            Inject(instance, args);
            return instance;
        }

        object ValueFor(Type type, InjectAttribute attr, bool optional, List<object> args, Type owner, string member)
        {
            var extra = args.FirstOrDefault(a => a != null && type.IsInstanceOfType(a));
            if (extra != null && (attr == null || attr.Id == null))
            {
                args.Remove(extra);
                return extra;
            }
            object id = attr?.Id;
            if (TryResolve(type, id, out var value)) return value;
            if (optional || (attr != null && attr.Optional)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            throw new ZenjectException("Unable to resolve '" + type.FullName + "'" + (id != null ? " with ID '" + id + "'" : "") + " while building object with type '" + owner.FullName + "' (" + member + ").");
        }

        public void Inject(object injectable) { Inject(injectable, new object[0]); }
        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            var args = extraArgs.ToList();
            var chain = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (var f in t.GetFields(flags))
                {
                    var attr = f.GetCustomAttribute<InjectAttribute>();
                    if (attr != null || f.GetCustomAttribute<InjectOptionalAttribute>() != null)
                        f.SetValue(injectable, ValueFor(f.FieldType, attr, attr == null, args, t, f.Name));
                }
                foreach (var p in t.GetProperties(flags))
                {
                    var attr = p.GetCustomAttribute<InjectAttribute>();
                    if (attr != null || p.GetCustomAttribute<InjectOptionalAttribute>() != null)
                        p.SetValue(injectable, ValueFor(p.PropertyType, attr, attr == null, args, t, p.Name));
                }
            }
            foreach (var t in chain)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.GetCustomAttribute<InjectAttribute>() != null)
                    {
                        var values = m.GetParameters().Select(p => ValueFor(p.ParameterType, p.GetCustomAttribute<InjectAttribute>(), p.IsOptional, args, t, p.Name)).ToArray();
                        try { m.Invoke(injectable, values); }
                        catch (TargetInvocationException e) { throw new ZenjectException("Error in [Inject] method " + t.Name + "." + m.Name + ": " + e.InnerException); }
                    }
        }

        /// <summary>Injects every MonoBehaviour on the object and its children, including inactive ones.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
        }
        public T InjectGameObjectForComponent<T>(GameObject gameObject) where T : Component
        {
            InjectGameObject(gameObject);
            return gameObject.GetComponentInChildren<T>(true);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab) { return InstantiatePrefab(prefab, null); }
        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent)
        {
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            var go = UnityEngine.Object.Instantiate(source, parent);
            source.SetActive(wasActive);
            InjectGameObject(go);
            go.SetActive(wasActive);
            return go;
        }
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parent = null) { return InstantiatePrefab(prefab, parent).GetComponentInChildren<T>(true); }
        public GameObject InstantiatePrefabResource(string resourcePath) { return InstantiatePrefabResource(resourcePath, null); }
        public GameObject InstantiatePrefabResource(string resourcePath, Transform parent)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null) throw new ZenjectException("Could not find prefab at resource location '" + resourcePath + "'.");
            return InstantiatePrefab(prefab, parent);
        }
        public T InstantiateComponent<T>(GameObject gameObject) where T : Component
        {
            var c = gameObject.AddComponent<T>();
            Inject(c);
            return c;
        }

        // ---- roots ------------------------------------------------------------------------------------------------

        /// <summary>Creates the NonLazy bindings, then calls Initialize on this container's IInitializables (as a context does after installing).</summary>
        public void ResolveRoots()
        {
            foreach (var b in all.Where(b => b.hasInstance).ToList()) InjectInstance(b);
            foreach (var b in all.Where(b => b.nonLazy).ToList()) Produce(b);
            if (bindings.TryGetValue(typeof(IInitializable), out var inits))
                foreach (var b in inits.ToList()) ((IInitializable)Produce(b)).Initialize();
        }
        internal IEnumerable<ITickable> Tickables
        {
            get { return bindings.TryGetValue(typeof(ITickable), out var list) ? list.Select(b => (ITickable)Produce(b)).ToList() : Enumerable.Empty<ITickable>(); }
        }
    }
}
