// Stand-in for Zenject's Factory<...> classes (Extenject): Create(...) makes the bound value type through the
// container, passing the parameters to its constructor and [Inject] members. Written for this project.
using System;

namespace Zenject
{
    public interface IFactory { }
    public interface IFactory<TValue> : IFactory { TValue Create(); }
    public interface IFactory<TParam1, TValue> : IFactory { TValue Create(TParam1 param); }
    public interface IFactory<TParam1, TParam2, TValue> : IFactory { TValue Create(TParam1 param1, TParam2 param2); }
    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory { TValue Create(TParam1 param1, TParam2 param2, TParam3 param3); }

    internal interface IFactoryBase { void Setup(DiContainer container, Type concrete); }

    public abstract class FactoryBase<TValue> : IFactoryBase
    {
        DiContainer container;
        Type concrete = typeof(TValue);

        void IFactoryBase.Setup(DiContainer c, Type type)
        {
            container = c;
            concrete = type;
        }

        [Inject]
        void Construct(DiContainer c) { if (container == null) container = c; }

        protected TValue CreateInternal(params object[] args) { return (TValue)container.Instantiate(concrete, args); }
    }

    public class Factory<TValue> : FactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create() { return CreateInternal(); }
    }
    public class Factory<TParam1, TValue> : FactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param) { return CreateInternal(param); }
    }
    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2) { return CreateInternal(param1, param2); }
    }
    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3) { return CreateInternal(param1, param2, param3); }
    }
    public class PlaceholderFactory<TValue> : Factory<TValue> { }
    public class PlaceholderFactory<TParam1, TValue> : Factory<TParam1, TValue> { }
    public class PlaceholderFactory<TParam1, TParam2, TValue> : Factory<TParam1, TParam2, TValue> { }
}
