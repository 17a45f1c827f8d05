// Replacement for Zenject's contexts, written from the game's callers: ProjectContext (one per run, made
// from the "ProjectContext" resource prefab when there is one, DontDestroyOnLoad, parent of every scene's
// container), SceneContext (installs the scene, injects its objects before their Awake, then drives
// IInitializable at Start, ITickable every frame and IDisposable when the scene unloads) and ZenjectBinding
// (binds components of a scene built in code, as the scene's inspector bindings do).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public IEnumerable<MonoInstaller> Installers
        {
            get => _monoInstallers;
            set => _monoInstallers = value.ToList();
        }

        public abstract DiContainer Container { get; }

        protected void InstallInstallers(DiContainer container)
        {
            // Only the MonoInstaller list is installed. Zenject's contexts also run plain
            // installers, ScriptableObjectInstallers and prefab installers, and this stub has no
            // fields for those.
            foreach (var installer in _monoInstallers.ToList())
            {
                if (installer == null) throw new ZenjectException($"Null installer in the installer list of {name}");
                container.Inject(installer);
                installer.InstallBindings();
            }
        }
    }

    public class ProjectContext : Context
    {
        public const string ProjectContextResourcePath = "ProjectContext";

        static ProjectContext _instance;
        DiContainer _container;

        static ProjectContext() { EngineLoop.OnReset += () => _instance = null; }

        public override DiContainer Container => _container;

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null) InstantiateAndInitialize();
                return _instance;
            }
        }

        static void InstantiateAndInitialize()
        {
            var prefab = Resources.Load<GameObject>(ProjectContextResourcePath);
            var makeActive = false;
            if (prefab == null) _instance = new GameObject("ProjectContext").AddComponent<ProjectContext>();
            else
            {
                makeActive = prefab.activeSelf;
                if (makeActive) prefab.SetActive(false);
                GameObject go;
                try { go = Object.Instantiate(prefab); }
                finally { if (makeActive) prefab.SetActive(true); }
                go.name = "ProjectContext";
                _instance = go.GetComponent<ProjectContext>();
                if (_instance == null) throw new ZenjectException("The 'ProjectContext' resource prefab has no ProjectContext component");
            }
            var context = _instance;
            DontDestroyOnLoad(context.gameObject);
            context._container = new DiContainer { DefaultParent = context.transform };
            context.InstallInstallers(context._container);
            context._container.ResolveRoots();
            if (makeActive) context.gameObject.SetActive(true);
            context._container.RunInitialize();
        }

        void Update() => _container?.RunTick();

        void OnDestroy()
        {
            _container?.RunDispose();
            if (ReferenceEquals(_instance, this)) _instance = null;
        }
    }

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        DiContainer _container;

        public override DiContainer Container => _container;

        void Awake()
        {
            _container = new DiContainer(ProjectContext.Instance.Container);
            // Objects come from the active scene's roots, not from the scene this context sits in
            // as in Zenject. With several scenes loaded, a context in a scene that is not active
            // injects the active scene's objects rather than its own.
            var behaviours = SceneManager.GetActiveScene().GetRootGameObjects()
                .SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var binding in behaviours.OfType<ZenjectBinding>())
                if (binding.Context == null || binding.Context == this) binding.BindTo(_container);
            InstallInstallers(_container);
            foreach (var mb in behaviours)
                if (mb != null && !(mb is Context)) _container.InjectOnce(mb);
            _container.ResolveRoots();
        }

        void Start() => _container?.RunInitialize();

        void Update() => _container?.RunTick();

        void OnDestroy() => _container?.RunDispose();
    }

    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes { Self, AllInterfaces, BaseType }

        [SerializeField] Component[] _components = new Component[0];
        [SerializeField] string _identifier = string.Empty;
        [SerializeField] Context _context;
        [SerializeField] BindTypes _bindType = BindTypes.Self;

        public Component[] Components { get => _components; set => _components = value; }
        public string Identifier { get => _identifier; set => _identifier = value; }
        public Context Context { get => _context; set => _context = value; }
        public BindTypes BindType { get => _bindType; set => _bindType = value; }

        internal void BindTo(DiContainer container)
        {
            var id = string.IsNullOrEmpty(_identifier) ? null : _identifier;
            foreach (var component in _components)
            {
                if (component == null) continue;
                var t = component.GetType();
                var contracts = _bindType == BindTypes.Self ? new[] { t }
                    : _bindType == BindTypes.BaseType ? new[] { t.BaseType }
                    : t.GetInterfaces();
                container.Bind(contracts).WithId(id).FromInstance(component);
            }
        }
    }
}
