// Stand-in for the game: the user of a drawer, its HUD messages, wards and localization.
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

public class Humanoid : MonoBehaviour
{
    /// <summary>
    /// The inventory, one entry an item.
    /// </summary>
    public readonly List<(string Name, int Quality)> Items = new();
}

public class Player : Humanoid
{
    /// <summary>
    /// Writes the message as the HUD would show it.
    /// </summary>
    public void Message(MessageHud.MessageType type, string msg, int amount, object icon) => Console.WriteLine($"[{type}] {msg}");
}

public class MessageHud
{
    public enum MessageType { Center }
}

public class PrivateArea
{
    /// <summary>
    /// The placed wards, each where it stands and how far it guards.
    /// </summary>
    public static readonly List<(Vector3 Position, float Radius)> Wards = new();

    public static bool CheckAccess(Vector3 point, float radius, bool flash, bool wardCheck) =>
        !Wards.Exists(w => Vector3.Distance(w.Position, point) <= w.Radius + radius);
}

public class Localization
{
    public static Localization instance { get; } = new();

    /// <summary>
    /// What each token turns into; a caller may change it.
    /// </summary>
    public readonly Dictionary<string, string> Words = new() { ["$KEY_Use"] = "E" };

    public string Localize(string text) => Words.GetValueOrDefault(text, text);
}
