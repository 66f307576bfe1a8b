// Stand-in for Zenject's fluent binders (Extenject): Bind<T>().WithId().To<U>().FromInstance/FromResolve/FromMethod
// .AsSingle/AsCached/AsTransient().NonLazy(), and the factory binder. Written for this project.
using System;
using System.Linq;

namespace Zenject
{
    public class ConcreteIdBinder<TContract>
    {
        readonly DiContainer container;
        readonly DiContainer.Binding[] bindings;

        internal ConcreteIdBinder(DiContainer container, DiContainer.Binding[] bindings)
        {
            this.container = container;
            this.bindings = bindings;
        }

        ConcreteIdBinder<TContract> Each(Action<DiContainer.Binding> action)
        {
            foreach (var b in bindings) action(b);
            return this;
        }

        public ConcreteIdBinder<TContract> WithId(object id) { return Each(b => b.id = id); }
        public ConcreteIdBinder<TContract> To<TConcrete>() { return To(typeof(TConcrete)); }
        public ConcreteIdBinder<TContract> To(Type concrete) { return Each(b => b.concrete = concrete); }
        public ConcreteIdBinder<TContract> ToSelf() { return this; }
        public ConcreteIdBinder<TContract> FromNew() { return this; }
        public ConcreteIdBinder<TContract> FromInstance(object instance)
        {
            return Each(b =>
            {
                b.instance = instance;
                b.hasInstance = true;
                if (instance != null && b.concrete == b.contract) b.concrete = instance.GetType();
            });
        }
        public ConcreteIdBinder<TContract> FromResolve() { return Each(b => b.fromResolve = true); }
        public ConcreteIdBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            return Each(b => b.method = c => method(new InjectContext(c)));
        }
        public ConcreteIdBinder<TContract> AsSingle() { return Each(b => b.single = true); }
        public ConcreteIdBinder<TContract> AsCached() { return Each(b => b.cached = true); }
        public ConcreteIdBinder<TContract> AsTransient() { return this; }
        public ConcreteIdBinder<TContract> NonLazy() { return Each(b => b.nonLazy = true); }
        public ConcreteIdBinder<TContract> Lazy() { return Each(b => b.nonLazy = false); }
    }

    public class InjectContext
    {
        public DiContainer Container { get; }
        internal InjectContext(DiContainer container) { Container = container; }
    }

    public class FactoryBinder
    {
        readonly DiContainer container;
        readonly DiContainer.Binding binding;
        internal Type concrete;

        internal FactoryBinder(DiContainer container, DiContainer.Binding binding, Type value)
        {
            this.container = container;
            this.binding = binding;
            concrete = value;
        }

        public FactoryBinder To<TConcrete>() { concrete = typeof(TConcrete); return this; }
        public FactoryBinder WithId(object id) { binding.id = id; return this; }
        public FactoryBinder AsSingle() { return this; }
        public FactoryBinder AsCached() { return this; }
        public FactoryBinder NonLazy() { binding.nonLazy = true; return this; }
    }
}
