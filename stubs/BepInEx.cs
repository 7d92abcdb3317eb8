// Stand-in for the BepInEx loader: plug-in attributes, base class, log, config file and its Harmony's UnpatchSelf.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute
    {
        public readonly string GUID = guid, Name = name, Version = version;
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency }

        public BepInDependency(string guid, DependencyFlags flags) { }
    }

    public class ManualLogSource(string name)
    {
        public void LogInfo(object data) => Console.WriteLine($"[Info: {name}] {data}");
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            // Relative to the working folder, as the loader's is to the game's.
            Config = new ConfigFile($"BepInEx/config/{info.GUID}.cfg");
            Logger = new ManualLogSource(info.Name);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigFile
    {
        /// <summary>
        /// Each "Key = Value" line of the file; a missing file leaves all defaults.
        /// </summary>
        private readonly Dictionary<string, string> _values = new();

        public ConfigFile(string path)
        {
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var pair = line.Split('=', 2);
                if (pair.Length == 2)
                    _values[pair[0].Trim()] = pair[1].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            bool set = _values.TryGetValue(key, out string text);
            return new ConfigEntry<T> { Value = set ? (T)Enum.Parse(typeof(T), text) : defaultValue };
        }
    }
}

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        /// <summary>
        /// Removes every patch made under this instance's id.
        /// </summary>
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
