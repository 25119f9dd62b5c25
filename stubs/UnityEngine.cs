// A stand-in for the Unity engine, not the engine: only the members that the scripts in src/ call,
// and the few that the engine's part (example/, tests/) needs to drive them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keepOnLoad = true;
        }

        /// <summary>Takes the object out of the scene at once; its scripts get OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && GameObject.scene.Remove(go))
                go.components.ForEach(c => c.Send("OnDestroy"));
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal static IEnumerable<Component> activeComponents => scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components);

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && scene.Contains(this);

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
        }

        /// <summary>
        /// Deactivating sends no OnDisable in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            if (value) components.ForEach(c => c.Wake());
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy) component.Wake();
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        private bool awake, started;

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        internal void Wake()
        {
            if (!awake) Send("Awake");
            awake = true;
            Send("OnEnable");
        }

        /// <summary>Runs one frame: a pending scene load finishes, then Start once and Update for each script on an active object.</summary>
        public static void RunFrame()
        {
            SceneManager.FinishLoad();
            // Each script gets Start and then Update before the next script starts. In Unity,
            // every pending Start runs before any Update of that frame.
            foreach (var component in GameObject.activeComponents.ToList())
            {
                if (!component.started) component.Send("Start");
                component.started = true;
                component.Send("Update");
            }
        }
    }

    public class MonoBehaviour : Component { }

    public class Camera : Component
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Takes the first active camera, ignoring the MainCamera tag that Unity uses to pick
        /// Camera.main.
        /// </summary>
        public static Camera main => GameObject.activeComponents.OfType<Camera>().FirstOrDefault();
    }

    public record struct Rect(float x, float y, float width, float height)
    {
        public override string ToString() => $"(x:{x:0.000}, y:{y:0.000}, width:{width:0.000}, height:{height:0.000})";
    }

    public enum ScreenOrientation { AutoRotation, Portrait }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; } = true;
        public static ScreenOrientation orientation;
        public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class DisallowMultipleComponentAttribute : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public enum UnityEventCallState { Off, RuntimeOnly }

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        private readonly List<(UnityAction call, UnityEventCallState state)> persistent = new List<(UnityAction, UnityEventCallState)>();

        /// <summary>Wiring in the Inspector: a persistent listener, which RemoveAllListeners leaves.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add((call, UnityEventCallState.RuntimeOnly));
        public int GetPersistentEventCount() => persistent.Count;
        public void SetPersistentListenerState(int index, UnityEventCallState state) => persistent[index] = (persistent[index].call, state);
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => persistent.Where(p => p.state != UnityEventCallState.Off).Select(p => p.call).Concat(listeners).ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        /// <summary>A player's click: nothing happens on a button that is not interactable or not active.</summary>
        public void Click()
        {
            if (interactable && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        private static string loading;

        /// <summary>Unloads every object not kept by DontDestroyOnLoad; the load finishes at the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            GameObject.scene.Where(go => !go.keepOnLoad).ToList().ForEach(Object.Destroy);
            loading = sceneName;
        }

        internal static void FinishLoad()
        {
            if (loading == null) return;
            sceneLoaded?.Invoke(new Scene(loading), LoadSceneMode.Single);
            loading = null;
        }
    }
}
