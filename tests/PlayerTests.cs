using StandIn;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.True(Mathf.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void WasdMovesAlongTheLookAndJumpWaitsForGroundAndCooldown()
    {
        var rig = PlayerRig.Load(r => PlayerPrefs.SetFloat("MouseSensitivity", 3f));
        Engine.Step(10);
        Assert.True(rig.player._isOnGround);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // 30 mouse units at sensitivity 3 turn the body a quarter right and tilt the camera up.
        Engine.MoveMouse(30f, 5f);
        Engine.Step();
        Transform cam = rig.look.transform;
        Near(90f, rig.orientation.eulerAngles.y);
        Near(345f, cam.eulerAngles.x);
        Near(90f, cam.eulerAngles.y);
        Assert.Equal(cam.rotation, rig.gunHolder.rotation);
        Assert.Equal(cam.position + cam.TransformVector(new Vector3(0.5f, -0.5f, 1f)), rig.gunHolder.position);
        Assert.True(rig.gun.localPosition.x < 0 && rig.gun.localPosition.y < 0);

        Vector3 start = rig.body.transform.position;
        Engine.Press(KeyCode.W);
        Engine.RunFor(0.5f);
        Assert.True(rig.body.transform.position.x - start.x > 1f);
        Near(start.z, rig.body.transform.position.z);
        Assert.True(rig.body.GetComponent<AudioSource>().isPlaying);
        Engine.Release(KeyCode.W);
        Engine.RunFor(1f);
        Assert.False(rig.body.GetComponent<AudioSource>().isPlaying);
        Near(rig.cameraPos.position.z, cam.position.z, 0.05f);
        Near(rig.cameraPos.position.x, cam.position.x, 0.05f);

        float ground = rig.body.transform.position.y;
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.3f);
        float high = rig.body.transform.position.y;
        Assert.True(high > ground + 0.5f);
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.2f);
        Assert.True(rig.body.velocity.y < 0);
        Engine.RunFor(0.8f);
        Near(ground, rig.body.transform.position.y, 0.05f);
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.3f);
        Near(ground, rig.body.transform.position.y, 0.05f);
        Engine.RunFor(0.5f);
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.3f);
        Assert.True(rig.body.transform.position.y > ground + 0.5f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DashSpendsChargesThatComeBackOneByOneAndSlideLowersTheCamera()
    {
        var rig = PlayerRig.Load();
        Engine.Step(10);
        float z = rig.body.transform.position.z;
        Engine.Tap(KeyCode.LeftShift);
        Engine.RunFor(0.2f);
        Assert.True(rig.body.velocity.z > 30f);
        Engine.RunFor(0.4f);
        Near(2f / 3f, rig.stamina.fillAmount);
        Engine.Tap(KeyCode.LeftShift);
        Engine.RunFor(0.8f);
        Near(1f / 3f, rig.stamina.fillAmount);
        Assert.True(rig.body.transform.position.z - z > 10f);
        Engine.RunFor(2.6f);
        Near(2f / 3f, rig.stamina.fillAmount);
        Engine.RunFor(2f);
        Near(1f, rig.stamina.fillAmount);

        Engine.Press(KeyCode.LeftControl);
        Engine.RunFor(0.3f);
        Assert.Equal(17.5f, rig.player.moveSpeed);
        Near(0.058f, rig.cameraPos.localPosition.y);
        Assert.True(rig.look.transform.position.y < rig.body.transform.position.y + 0.2f);
        Engine.Release(KeyCode.LeftControl);
        Engine.RunFor(0.3f);
        Assert.Equal(7f, rig.player.moveSpeed);
        Near(0.658f, rig.cameraPos.localPosition.y);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
