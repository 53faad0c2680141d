// Stand-in for Zenject's DiContainer (4.x API): bindings, singletons shared per concrete type, [Inject] constructors, fields and methods.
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
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class DiContainer
    {
        private readonly Dictionary<Type, List<BindInfo>> _bindings = new Dictionary<Type, List<BindInfo>>();
        private readonly Dictionary<object, object> _singletons = new Dictionary<object, object>();
        private readonly List<BindInfo> _all = new List<BindInfo>();
        private object[] _extraArgs = new object[0];

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        /// <summary>Where objects made from prefabs go: the project context puts them under itself, so they live across scenes.</summary>
        public Transform DefaultParent { get; set; }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(typeof(TContract)));
        }

        public ConcreteIdBinderNonGeneric Bind(Type contractType)
        {
            return new ConcreteIdBinderNonGeneric(AddBinding(contractType));
        }

        public ConcreteBinderGeneric<TContract> Rebind<TContract>()
        {
            Unbind<TContract>();
            return Bind<TContract>();
        }

        public bool Unbind<TContract>()
        {
            if (_bindings.TryGetValue(typeof(TContract), out List<BindInfo> list))
            {
                _all.RemoveAll(list.Contains);
                return _bindings.Remove(typeof(TContract));
            }
            return false;
        }

        public IdScopeBinder BindInstance<TContract>(TContract instance)
        {
            BindInfo info = AddBinding(typeof(TContract));
            info.Instance = instance;
            info.HasInstance = true;
            return new IdScopeBinder(info);
        }

        /// <summary>Binds a factory, one for all, that makes a new TContract on each Create.</summary>
        public FactoryFromBinder<TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : Factory<TParam1, TContract>
        {
            BindInfo info = AddBinding(typeof(TFactory));
            info.Single = true;
            info.FactoryProduct = new BindInfo(typeof(TContract));
            return new FactoryFromBinder<TContract>(info, info.FactoryProduct);
        }

        public void Install(IInstaller installer)
        {
            Inject(installer);
            installer.InstallBindings();
        }

        public void Install<TInstaller>() where TInstaller : IInstaller
        {
            Install((IInstaller)Instantiate(typeof(TInstaller)));
        }

        /// <summary>Makes the objects of every binding marked NonLazy, as Zenject does once installing is over.</summary>
        public void ResolveDependencyRoots()
        {
            foreach (BindInfo info in _all.Where(b => b.NonLazy).ToList())
            {
                Get(info);
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type contractType)
        {
            return Resolve(contractType, null, false);
        }

        public List<T> ResolveAll<T>()
        {
            return ResolveAll(typeof(T), null).Cast<T>().ToList();
        }

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T));
        }

        public object Instantiate(Type type)
        {
            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            // No record of the types being built is kept, so a cycle of constructor dependencies
            // recurses until the stack overflows, where Zenject reports a circular dependency.
            object[] args = ctor.GetParameters().Select(p => Resolve(p.ParameterType, type, p.IsOptional)).ToArray();
            object instance;
            try
            {
                instance = ctor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            Inject(instance);
            return instance;
        }

        /// <summary>Fills the [Inject] fields, properties and methods of an object made elsewhere.</summary>
        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            List<Type> chain = new List<Type>();
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (field.IsDefined(typeof(InjectAttribute), true))
                    {
                        field.SetValue(target, Resolve(field.FieldType, target.GetType(), false));
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    if (property.IsDefined(typeof(InjectAttribute), true))
                    {
                        property.SetValue(target, Resolve(property.PropertyType, target.GetType(), false));
                    }
                }
            }
            foreach (Type t in chain)
            {
                foreach (MethodInfo method in t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                {
                    object[] args = method.GetParameters().Select(p => Resolve(p.ParameterType, target.GetType(), p.IsOptional)).ToArray();
                    try
                    {
                        method.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
        }

        /// <summary>Injects every MonoBehaviour on a game object and its children.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        private BindInfo AddBinding(Type contractType)
        {
            BindInfo info = new BindInfo(contractType);
            if (!_bindings.TryGetValue(contractType, out List<BindInfo> list))
            {
                _bindings[contractType] = list = new List<BindInfo>();
            }
            list.Add(info);
            _all.Add(info);
            return info;
        }

        private IEnumerable<BindInfo> Matching(Type contractType, Type injectedInto)
        {
            if (!_bindings.TryGetValue(contractType, out List<BindInfo> list))
            {
                return Enumerable.Empty<BindInfo>();
            }
            return list.Where(b => b.WhenInjectedInto.Count == 0 || (injectedInto != null && b.WhenInjectedInto.Any(t => t.IsAssignableFrom(injectedInto))));
        }

        private IEnumerable<object> ResolveAll(Type contractType, Type injectedInto)
        {
            return Matching(contractType, injectedInto).ToList().Select(Get);
        }

        private object Resolve(Type contractType, Type injectedInto, bool optional)
        {
            object extra = _extraArgs.FirstOrDefault(contractType.IsInstanceOfType);
            if (extra != null)
            {
                return extra;
            }
            List<BindInfo> matches = Matching(contractType, injectedInto).ToList();
            if (matches.Count == 0 && contractType.IsGenericType && contractType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = contractType.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(contractType);
                foreach (object o in ResolveAll(item, injectedInto))
                {
                    list.Add(o);
                }
                return list;
            }
            if (matches.Count == 0)
            {
                if (optional)
                {
                    return null;
                }
                throw new ZenjectException("Unable to resolve type '" + contractType + "'" + (injectedInto != null ? " while building object with type '" + injectedInto + "'" : ""));
            }
            BindInfo conditional = matches.FirstOrDefault(b => b.WhenInjectedInto.Count > 0);
            if (conditional == null && matches.Count > 1)
            {
                throw new ZenjectException("Found multiple matches when only one was expected for type '" + contractType + "'");
            }
            return Get(conditional ?? matches[0]);
        }

        private object Get(BindInfo info)
        {
            if (info.HasInstance)
            {
                return info.Instance;
            }
            object key = info.Prefab != null ? info.Prefab : info.ConcreteType;
            if (info.Single && _singletons.TryGetValue(key, out object existing))
            {
                return existing;
            }
            object made = info.Prefab != null || info.PrefabResource != null ? FromPrefab(info) : Create(info.ConcreteType);
            if (info.FactoryProduct != null)
            {
                ((IProvidedFactory)made).Provider = args => MakeWithArgs(info.FactoryProduct, args);
            }
            if (info.Single)
            {
                _singletons[key] = made;
            }
            return made;
        }

        private object Create(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                Inject(asset);
                return asset;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(type.Name);
                go.SetActive(false);
                Component component = go.AddComponent(type);
                Inject(component);
                go.SetActive(true);
                return component;
            }
            return Instantiate(type);
        }

        /// <summary>Makes a factory's value; the arguments are injected before any binding.</summary>
        private object MakeWithArgs(BindInfo product, object[] args)
        {
            object[] outer = _extraArgs;
            _extraArgs = args;
            try
            {
                return Get(product);
            }
            finally
            {
                _extraArgs = outer;
            }
        }

        /// <summary>Instantiates the prefab inactive, injects it, then activates it, so Awake sees the injected fields.</summary>
        private object FromPrefab(BindInfo info)
        {
            UnityEngine.Object source = info.Prefab ?? Resources.Load<GameObject>(info.PrefabResource);
            if (source == null)
            {
                throw new ZenjectException("No prefab at Resources path '" + info.PrefabResource + "' for type '" + info.ConcreteType + "'");
            }
            GameObject prefab = source as GameObject ?? ((Component)source).gameObject;
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject clone = DefaultParent != null ? UnityEngine.Object.Instantiate(prefab, DefaultParent) : UnityEngine.Object.Instantiate(prefab);
            prefab.SetActive(wasActive);
            if (info.GameObjectName != null)
            {
                clone.name = info.GameObjectName;
            }
            InjectGameObject(clone);
            clone.SetActive(wasActive);
            return typeof(GameObject) == info.ConcreteType ? clone : clone.GetComponentInChildren(info.ConcreteType);
        }
    }

    internal static class GameObjectExtensions
    {
        public static Component GetComponentInChildren(this GameObject go, Type type)
        {
            return go.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
        }
    }
}
