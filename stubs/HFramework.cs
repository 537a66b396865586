// Stand-in for the HFramework SDK: saves kept in a JSON file, the host's pause notices, one
// instance a type for contexts and the injection binder, and the game-end signal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace HFramework.API
{
    public static class HApi
    {
        // The save file; the HAPI_SAVE environment variable points it elsewhere.
        public static string SaveFile = Environment.GetEnvironmentVariable("HAPI_SAVE") ?? "save.json";
        private static int currentScore;

        public static event Action<bool> OnGamePause;
        public static event Action OnGameContinue;

        private static JsonObject Load() => File.Exists(SaveFile) ? JsonNode.Parse(File.ReadAllText(SaveFile)).AsObject() : new JsonObject();

        private static void Save(string key, JsonNode value)
        {
            JsonObject saves = Load();
            saves[key] = value;
            File.WriteAllText(SaveFile, saves.ToJsonString());
        }

        public static T GetCustomSave<T>() where T : new() => Load()[typeof(T).Name] is JsonNode node ? node.Deserialize<T>() : new T();

        public static void SetCustomSave<T>(T save) => Save(typeof(T).Name, JsonSerializer.SerializeToNode(save));

        public static void SetCurrentScore(int score) => currentScore = score;

        public static void UpdateBestScore()
        {
            if (currentScore > ((int?)Load()["BestScore"] ?? 0)) Save("BestScore", currentScore);
        }

        public static void PauseGame() => OnGamePause?.Invoke(true);

        public static void ContinueGame() => OnGameContinue?.Invoke();
    }
}

namespace HFramework.Strange
{
    public static class HContext
    {
        private static readonly Core.InjectionBinder contexts = new Core.InjectionBinder();
        public static T GetContext<T>() where T : new() => contexts.GetInstance<T>();
    }
}

namespace HFramework.Core
{
    public class CoreContext
    {
        public InjectionBinder injectionBinder { get; } = new InjectionBinder();
    }

    public class InjectionBinder
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public T GetInstance<T>() where T : new()
        {
            if (!instances.ContainsKey(typeof(T))) instances[typeof(T)] = new T();
            return (T)instances[typeof(T)];
        }
    }
}

namespace HFramework.Core.Signals
{
    public class GameEndSignal
    {
        private Action listeners;
        public void AddListener(Action listener) => listeners += listener;
        public void RemoveListener(Action listener) => listeners -= listener;
        public void Dispatch() => listeners?.Invoke();
    }
}

namespace HFramework.Config
{
    public abstract class AbstractConfig : UnityEngine.ScriptableObject { }
}
