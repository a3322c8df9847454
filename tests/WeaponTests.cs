using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    static void Press(KeyCode key, int frames = 2)
    {
        Engine.Tap(key);
        Engine.Step(frames);
    }

    static GameObject Pickup<T>(WeaponRig rig, Vector3 at) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().isTrigger = true;
        var pickup = go.AddComponent<T>();
        typeof(T).GetField("player").SetValue(pickup, rig.player);
        return go;
    }

    [Fact]
    public void KeysWheelAndQSwitchOnlyToUnlockedWeaponsAndPickupsUnlockForGood()
    {
        GameObject shotgunPickup = null, scythePickup = null;
        var rig = WeaponRig.Load(r =>
        {
            shotgunPickup = Pickup<WeaponPickup2>(r, new Vector3(0, 0, 10));
            scythePickup = Pickup<WeaponPickup3>(r, new Vector3(0, 0, 20));
        });
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf || rig.part1.activeSelf);

        Press(KeyCode.Alpha2);
        Press(KeyCode.Alpha3);
        Press(KeyCode.Q);
        Engine.Scroll(-1);
        Engine.Step(2);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf);

        rig.player.transform.position = new Vector3(0, 0, 10);
        Engine.Step(3);
        Assert.True(rig.manager.unlockMessageText.gameObject.activeSelf);
        Assert.Equal("SHOTGUN IS UNLOCKED, YOU CAN SELECT IT BY PRESSING Q", rig.manager.unlockMessageText.text);
        Assert.True(shotgunPickup == null);
        Press(KeyCode.Alpha2);
        Assert.True(rig.weapon2.activeSelf);
        Assert.False(rig.weapon1.activeSelf);
        Press(KeyCode.Alpha3);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon2.activeSelf || rig.weapon3.activeSelf);
        Engine.RunFor(2.5f);
        Assert.False(rig.manager.unlockMessageText.gameObject.activeSelf);

        rig.player.transform.position = new Vector3(0, 0, 20);
        Engine.Step(3);
        Assert.Contains("SCYTHE IS UNLOCKED", rig.manager.unlockMessageText.text);
        Assert.True(scythePickup == null);
        Engine.Scroll(-1);
        Engine.Step(2);
        Assert.True(rig.weapon2.activeSelf);
        Press(KeyCode.Q);
        Assert.True(rig.weapon3.activeSelf);
        Assert.False(rig.weapon2.activeSelf);
        Engine.Scroll(1);
        Engine.Step(2);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.weapon3.activeSelf);

        Engine.LoadScene("Level");
        Engine.Step();
        var weapon3 = Object.FindObjectOfType<WeaponManager>().weapon3;
        Assert.False(weapon3.activeSelf);
        Press(KeyCode.Alpha3);
        Assert.True(weapon3.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EAndTheMenuSwitchTheRevolverModAndBeerHidesAndBringsBackTheWeapon()
    {
        var rig = WeaponRig.Load();
        Press(KeyCode.E);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.False(rig.weapon1.activeSelf);
        Engine.RunFor(1f);
        Press(KeyCode.E);
        Assert.True(rig.weapon1.activeSelf);
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf);
        Engine.RunFor(1f);

        Press(KeyCode.Mouse2);
        Assert.True(WeaponManager.IsWeaponSelectionOpen);
        Assert.True(rig.manager.weaponSelectionPanel.activeSelf);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.False(rig.manager.canShoot);
        Assert.False(rig.manager.weaponIcons[4].gameObject.activeSelf);
        rig.manager.SelectWeapon(3);
        Assert.True(rig.manager.weaponSelectionPanel.activeSelf);
        rig.manager.SelectWeapon(1);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.False(rig.manager.weaponSelectionPanel.activeSelf || WeaponManager.IsWeaponSelectionOpen);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Engine.RunFor(1.1f);
        Assert.True(rig.manager.canShoot);

        // Beer's drink: the weapon held is hidden, stays hidden while blocked, then comes back.
        GameObject held = rig.manager.GetCurrentWeapon();
        rig.manager.SetWeaponActivation(false);
        rig.manager.DeactivateAllWeapons();
        rig.manager.ActivateCurrentWeapon();
        Assert.False(rig.part1.activeSelf || rig.part2.activeSelf || rig.weapon1.activeSelf);
        rig.manager.SetWeaponActivation(true);
        rig.manager.ReactivateWeapon(held);
        Assert.True(rig.part1.activeSelf && rig.part2.activeSelf);
        Assert.Same(held, rig.manager.GetCurrentWeapon());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
