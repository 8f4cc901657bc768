using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using EntityStates.LunarTeleporter;
using MonoMod.Cil;
using RoR2;
using System;
using Mono.Cecil.Cil;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace BetterPrimordialTeleporter {

    // This attribute is required, and lists metadata for your plugin.
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class Main : BaseUnityPlugin {
        public const string PluginGUID = PluginAuthor + "." + PluginName;
        public const string PluginAuthor = "VELREZO";
        public const string PluginName = "BetterPrimordialTeleporter";
        public const string PluginVersion = "1.0.1";
        public static ManualLogSource bptLogger;
        public static InteractableSpawnCard primordialTeleporter;
        public static ConfigEntry<int> minimumStage { get; set; }
        //The Awake() method is run at the very start when the game is initialized.
        public void Awake() {

            // Init our logging class so that we can properly log for debugging
            bptLogger = Logger;
            minimumStage = Config.Bind<int>(
                "General",
                "Minimum Stage",
                5,
                "The minimum stage count required for the Primordial Teleporter to appear.");
            // Loaded once, blocking, at startup, so the scene hook can assign it synchronously.
            primordialTeleporter = Addressables.LoadAssetAsync<InteractableSpawnCard>("RoR2/Base/Teleporters/iscLunarTeleporter.asset").WaitForCompletion();
            IL.EntityStates.LunarTeleporter.LunarTeleporterBaseState.FixedUpdate += LunarTeleporterBaseState_FixedUpdate;
            SceneDirector.onPrePopulateSceneServer += SceneDirector_onPrePopulateSceneServer;
        }

        private void SceneDirector_onPrePopulateSceneServer(SceneDirector sd) {
            // stageClearCount counts cleared stages, so with the default of 5 the swap starts once
            // four are cleared, on the fifth stage. Scenes with no teleporter spawn card are left
            // without one.
            if (Run.instance && Run.instance.stageClearCount >= minimumStage.Value - 1 && sd.teleporterSpawnCard) {
                sd.teleporterSpawnCard = primordialTeleporter;
            }
        }

        private void LunarTeleporterBaseState_FixedUpdate(ILContext il) {
            var c = new ILCursor(il);
            // Finds the first integer constant 0 loaded in FixedUpdate; if none is found, the
            // method is left unpatched.
            if(c.TryGotoNext(MoveType.Before, x => x.MatchLdcI4(0))) {
                // Steps past the load, so the delegate takes the 0 off the stack and pushes 2 in
                // its place, and the later code sees Available.
                c.Index++;
                c.EmitDelegate<Func<int, int>>(delegate (int useless) {
                    return (int)Interactability.Available;
                });
            }
        }
    }
}
