// Stand-in for the Unity engine's assets and built-in components: Resources, TextAsset, PlayerPrefs (in memory),
// Animator, Animation (there are no clips, so a play ends at once), BoxCollider and UnityEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Assets = new();

        /// <summary>
        /// Stand-in only: the host registers the prefabs and atlases that the engine would load.
        /// </summary>
        public static void Add(string path, Object asset) => Assets[path] = asset;

        /// <summary>
        /// A registered asset, else a text asset from the Resources folder beside the program.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (Assets.TryGetValue(path, out var asset)) return type.IsInstanceOfType(asset) ? asset : null;
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (type != typeof(TextAsset) || !Directory.Exists(folder)) return null;
            var file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> Values = new();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() { }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the last trigger set, for the host to show.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) => LastTrigger = name;
    }

    public class Animation : Behaviour
    {
        /// <summary>Stand-in only: the last clip played, for the host to show.</summary>
        public string LastClip { get; private set; }
        public bool isPlaying { get => false; }

        public bool Play() => true;

        public bool Play(string clip)
        {
            LastClip = clip;
            return true;
        }
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 size;
        public Vector3 center;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }
}
