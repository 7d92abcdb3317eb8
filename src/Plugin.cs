/*
 * Adds modifier-key withdraw and deposit modes to the item-drawers mod's Drawer by patching it
 * with Harmony. Awake binds two configurable keys and applies the patches, and OnDestroy removes
 * them. The Interact prefix reads those keys on each use and calls Drawer members by name through
 * Traverse to take one item, take a stack or deposit. The hover-text postfix rewrites the prompt
 * to list the same keys, so the prompt and the behaviour share one config.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using ItemDrawers;
using UnityEngine;
using System;

namespace GarreZa
{
    /// <summary>
    /// BepInEx will not load this plugin unless the item-drawers plugin is present, since every
    /// patch targets its Drawer type.
    /// </summary>
    [BepInDependency("ymiron.valheim.itemdrawers", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class Plugin : BaseUnityPlugin
    {
        public const string PluginGUID = "com.bradavan.valheim.garreza";
        public const string PluginName = "GarreZa";
        public const string PluginVersion = "1.0.3";

        /// <summary>
        /// Both keys are static so the static patch methods can read them, and they are read on
        /// every call, so config edits apply without a restart.
        /// </summary>
        public static ConfigEntry<KeyCode> TakeOneKey;
        public static ConfigEntry<KeyCode> TakeStackKey;
        
        private Harmony _harmony;

        private void Awake()
        {
            TakeOneKey = Config.Bind("Controls", "TakeOneKey", KeyCode.LeftControl, "Hold while pressing Use (E) to withdraw 1 item.");
            TakeStackKey = Config.Bind("Controls", "TakeStackKey", KeyCode.LeftAlt, "Hold while pressing Use (E) to withdraw a full stack.");
            
            _harmony = new Harmony(PluginGUID);
            // PatchAll scans this assembly for HarmonyPatch attributes, which is how DrawerPatches
            // gets applied.
            _harmony.PatchAll();
            
            Logger.LogInfo($"{PluginName} v{PluginVersion} loaded.");
        }

        private void OnDestroy()
        {
            // UnpatchSelf removes only the patches registered under this plugin's ID, leaving
            // other mods' patches on Drawer in place.
            _harmony?.UnpatchSelf();
        }
    }

    [HarmonyPatch(typeof(Drawer))]
    public static class DrawerPatches
    {
        [HarmonyPrefix]
        [HarmonyPatch("Interact")]
        public static bool Prefix_Interact(Drawer __instance, ref bool __result, int slot, Humanoid user, bool hold, bool alt)
        {
            if (hold)
            {
                __result = false;
                return false;
            }

            var t = Traverse.Create(__instance);

            if (!t.Property<bool>("IsValid").Value)
            {
                __result = false;
                return false;
            }

            Player player = user as Player;
            if (player == null || !PrivateArea.CheckAccess(__instance.transform.position, 0f, true, false))
            {
                __result = false;
                return false;
            }

            if (t.Method("IsFree", slot).GetValue<bool>())
            {
                player.Message(MessageHud.MessageType.Center, "Empty: use an item from hotbar to assign", 0, null);
                __result = false;
                return false;
            }

            // A key set to None disables that mode. If both keys are held, take-one wins because
            // it is checked first.
            bool wantOne = Plugin.TakeOneKey.Value != KeyCode.None && Input.GetKey(Plugin.TakeOneKey.Value);
            bool wantStack = Plugin.TakeStackKey.Value != KeyCode.None && Input.GetKey(Plugin.TakeStackKey.Value);

            int count = t.Method("GetCount", slot).GetValue<int>();

            if (wantOne)
            {
                // When the take-one key is held on an assigned slot whose count is zero or less,
                // the assignment is cleared and reported as success instead of taking anything.
                if (count <= 0)
                {
                    t.Method("RequestClear", slot).GetValue();
                    player.Message(MessageHud.MessageType.Center, "The drawer is free for another item", 0, null);
                    __result = true;
                    return false;
                }
                
                __result = t.Method("Take", slot, player, 1).GetValue<bool>();
            }
            else if (wantStack)
            {
                // The amount passed here is -1 rather than a count; what it withdraws is decided
                // inside Drawer.Take.
                __result = t.Method("Take", slot, player, -1).GetValue<bool>();
            }
            else
            {
                // A plain Use with no modifier stores the slot's assigned item from the player's
                // inventory. If the slot has no item, the method returns false.
                var item = t.Method("GetItem", slot).GetValue();
                var data = t.Method("GetData", slot).GetValue();
                
                if (item != null)
                {
                    __result = t.Method("StoreFromInventory", slot, player, item, data).GetValue<bool>();
                }
                else
                {
                    __result = false;
                }
            }

            return false;
        }

        [HarmonyPostfix]
        [HarmonyPatch("GetHoverText", new Type[] { typeof(int) })]
        public static void Postfix_GetHoverText(ref string __result)
        {
            if (string.IsNullOrEmpty(__result))
                return;

            // For "Wood\nOld prompt" the newline index is 4, so itemName becomes "Wood". If there
            // is no newline, or it sits at index 0, the whole string is kept.
            int firstNewline = __result.IndexOf('\n');
            string itemName = firstNewline > 0 ? __result.Substring(0, firstNewline) : __result;

            // Fetch the actual localized key for "Use" directly from the game engine.
            string useKey = "E";
            try 
            {
                // Localization is resolved by name at runtime. A missing type, a null instance or
                // any exception leaves the key label as "E".
                Type locType = Type.GetType("Localization, assembly_valheim");
                if (locType != null) 
                {
                    var instance = Traverse.Create(locType).Property("instance").GetValue();
                    if (instance != null) 
                    {
                        useKey = Traverse.Create(instance).Method("Localize", "$KEY_Use").GetValue<string>();
                    }
                }
            } 
            catch { useKey = "E"; }
            
            // Build the custom UI string
            __result = $"{itemName}\n" +
                       $"[<color=yellow><b>{useKey}</b></color>] Deposit all\n" +
                       $"[<color=yellow><b>{Plugin.TakeOneKey.Value} + {useKey}</b></color>] Take 1\n" +
                       $"[<color=yellow><b>{Plugin.TakeStackKey.Value} + {useKey}</b></color>] Take stack";
        }
    }
}
