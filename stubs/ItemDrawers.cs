// Replacement for the drawers plug-in's Drawer: slots that each hold one kind of item and its count.
using System;
using UnityEngine;

namespace ItemDrawers
{
    public class Drawer(int slots) : MonoBehaviour
    {
        /// <summary>
        /// Each slot's item (null when free), its quality and count.
        /// </summary>
        public readonly (string Item, int Quality, int Count)[] Slots = new (string, int, int)[slots];

        public bool IsValid { get; set; } = true;

        private bool IsFree(int slot) => Slots[slot].Item == null;

        private int GetCount(int slot) => Slots[slot].Count;

        private void RequestClear(int slot) => Slots[slot] = default;

        private string GetItem(int slot) => Slots[slot].Item;

        private int GetData(int slot) => Slots[slot].Quality;

        /// <summary>
        /// Moves count items (-1: a stack of 50) to the player, at most what the slot holds.
        /// </summary>
        private bool Take(int slot, Player player, int count)
        {
            int taken = Math.Min(count < 0 ? 50 : count, Slots[slot].Count);
            Slots[slot].Count -= taken;
            for (int i = 0; i < taken; i++)
                player.Items.Add((Slots[slot].Item, Slots[slot].Quality));
            return taken > 0;
        }

        private bool StoreFromInventory(int slot, Player player, string item, int quality)
        {
            int stored = player.Items.RemoveAll(i => i == (item, quality));
            Slots[slot].Count += stored;
            return stored > 0;
        }

        /// <summary>
        /// The drawer's own use, which the plug-in replaces: a player's press takes a full stack.
        /// </summary>
        public bool Interact(int slot, Humanoid user, bool hold, bool alt) => !hold && user is Player player && Take(slot, player, -1);

        public string GetHoverText(int slot) => $"{Slots[slot].Item ?? "Empty"} x{Slots[slot].Count}\n[E] Take stack";
    }
}
