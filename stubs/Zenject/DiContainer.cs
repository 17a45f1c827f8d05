// Replacement for Zenject's DiContainer, written from the game's callers: bindings with a parent chain,
// resolution by type and Id, field/property/method/constructor injection (base classes, readonly fields,
// optional members), extra arguments matched by type and used once each, instantiation of classes,
// components and prefabs (prefab copies are injected while inactive, so [Inject] runs before Awake),
// NonLazy roots and the IInitializable/ITickable/IDisposable lists a context drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    internal enum BindSource { New, Instance, Prefab, PrefabResource, NewGameObject, ScriptableObjectResource }

    internal sealed class Binding
    {
        public DiContainer Container;
        public List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public object Id;
        public BindSource Source;
        public object Arg;
        public bool Single, NonLazy, HasInstance, Creating;
        public object Instance;

        public Type ConcreteType => Concrete ?? Contracts[0];

        public object GetInstance()
        {
            if (HasInstance) return Instance;
            if (Source == BindSource.Instance) { Container.InjectOnce(Arg); return Arg; }
            if (Creating) throw new ZenjectException($"Circular dependency while creating '{ConcreteType}'");
            Creating = true;
            try { return Create(); }
            finally { Creating = false; }
        }

        object Create()
        {
            var c = Container;
            var t = ConcreteType;
            // Each binding keeps its own single instance. Two AsSingle bindings of the same
            // concrete type therefore create two objects here, while Zenject shares one instance
            // per concrete type.
            Action<object> early = o => { if (Single) { Instance = o; HasInstance = true; } };
            object result;
            switch (Source)
            {
                case BindSource.Prefab:
                case BindSource.PrefabResource:
                    var prefab = Source == BindSource.Prefab ? (Object)Arg : c.LoadPrefab((string)Arg);
                    result = c.InstantiatePrefabForComponent(t, prefab, null, null, early);
                    break;
                case BindSource.NewGameObject:
                    var go = new GameObject(t.Name);
                    if (c.DefaultParent != null) go.transform.SetParent(c.DefaultParent, false);
                    result = c.InstantiateComponent(t, go, null, early);
                    break;
                case BindSource.ScriptableObjectResource:
                    var asset = Resources.Load((string)Arg, t);
                    if (asset == null) throw new ZenjectException($"Could not find ScriptableObject '{t}' at resource path '{Arg}'");
                    var copy = Object.Instantiate(asset);
                    early(copy);
                    c.Inject(copy);
                    result = copy;
                    break;
                default:
                    result = c.InstantiateInternal(t, null, early);
                    break;
            }
            early(result);
            return result;
        }
    }

    /// <summary>The fluent binder every Bind call returns (To/WithId/From*/As*/NonLazy).</summary>
    public class ConcreteIdBinderNonGeneric
    {
        internal readonly Binding Binding;
        internal ConcreteIdBinderNonGeneric(Binding binding) { Binding = binding; }

        public ConcreteIdBinderNonGeneric WithId(object identifier) { Binding.Id = identifier; return this; }
        public ConcreteIdBinderNonGeneric To(Type concreteType) { Binding.Concrete = concreteType; return this; }
        public ConcreteIdBinderNonGeneric FromNew() { Binding.Source = BindSource.New; return this; }
        public ConcreteIdBinderNonGeneric FromInstance(object instance)
        {
            if (instance == null) throw new ZenjectException($"FromInstance got null for {Binding.Contracts[0]}");
            Binding.Source = BindSource.Instance; Binding.Arg = instance; return this;
        }
        public ConcreteIdBinderNonGeneric FromComponentInNewPrefab(Object prefab)
        {
            if (prefab == null) throw new ZenjectException($"FromComponentInNewPrefab got a null prefab for {Binding.Contracts[0]}");
            Binding.Source = BindSource.Prefab; Binding.Arg = prefab; return this;
        }
        public ConcreteIdBinderNonGeneric FromComponentInNewPrefabResource(string resourcePath) { Binding.Source = BindSource.PrefabResource; Binding.Arg = resourcePath; return this; }
        public ConcreteIdBinderNonGeneric FromNewComponentOnNewGameObject() { Binding.Source = BindSource.NewGameObject; return this; }
        public ConcreteIdBinderNonGeneric FromNewScriptableObjectResource(string resourcePath) { Binding.Source = BindSource.ScriptableObjectResource; Binding.Arg = resourcePath; return this; }
        public ConcreteIdBinderNonGeneric AsSingle() { Binding.Single = true; return this; }
        public void NonLazy() { Binding.NonLazy = true; }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteIdBinderNonGeneric
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding) { }

        public new ConcreteIdBinderGeneric<TContract> WithId(object identifier) { Binding.Id = identifier; return this; }
        public ConcreteIdBinderNonGeneric To<TConcrete>() where TConcrete : TContract => To(typeof(TConcrete));
    }

    public class DiContainer
    {
        sealed class Member
        {
            public Type Type; public object Id; public bool Optional; public string Name;
            public FieldInfo Field; public PropertyInfo Property; public ParameterInfo Parameter;
        }

        sealed class TypeInfo
        {
            public readonly List<Member> Members = new List<Member>();
            public readonly List<KeyValuePair<MethodInfo, Member[]>> Methods = new List<KeyValuePair<MethodInfo, Member[]>>();
            public ConstructorInfo Ctor; public Member[] CtorParams; public bool CtorChosen;
        }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, TypeInfo> s_Infos = new Dictionary<Type, TypeInfo>();
        static readonly ConditionalWeakTable<object, object> s_Injected = new ConditionalWeakTable<object, object>();

        readonly DiContainer _parent;
        readonly List<Binding> _bindings = new List<Binding>();
        List<IInitializable> _initializables = new List<IInitializable>();
        List<ITickable> _tickables = new List<ITickable>();
        List<IDisposable> _disposables = new List<IDisposable>();
        bool _initialized, _disposed;

        public DiContainer() { }
        public DiContainer(DiContainer parentContainer) { _parent = parentContainer; }

        /// <summary>Where new game objects go when no parent is given (the project context's transform).</summary>
        public Transform DefaultParent { get; set; }

        // ---- binding ----

        Binding AddBinding(IEnumerable<Type> contracts, Type concrete)
        {
            var b = new Binding { Container = this, Concrete = concrete };
            b.Contracts.AddRange(contracts.Distinct());
            if (b.Contracts.Count == 0) throw new ZenjectException($"Binding of {concrete} has no contract types");
            _bindings.Add(b);
            return b;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() => new ConcreteIdBinderGeneric<TContract>(AddBinding(new[] { typeof(TContract) }, null));
        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes) => new ConcreteIdBinderNonGeneric(AddBinding(contractTypes, contractTypes.Length == 1 ? null : contractTypes[0]));
        public ConcreteIdBinderNonGeneric BindInterfacesTo<T>() => new ConcreteIdBinderNonGeneric(AddBinding(typeof(T).GetInterfaces(), typeof(T)));
        public ConcreteIdBinderNonGeneric BindInterfacesAndSelfTo<T>() => new ConcreteIdBinderNonGeneric(AddBinding(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }), typeof(T)));

        public void Install<TInstaller>() where TInstaller : InstallerBase => Install<TInstaller>(null);
        public void Install<TInstaller>(IEnumerable<object> extraArgs) where TInstaller : InstallerBase => Instantiate<TInstaller>(extraArgs).InstallBindings();

        // ---- resolution ----

        public T Resolve<T>() => (T)Resolve(typeof(T));
        public object Resolve(Type contractType) => ResolveId(contractType, null);
        public object ResolveId(Type contractType, object identifier)
        {
            if (!TryResolve(contractType, identifier, out var value))
                throw new ZenjectException($"Unable to resolve '{contractType}'{IdText(identifier)}");
            return value;
        }

        internal bool TryResolve(Type type, object id, out object value)
        {
            if (type == typeof(DiContainer) && id == null) { value = this; return true; }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var o in ResolveAll(type.GetGenericArguments()[0], id, false)) list.Add(o);
                value = list;
                return true;
            }
            for (var c = this; c != null; c = c._parent)
            {
                Binding found = null;
                foreach (var b in c._bindings)
                {
                    if (!Equals(b.Id, id) || !b.Contracts.Contains(type)) continue;
                    if (found != null) throw new ZenjectException($"Found multiple matches when only one was expected for type '{type}'{IdText(id)}");
                    found = b;
                }
                if (found != null) { value = found.GetInstance(); return true; }
            }
            value = null;
            return false;
        }

        IEnumerable<object> ResolveAll(Type type, object id, bool localOnly)
        {
            var result = new List<object>();
            for (var c = this; c != null; c = localOnly ? null : c._parent)
                foreach (var b in c._bindings.ToList())
                    if (Equals(b.Id, id) && b.Contracts.Contains(type)) result.Add(b.GetInstance());
            return result;
        }

        static string IdText(object id) => id == null ? "" : $" with Id '{id}'";

        // ---- injection ----

        public void Inject(object injectable) => Inject(injectable, null);
        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null) throw new ZenjectException("Inject was given null");
            InjectMembers(injectable, ArgList(extraArgs));
        }

        /// <summary>Injects an object unless it was injected already (scene objects, FromInstance values).</summary>
        internal void InjectOnce(object obj)
        {
            if (obj == null || s_Injected.TryGetValue(obj, out _)) return;
            InjectMembers(obj, null);
        }

        static List<object> ArgList(IEnumerable<object> args) => args == null ? new List<object>() : args.Where(a => a != null).ToList();

        void InjectMembers(object obj, List<object> args)
        {
            s_Injected.AddOrUpdate(obj, null);
            var type = obj.GetType();
            var info = Info(type);
            foreach (var m in info.Members)
            {
                if (!TryGet(m, args, type, out var v)) continue;
                if (m.Field != null) m.Field.SetValue(obj, v);
                else m.Property.SetValue(obj, v);
            }
            foreach (var pair in info.Methods)
                pair.Key.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, Values(pair.Value, args, type), null);
        }

        object[] Values(Member[] ps, List<object> args, Type owner)
        {
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (TryGet(ps[i], args, owner, out var v)) values[i] = v;
                else if (ps[i].Parameter.HasDefaultValue) values[i] = ps[i].Parameter.DefaultValue;
                else values[i] = ps[i].Type.IsValueType ? Activator.CreateInstance(ps[i].Type) : null;
            }
            return values;
        }

        bool TryGet(Member m, List<object> args, Type owner, out object value)
        {
            // An extra argument is used when it is assignable to the member type, and it is
            // removed once used. Arguments still left after all members are filled are never
            // reported here, while Zenject fails when extra arguments are passed but not needed.
            if (args != null)
                for (int i = 0; i < args.Count; i++)
                    if (m.Type.IsInstanceOfType(args[i])) { value = args[i]; args.RemoveAt(i); return true; }
            if (TryResolve(m.Type, m.Id, out value)) return true;
            if (m.Optional) return false;
            throw new ZenjectException($"Unable to resolve '{m.Type}'{IdText(m.Id)} while injecting into '{owner}.{m.Name}'");
        }

        static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            return t == typeof(object) || ns == "System" || ns.StartsWith("System.") || ns == "UnityEngine" || ns.StartsWith("UnityEngine.");
        }

        static Member MakeMember(Type type, InjectAttributeBase a, string name) =>
            new Member { Type = type, Id = a.Id, Optional = a.Optional, Name = name };

        static Member ParamMember(ParameterInfo p)
        {
            var a = p.GetCustomAttribute<InjectAttributeBase>();
            return new Member { Type = p.ParameterType, Id = a?.Id, Optional = (a != null && a.Optional) || p.HasDefaultValue, Name = p.Name, Parameter = p };
        }

        static TypeInfo Info(Type type)
        {
            if (s_Infos.TryGetValue(type, out var info)) return info;
            info = new TypeInfo();
            var chain = new List<Type>();
            for (var t = type; t != null && !IsEngineType(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    var a = f.GetCustomAttribute<InjectAttributeBase>();
                    if (a != null) { var m = MakeMember(f.FieldType, a, f.Name); m.Field = f; info.Members.Add(m); }
                }
                foreach (var p in t.GetProperties(Declared))
                {
                    var a = p.GetCustomAttribute<InjectAttributeBase>();
                    if (a == null) continue;
                    if (!p.CanWrite) throw new ZenjectException($"[Inject] property {t}.{p.Name} has no setter");
                    var m = MakeMember(p.PropertyType, a, p.Name); m.Property = p; info.Members.Add(m);
                }
                foreach (var mi in t.GetMethods(Declared))
                    if (mi.GetCustomAttribute<InjectAttributeBase>(false) != null
                        && !info.Methods.Any(x => x.Key.GetBaseDefinition().HasSameMetadataDefinitionAs(mi.GetBaseDefinition())))
                        info.Methods.Add(new KeyValuePair<MethodInfo, Member[]>(mi, mi.GetParameters().Select(ParamMember).ToArray()));
            }
            s_Infos[type] = info;
            return info;
        }

        static void ChooseConstructor(Type type, TypeInfo info)
        {
            if (info.CtorChosen) return;
            info.CtorChosen = true;
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.Ctor = all.FirstOrDefault(c => c.GetCustomAttribute<InjectAttribute>() != null)
                ?? all.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? all.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            info.CtorParams = info.Ctor == null ? new Member[0] : info.Ctor.GetParameters().Select(ParamMember).ToArray();
        }

        // ---- instantiation ----

        public T Instantiate<T>(IEnumerable<object> extraArgs) => (T)Instantiate(typeof(T), extraArgs);
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs) => InstantiateInternal(concreteType, ArgList(extraArgs), null);

        internal object InstantiateInternal(Type type, List<object> args, Action<object> onConstructed)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException($"Unable to instantiate abstract type or interface '{type}': bind it To a concrete type");
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"'{type}' is a component: use FromNewComponentOnNewGameObject or FromComponentInNewPrefab");
            object obj;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) obj = ScriptableObject.CreateInstance(type);
            else
            {
                var info = Info(type);
                ChooseConstructor(type, info);
                obj = info.Ctor == null ? Activator.CreateInstance(type)
                    : info.Ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, Values(info.CtorParams, args, type), null);
            }
            onConstructed?.Invoke(obj);
            InjectMembers(obj, args);
            return obj;
        }

        internal Object LoadPrefab(string resourcePath)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null) throw new ZenjectException($"Could not find prefab at resource path '{resourcePath}'");
            return prefab;
        }

        GameObject CopyPrefab(Object prefab, Transform parent, out bool wasActive)
        {
            if (prefab == null) throw new ZenjectException("Tried to instantiate a null prefab");
            var source = prefab as GameObject ?? ((Component)prefab).gameObject;
            wasActive = source.activeSelf;
            if (wasActive) source.SetActive(false);
            try
            {
                parent = parent ?? DefaultParent;
                return parent == null ? Object.Instantiate(source) : Object.Instantiate(source, parent, false);
            }
            finally { if (wasActive) source.SetActive(true); }
        }

        void InjectCopy(GameObject copy, Component first, List<object> args)
        {
            if (first is MonoBehaviour) InjectMembers(first, args);
            foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb != first) InjectMembers(mb, args);
        }

        public GameObject InstantiatePrefab(Object prefab) => InstantiatePrefab(prefab, null);
        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            var copy = CopyPrefab(prefab, parentTransform, out var wasActive);
            InjectCopy(copy, null, null);
            if (wasActive) copy.SetActive(true);
            return copy;
        }

        public T InstantiatePrefabForComponent<T>(Object prefab) => (T)InstantiatePrefabForComponent(typeof(T), prefab, null, null);
        public T InstantiatePrefabForComponent<T>(Object prefab, IEnumerable<object> extraArgs) => (T)InstantiatePrefabForComponent(typeof(T), prefab, null, extraArgs);

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform, IEnumerable<object> extraArgs) =>
            (T)InstantiatePrefabForComponent(typeof(T), LoadPrefab(resourcePath), parentTransform, extraArgs);

        /// <summary>Copies the prefab inactive, injects the wanted component first (the extra arguments
        /// go to it, leftovers to the rest of the copy), then every other MonoBehaviour, then activates.</summary>
        public object InstantiatePrefabForComponent(Type componentType, Object prefab, Transform parentTransform, IEnumerable<object> extraArgs) =>
            InstantiatePrefabForComponent(componentType, prefab, parentTransform, extraArgs, null);

        internal object InstantiatePrefabForComponent(Type componentType, Object prefab, Transform parentTransform, IEnumerable<object> extraArgs, Action<object> onFound)
        {
            var copy = CopyPrefab(prefab, parentTransform, out var wasActive);
            var component = copy.GetComponentInChildren(componentType, true);
            if (component == null)
            {
                Object.Destroy(copy);
                throw new ZenjectException($"Could not find component '{componentType}' on prefab '{prefab.name}'");
            }
            onFound?.Invoke(component);
            InjectCopy(copy, component, ArgList(extraArgs));
            if (wasActive) copy.SetActive(true);
            return component;
        }

        /// <summary>Adds the component with its object switched off, so it is injected before Awake.</summary>
        internal Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs, Action<object> onAdded)
        {
            var wasActive = gameObject.activeSelf;
            if (wasActive) gameObject.SetActive(false);
            try
            {
                var component = gameObject.AddComponent(componentType);
                onAdded?.Invoke(component);
                InjectMembers(component, ArgList(extraArgs));
                return component;
            }
            finally { if (wasActive) gameObject.SetActive(true); }
        }

        // ---- roots and lifecycle (driven by the contexts) ----

        /// <summary>Injects FromInstance values, creates NonLazy objects and collects this container's
        /// IInitializable / ITickable / IDisposable bindings (creating them), as Zenject does at install end.</summary>
        public void ResolveRoots()
        {
            foreach (var b in _bindings.ToList())
                if (b.Source == BindSource.Instance) InjectOnce(b.Arg);
            foreach (var b in _bindings.ToList())
                if (b.NonLazy) b.GetInstance();
            // Initialize and Tick run in the order the bindings were added, and Dispose runs in
            // the reverse order. There is no priority ordering like Zenject's BindExecutionOrder.
            _initializables = ResolveAll(typeof(IInitializable), null, true).Cast<IInitializable>().Distinct().ToList();
            _tickables = ResolveAll(typeof(ITickable), null, true).Cast<ITickable>().Distinct().ToList();
            _disposables = ResolveAll(typeof(IDisposable), null, true).Cast<IDisposable>().Distinct().ToList();
        }

        internal void RunInitialize()
        {
            if (_initialized) return;
            _initialized = true;
            foreach (var i in _initializables) i.Initialize();
        }

        internal void RunTick()
        {
            if (!_initialized || _disposed) return;
            foreach (var t in _tickables.ToArray()) t.Tick();
        }

        internal void RunDispose()
        {
            if (_disposed) return;
            _disposed = true;
            for (int i = _disposables.Count - 1; i >= 0; i--) _disposables[i].Dispose();
        }
    }
}
