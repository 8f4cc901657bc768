// Stand-ins for the hosts (BepInEx, Unity, the game) and MonoMod's IL hooks, which hand on to Harmony.
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using MonoMod.Cil;
using RoR2;
using System;
using System.Collections.Generic;

namespace BepInEx {
    public class BepInPlugin : Attribute {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public class BaseUnityPlugin : UnityEngine.Object {
        public ManualLogSource Logger { get; } = new();
        public ConfigFile Config { get; } = new();
    }
}

namespace BepInEx.Logging {
    public class ManualLogSource { }
}

namespace BepInEx.Configuration {
    public class ConfigFile {
        // The host sets Value, as BepInEx does from its config file.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new() { Value = defaultValue };
    }

    public class ConfigEntry<T> {
        public T Value { get; set; }
    }
}

namespace UnityEngine {
    public class Object {
        /// <summary>
        /// Only a null check in this stub; Unity's bool conversion also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }
}

namespace UnityEngine.AddressableAssets {
    public class AsyncOperationHandle<T> where T : new() {
        public T WaitForCompletion() => new T();
    }

    public static class Addressables {
        /// <summary>
        /// The key is ignored and every load yields a fresh default-constructed T, unlike
        /// Addressables, which loads the asset stored under that key.
        /// </summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) where T : new() => new();
    }
}

namespace RoR2 {
    public class InteractableSpawnCard : UnityEngine.Object { }

    public class Run : UnityEngine.Object {
        public static Run instance;
        public int stageClearCount;
    }

    public class SceneDirector : UnityEngine.Object {
        public InteractableSpawnCard teleporterSpawnCard;
        public static event Action<SceneDirector> onPrePopulateSceneServer;

        public void PopulateScene() => onPrePopulateSceneServer?.Invoke(this);
    }

    public enum Interactability { Disabled, ConditionsNotMet, Available }
}

namespace EntityStates.LunarTeleporter {
    public class LunarTeleporterBaseState {
        public bool teleporterIdle;
        public Interactability interactability;

        public virtual void FixedUpdate() => interactability = teleporterIdle ? Interactability.Available : Interactability.Disabled;
    }
}

namespace IL.EntityStates.LunarTeleporter {
    public static class LunarTeleporterBaseState {
        static ILContext.Manipulator manipulator;

        public static event ILContext.Manipulator FixedUpdate {
            add {
                manipulator += value;
                new Harmony("MonoMod.IL").Patch(
                    AccessTools.Method("EntityStates.LunarTeleporter.LunarTeleporterBaseState:FixedUpdate"),
                    transpiler: new HarmonyMethod(typeof(LunarTeleporterBaseState), nameof(Transpiler)));
            }
            // Removing a handler does nothing here, unlike MonoMod's generated IL hook events,
            // which undo the hook on removal.
            remove { }
        }

        // Harmony calls static transpilers only, so the manipulator waits in a field.
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) {
            ILContext il = [.. instructions];
            manipulator(il);
            return il;
        }
    }
}

namespace MonoMod.Cil {
    public class ILContext : List<CodeInstruction> {
        public delegate void Manipulator(ILContext il);
    }

    public enum MoveType { Before }

    public class ILCursor(ILContext context) {
        public int Index { get; set; }

        public bool TryGotoNext(MoveType moveType, Func<CodeInstruction, bool> predicate) {
            int found = context.FindIndex(Index, x => predicate(x));
            if (found >= 0) Index = found;
            return found >= 0;
        }

        public void EmitDelegate<T>(T cb) where T : Delegate => context.Insert(Index++, CodeInstruction.CallClosure(cb));
    }

    public static class ILPatternMatchingExt {
        public static bool MatchLdcI4(this CodeInstruction instr, int value) => instr.LoadsConstant(value);
    }
}
