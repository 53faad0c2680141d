// Stand-in for Zenject's fluent binder chain (4.x names): each step records into one BindInfo.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class BindInfo
    {
        public Type ConcreteType;
        public object Instance;
        public bool HasInstance;
        public UnityEngine.Object Prefab;
        public string PrefabResource;
        /// <summary>For a factory: how it makes each value.</summary>
        public BindInfo FactoryProduct;
        public string GameObjectName;
        public bool Single;
        public bool NonLazy;
        public readonly List<Type> WhenInjectedInto = new List<Type>();

        public BindInfo(Type contractType)
        {
            ConcreteType = contractType;
        }
    }

    public class NonLazyBinder
    {
        protected readonly BindInfo BindInfo;

        public NonLazyBinder(BindInfo bindInfo)
        {
            BindInfo = bindInfo;
        }

        public void NonLazy()
        {
            BindInfo.NonLazy = true;
        }
    }

    public class InheritInSubContainersBinder : NonLazyBinder
    {
        public InheritInSubContainersBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class ConditionBinder : InheritInSubContainersBinder
    {
        public ConditionBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public InheritInSubContainersBinder WhenInjectedInto<T>()
        {
            return WhenInjectedInto(typeof(T));
        }

        public InheritInSubContainersBinder WhenInjectedInto(params Type[] targets)
        {
            BindInfo.WhenInjectedInto.AddRange(targets);
            return this;
        }
    }

    public class ArgumentsBinder : ConditionBinder
    {
        public ArgumentsBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class ScopeBinder : ConditionBinder
    {
        public ScopeBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ConditionBinder AsSingle()
        {
            BindInfo.Single = true;
            return this;
        }
    }

    public class ScopeArgBinder : ArgumentsBinder
    {
        public ScopeArgBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ArgumentsBinder AsSingle()
        {
            BindInfo.Single = true;
            return this;
        }
    }

    public class IdScopeBinder : ScopeBinder
    {
        public IdScopeBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class GameObjectGroupNameScopeArgBinder : ScopeArgBinder
    {
        public GameObjectGroupNameScopeArgBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class GameObjectNameGroupNameScopeArgBinder : GameObjectGroupNameScopeArgBinder
    {
        public GameObjectNameGroupNameScopeArgBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public GameObjectGroupNameScopeArgBinder WithGameObjectName(string gameObjectName)
        {
            BindInfo.GameObjectName = gameObjectName;
            return this;
        }
    }

    public class FromBinder : ScopeArgBinder
    {
        public FromBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeBinder FromInstance(object instance)
        {
            BindInfo.Instance = instance;
            BindInfo.HasInstance = true;
            return new ScopeBinder(BindInfo);
        }

        public GameObjectNameGroupNameScopeArgBinder FromPrefab(UnityEngine.Object prefab)
        {
            BindInfo.Prefab = prefab;
            return new GameObjectNameGroupNameScopeArgBinder(BindInfo);
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        public FromBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeBinder FromInstance(TContract instance)
        {
            return base.FromInstance(instance);
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        public ConcreteBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            BindInfo.ConcreteType = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(BindInfo);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        public ConcreteIdBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class ConcreteIdBinderNonGeneric : FromBinder
    {
        public ConcreteIdBinderNonGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public FromBinder To(Type concreteType)
        {
            BindInfo.ConcreteType = concreteType;
            return this;
        }
    }
}
