// The start: loads the plug-in as the loader would, then presses Use on a drawer as typed on standard input.
using System;
using System.Reflection;
using GarreZa;
using ItemDrawers;
using UnityEngine;

var plugin = new Plugin();
// The loader calls these by name, as Unity does.
void Call(string name) => typeof(Plugin).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
Call("Awake");
var drawer = new Drawer(3);
drawer.Slots[0] = ("Wood", 1, 60);
drawer.Slots[1] = ("Stone", 1, 0);
var player = new Player();
player.Items.AddRange(new[] { ("Wood", 1), ("Wood", 1), ("Wood", 2), ("Stone", 1) });
string line;
while ((line = Console.ReadLine()) != null)
{
    // The keys held, then use, hold or hover, then the slot.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 2)
        continue;
    Input.Held.Clear();
    foreach (var key in words[..^2])
        Input.Held.Add(Enum.Parse<KeyCode>(key));
    int slot = int.Parse(words[^1]);
    Console.WriteLine(words[^2] == "hover" ? drawer.GetHoverText(slot)
        : $"{drawer.Interact(slot, player, words[^2] == "hold", false)}: slot {slot} holds {drawer.Slots[slot].Count}, you carry {player.Items.Count}");
}
Call("OnDestroy");
