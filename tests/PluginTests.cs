using System;
using System.IO;
using System.Reflection;
using GarreZa;
using ItemDrawers;
using UnityEngine;
using Xunit;

public class PluginTests : IDisposable
{
    private Plugin _plugin = new Plugin();
    private readonly Drawer _drawer = new(2);
    private readonly Player _player = new();
    private readonly StringWriter _out = new();

    public PluginTests()
    {
        Console.SetOut(_out);
        // Wards is static and shared by every test, so it is emptied first or one test's ward
        // would block another's use.
        PrivateArea.Wards.Clear();
        _drawer.Slots[0] = ("Wood", 1, 60);
        _player.Items.AddRange(new[] { ("Wood", 1), ("Wood", 2), ("Wood", 1), ("Stone", 1) });
        Call("Awake");
    }

    public void Dispose() => Call("OnDestroy");

    private void Call(string name) => typeof(Plugin).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_plugin, null);

    private bool Use(int slot, params KeyCode[] held)
    {
        Input.Held.Clear();
        Input.Held.UnionWith(held);
        return _drawer.Interact(slot, _player, false, false);
    }

    [Fact]
    public void LoadsPatchesAndUnpatchesOnDestroy()
    {
        Assert.Contains("[Info: GarreZa] GarreZa v1.0.3 loaded.", _out.ToString());
        _player.Items.Clear();
        // With nothing to deposit, the patched use returns false. After unpatching, the drawer's
        // own use takes a stack and returns true.
        Assert.False(Use(0));
        Call("OnDestroy");
        Assert.True(Use(0));
    }

    [Fact]
    public void UseDepositsEveryMatchingItem()
    {
        Assert.True(Use(0));
        // 60 plus the two quality-1 Wood gives 62. The quality-2 Wood and the Stone stay with the
        // player.
        Assert.Equal(62, _drawer.Slots[0].Count);
        Assert.Equal(new[] { ("Wood", 2), ("Stone", 1) }, _player.Items);
        Assert.False(Use(0));
    }

    [Fact]
    public void TakeOneWinsAndFreesAnEmptyAssignedSlot()
    {
        // With Control and Alt both held, take one wins over take stack, so 60 becomes 59.
        Assert.True(Use(0, KeyCode.LeftControl, KeyCode.LeftAlt));
        Assert.Equal(59, _drawer.Slots[0].Count);
        _drawer.Slots[1] = ("Stone", 1, 0);
        Assert.True(Use(1, KeyCode.LeftControl));
        Assert.Null(_drawer.Slots[1].Item);
        Assert.Contains("[Center] The drawer is free for another item", _out.ToString());
    }

    [Fact]
    public void TakeStackTakesAFullStack()
    {
        Assert.True(Use(0, KeyCode.LeftAlt));
        // The player starts with 4 items, and one stack of 50 makes 54.
        Assert.Equal(54, _player.Items.Count);
    }

    [Fact]
    public void HoverTextKeepsTheItemAndShowsTheKeys()
    {
        Localization.instance.Words["$KEY_Use"] = "F";
        Assert.Equal("Wood x60\n[<color=yellow><b>F</b></color>] Deposit all\n[<color=yellow><b>LeftControl + F</b></color>] Take 1\n" +
            "[<color=yellow><b>LeftAlt + F</b></color>] Take stack", _drawer.GetHoverText(0));
    }

    [Fact]
    public void RefusalsChangeNothingAndAFreeSlotHints()
    {
        Assert.False(Use(1));
        Assert.Contains("[Center] Empty: use an item from hotbar to assign", _out.ToString());
        Assert.False(_drawer.Interact(0, _player, true, false));
        Assert.False(_drawer.Interact(0, new Humanoid(), false, false));
        _drawer.IsValid = false;
        Assert.False(Use(0));
        _drawer.IsValid = true;
        // The drawer sits at the origin, 3 units from this ward, which is within its radius of 5,
        // so access is refused.
        PrivateArea.Wards.Add((new(3, 0, 0), 5));
        Assert.False(Use(0));
        Assert.Equal((60, 4), (_drawer.Slots[0].Count, _player.Items.Count));
    }

    [Fact]
    public void ConfiguredKeyWorksAndNoneSwitchesItsActionOff()
    {
        Call("OnDestroy");
        Directory.CreateDirectory("BepInEx/config");
        // The constructor reads this file, so it must exist before new Plugin. After that it can
        // be deleted before Awake.
        File.WriteAllText("BepInEx/config/com.bradavan.valheim.garreza.cfg", "TakeOneKey = RightShift\nTakeStackKey = None");
        _plugin = new Plugin();
        Directory.Delete("BepInEx", true);
        Call("Awake");
        Assert.True(Use(0, KeyCode.RightShift));
        // Take one moved a Wood back to the player, so deposit all gives 59 + 3 = 62. Control is
        // no longer bound, and the take stack key set to None does nothing.
        Assert.True(Use(0, KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.None));
        Assert.Equal(62, _drawer.Slots[0].Count);
    }
}
