// Stand-in for BepInEx 5: plugin attributes, BaseUnityPlugin, Paths and a Chainloader.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            SoftDependency = 2
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    public class BepInProcess : Attribute
    {
        public BepInProcess(string ProcessName)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    public static class Paths
    {
        // Here the running program's folder.
        public static string PluginPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        // Adds each [BepInPlugin] of the assembly to a manager object; no filters apply.
        public static void Start(Assembly plugins)
        {
            var manager = new GameObject("BepInEx_Manager");
            Object.DontDestroyOnLoad(manager);
            foreach (var type in plugins.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseUnityPlugin)) && t.IsDefined(typeof(BepInPlugin))))
            {
                manager.AddComponent(type);
            }
        }
    }
}
