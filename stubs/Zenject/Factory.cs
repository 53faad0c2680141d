// Stand-in for Zenject's factories (4.x): Factory<TParam1, TValue>, made by the container from a BindFactory binding that says how to make each value.
using System;

namespace Zenject
{
    /// <summary>What the container hands a factory it makes: how to make one value from the Create parameters.</summary>
    internal interface IProvidedFactory
    {
        Func<object[], object> Provider { set; }
    }

    /// <summary>Each Create makes a new TValue as its binding says; the parameter is injected into it.</summary>
    public abstract class Factory<TParam1, TValue> : IProvidedFactory
    {
        private Func<object[], object> _provider;

        Func<object[], object> IProvidedFactory.Provider
        {
            set { _provider = value; }
        }

        public virtual TValue Create(TParam1 param)
        {
            return (TValue)_provider(new object[] { param });
        }
    }

    /// <summary>Says where a factory's values come from.</summary>
    public class FactoryFromBinder<TContract> : ConditionBinder
    {
        private readonly BindInfo _product;

        public FactoryFromBinder(BindInfo factoryInfo, BindInfo product) : base(factoryInfo)
        {
            _product = product;
        }

        /// <summary>The prefab that Resources.Load finds at the path when a value is made.</summary>
        public ConditionBinder FromPrefabResource(string resourcePath)
        {
            _product.PrefabResource = resourcePath;
            return this;
        }
    }
}
