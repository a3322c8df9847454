/*
 * Drives a PlayerRig level through simulated input and time to check the player's behaviour:
 * walking and jumping, dash charges and sliding, wall running, the pause and settings menus, and
 * photo mode. Each test loads a fresh rig and lets the scene settle for a few steps. It then
 * presses, taps or releases keys, moves the mouse and runs the engine for set times before reading
 * transforms, velocities, UI state and global settings such as Time.timeScale and
 * Cursor.lockState. Every test ends by checking that no component raised an exception during the
 * run.
 */
using StandIn;
using UnityEngine;
using Xunit;
using static SceneParts;

public class PlayerTests
{
    /// <summary>
    /// Angles and positions come from simulated physics and float math, so they are compared within
    /// a tolerance, 0.01 by default.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.True(Mathf.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void WasdMovesAlongTheLookAndJumpWaitsForGroundAndCooldown()
    {
        // The sensitivity is written to PlayerPrefs in the hook, before the scene's Start runs.
        var rig = PlayerRig.Load(r => PlayerPrefs.SetFloat("MouseSensitivity", 3f));
        // Ten steps let the body settle onto the ground so the ground flag is set before input
        // begins.
        Engine.Step(10);
        Assert.True(rig.player._isOnGround);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // 30 mouse units at sensitivity 3 turn the body a quarter right and tilt the camera up.
        Engine.MoveMouse(30f, 5f);
        Engine.Step();
        Transform cam = rig.look.transform;
        // Yaw is 30 × 3 = 90; the pitch is 5 × 3 = 15 up, which Euler angles read as 360 − 15 =
        // 345.
        Near(90f, rig.orientation.eulerAngles.y);
        Near(345f, cam.eulerAngles.x);
        Near(90f, cam.eulerAngles.y);
        Assert.Equal(cam.rotation, rig.gunHolder.rotation);
        // The gun holder must take the camera's rotation and sit at a fixed camera-space offset:
        // half a unit right, half down and one forward.
        Assert.Equal(cam.position + cam.TransformVector(new Vector3(0.5f, -0.5f, 1f)), rig.gunHolder.position);
        // After the mouse moved right and up, the gun's local offset is expected to be negative on
        // both x and y.
        Assert.True(rig.gun.localPosition.x < 0 && rig.gun.localPosition.y < 0);

        Vector3 start = rig.body.transform.position;
        Engine.Press(KeyCode.W);
        Engine.RunFor(0.5f);
        // After the quarter turn, W points along +x, so the body moves more than 1 unit in x and
        // keeps its z.
        Assert.True(rig.body.transform.position.x - start.x > 1f);
        Near(start.z, rig.body.transform.position.z);
        // The step sound plays while walking and has stopped a second after W is released.
        Assert.True(rig.body.GetComponent<AudioSource>().isPlaying);
        Engine.Release(KeyCode.W);
        Engine.RunFor(1f);
        Assert.False(rig.body.GetComponent<AudioSource>().isPlaying);
        // By now the camera should have caught up with cameraPos horizontally, within 0.05.
        Near(rig.cameraPos.position.z, cam.position.z, 0.05f);
        Near(rig.cameraPos.position.x, cam.position.x, 0.05f);

        float ground = rig.body.transform.position.y;
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.3f);
        float high = rig.body.transform.position.y;
        Assert.True(high > ground + 0.5f);
        // A second tap while still airborne must not jump again; 0.2 s later the body is falling.
        Engine.Tap(KeyCode.Space);
        Engine.RunFor(0.2f);
        Assert.True(rig.body.velocity.y < 0);
        Engine.RunFor(0.8f);
        Near(ground, rig.body.transform.position.y, 0.05f);
        // This tap comes 1.3 s after the first jump, just after landing, and is ignored; a tap 0.8
        // s later jumps again.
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
        // There is no mouse input here, so the orientation faces +z and the dashes go along z.
        var rig = PlayerRig.Load();
        Engine.Step(10);
        float z = rig.body.transform.position.z;
        Engine.Tap(KeyCode.LeftShift);
        Engine.RunFor(0.2f);
        // A dash drives the body past 30 units/s along z.
        Assert.True(rig.body.velocity.z > 30f);
        Engine.RunFor(0.4f);
        // Stamina shows three charges, and each dash takes a third: 1 → 2/3 → 1/3.
        Near(2f / 3f, rig.stamina.fillAmount);
        Engine.Tap(KeyCode.LeftShift);
        Engine.RunFor(0.8f);
        Near(1f / 3f, rig.stamina.fillAmount);
        Assert.True(rig.body.transform.position.z - z > 10f);
        // Charges return one at a time: 2.6 s later one third is back, and 2 s after that the bar
        // is full.
        Engine.RunFor(2.6f);
        Near(2f / 3f, rig.stamina.fillAmount);
        Engine.RunFor(2f);
        Near(1f, rig.stamina.fillAmount);

        Engine.Press(KeyCode.LeftControl);
        Engine.RunFor(0.3f);
        // Sliding raises moveSpeed from 7 to 17.5 (2.5×) and lowers cameraPos by 0.6, from 0.658
        // to 0.058; releasing the key restores both.
        Assert.Equal(17.5f, rig.player.moveSpeed);
        Near(0.058f, rig.cameraPos.localPosition.y);
        Assert.True(rig.look.transform.position.y < rig.body.transform.position.y + 0.2f);
        Engine.Release(KeyCode.LeftControl);
        Engine.RunFor(0.3f);
        Assert.Equal(7f, rig.player.moveSpeed);
        Near(0.658f, rig.cameraPos.localPosition.y);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void AirborneAgainstAWallOneWallRunPushesAlongIt()
    {
        var rig = PlayerRig.Load(r =>
        {
            // The wall's 1-unit-thick collider at x 30 spans x 29.5 to 30.5, is 10 high and runs
            // 100 along z.
            var wall = Child(null, "Wall", new Vector3(30, 5, 0));
            wall.layer = LayerMask.NameToLayer("whatIsWall");
            wall.AddComponent<BoxCollider>().size = new Vector3(1, 10, 100);
            // The player treats only objects on this layer mask as walls.
            r.player.whatIsWall = LayerMask.GetMask("whatIsWall");
        });
        Engine.Step(10);
        Engine.MoveMouse(4.5f, 0f);
        Engine.Step();
        // The body is placed in the air right beside the wall's face, well above the ground.
        rig.body.transform.position = new Vector3(29, 6, 0);
        Engine.RunFor(1.2f);
        Assert.False(rig.player._isOnGround);
        // After 1.2 s the body is still off the ground and moving slowly along the wall, at 0.3 to
        // 1 unit/s in z.
        Assert.InRange(rig.body.velocity.z, 0.3f, 1f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EscapePausesSettingsApplyLiveAndMainMenuLoadsRunning()
    {
        var rig = PlayerRig.Load();
        Engine.Step(5);
        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        // Pausing freezes time, pauses audio, shows the pause panel, frees and shows the cursor
        // and disables weapons.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PauseManager.Instance.IsPaused && AudioListener.pause);
        Assert.True(rig.player.MainPanel.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(rig.weapons.enabled);

        // Settings opens from the pause menu's button; the navigation below checks that back leads
        // from a sub-panel straight to the pause panel.
        rig.openSettings.onClick.Invoke();
        Assert.False(rig.player.MainPanel.activeSelf);
        Assert.True(rig.settings.settingsPanel.activeSelf);
        rig.settings.ShowGraphicsPanel();
        Assert.True(rig.settings.graphicsPanel.activeSelf);
        rig.settings.OnBackButtonClicked();
        Assert.False(rig.settings.graphicsPanel.activeSelf);
        Assert.True(rig.player.MainPanel.activeSelf);
        rig.openSettings.onClick.Invoke();
        rig.settings.sensitivitySlider.value = 2f;
        // Moving the slider updates the label with one decimal and, as the PlayerPrefs check below
        // shows, stores the value.
        Assert.Equal("SENSITIVITY: 2.0", rig.settings.sensitivityText.text);
        rig.settings.OnFPSTypeButtonClicked();
        Assert.True(rig.settings.FPSTypeOptions[1].activeSelf);
        rig.settings.SetFPS60();
        rig.settings.SetResolution1920x1080();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, PlayerPrefs.GetInt("ResolutionHeight"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("MouseSensitivity"));
        rig.settingsBack.onClick.Invoke();
        Assert.False(rig.settings.settingsPanel.activeSelf);
        // The back button also closes any open options list, such as the FPS choices.
        Assert.False(rig.settings.FPSTypeOptions[1].activeSelf);
        Assert.True(rig.player.MainPanel.activeSelf);
        rig.settings.ShowSettingsPanel();
        rig.settings.OnBackButtonClicked();
        Assert.False(rig.settings.settingsPanel.activeSelf);

        // While paused, the mouse must not turn the player.
        Engine.MoveMouse(10f, 0f);
        Engine.Step();
        Near(0f, rig.orientation.eulerAngles.y);
        rig.resume.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseManager.Instance.IsPaused || AudioListener.pause);
        Assert.False(rig.player.MainPanel.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(rig.weapons.enabled);
        Engine.MoveMouse(10f, 0f);
        Engine.Step();
        // After resuming, the same 10 units turn 20°, at the sensitivity of 2 set above.
        Near(20f, rig.orientation.eulerAngles.y);

        Engine.Tap(KeyCode.Escape);
        Engine.Step();
        rig.mainMenu.onClick.Invoke();
        Engine.Step();
        // Index 1 is MainMenu, the second scene Load registers; time and audio must be running
        // again after leaving a paused level.
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PhotoModeFreezesHidesFliesAndExitRestoresEverything()
    {
        PhotoModeController photo = null;
        MeshRenderer gunModel = null, kept = null;
        var rig = PlayerRig.Load(r =>
        {
            photo = r.cameraHolder.gameObject.AddComponent<PhotoModeController>();
            photo.photoCamera = r.look.transform;
            photo.enterPhotoModeButton = Child(r.canvas, "PhotoMode").AddComponent<UnityEngine.UI.Button>();
            photo.exitPhotoModeButton = Child(r.canvas, "ExitPhotoMode").AddComponent<UnityEngine.UI.Button>();
            gunModel = r.gun.gameObject.AddComponent<MeshRenderer>();
            kept = Child(r.gun.gameObject, "Sight", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            photo.objectsToHideInPhotoMode.Add(r.gun.gameObject);
            photo.objectsToHideInPhotoMode.Add(r.stamina.gameObject);
            photo.objectsToKeepVisibleInPhotoMode.Add(kept.gameObject);
            r.player.photoModeController = photo;
        });
        Engine.Step(5);
        Vector3 playerAt = rig.body.transform.position;
        // The body is added after Load so the test can see photo mode make it kinematic and
        // gravity-free, and see exit restore it.
        var rigBody = rig.cameraHolder.gameObject.AddComponent<Rigidbody>();
        photo.enterPhotoModeButton.onClick.Invoke();
        Assert.True(rigBody.isKinematic && !rigBody.useGravity);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(gunModel.enabled || rig.stamina.enabled);
        Assert.True(kept.enabled);
        // Entry hides the listed objects, keeps the listed child visible, fades the canvas to 0
        // through a CanvasGroup, disables the player, look and MoveCamera components, and frees
        // the cursor.
        Assert.Equal(0f, rig.canvas.GetComponent<CanvasGroup>().alpha);
        Assert.False(rig.player.enabled || rig.look.enabled || rig.look.GetComponent<MoveCamera>().enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(photo.exitPhotoModeButton.gameObject.activeSelf);

        // Entry keeps the pause menu's state; the first Escape resumes and the camera flies.
        Engine.Tap(KeyCode.Escape);
        Engine.Press(KeyCode.W);
        Engine.Press(KeyCode.Space);
        Engine.RunFor(0.5f);
        Engine.Release(KeyCode.W);
        Engine.Release(KeyCode.Space);
        // Flying for 0.5 s with W and Space moves the holder 2.5 up from 0.24 and 2.5 forward,
        // about 5 units/s on each axis.
        Near(0.24f + 2.5f, rig.cameraHolder.position.y, 0.1f);
        Near(2.5f, rig.cameraHolder.position.z, 0.1f);
        Engine.MoveMouse(10f, 0f);
        Engine.Step();
        // 10 mouse units turn the holder 20°.
        Near(20f, rig.cameraHolder.eulerAngles.y);
        Engine.Tap(KeyCode.Escape);
        Engine.Press(KeyCode.W);
        Engine.RunFor(0.2f);
        Engine.Release(KeyCode.W);
        // The second Escape pauses again, so W moves nothing; the third Escape resumes.
        Near(2.5f, rig.cameraHolder.position.z, 0.1f);
        Engine.Tap(KeyCode.Escape);
        Engine.Step();

        // Entry leaves isInterfaceHidden false though all is hidden, so the first P changes nothing.
        Engine.Tap(KeyCode.P);
        Engine.Step();
        Engine.Tap(KeyCode.P);
        Engine.Step();
        // The second P shows everything again, the canvas included; the third hides it again.
        Assert.True(gunModel.enabled && rig.stamina.enabled);
        Assert.Equal(1f, rig.canvas.GetComponent<CanvasGroup>().alpha);
        Engine.Tap(KeyCode.P);
        Engine.Step();
        Assert.False(gunModel.enabled);

        photo.exitPhotoModeButton.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(gunModel.enabled && rig.stamina.enabled && kept.enabled);
        Assert.True(rig.player.enabled && rig.look.enabled && rig.look.GetComponent<MoveCamera>().enabled);
        Assert.Equal(playerAt, rig.body.transform.position);
        // Exit returns the holder to its start height, with float rounding on the way back leaving
        // 0.23999989; the player body is where it was before entry.
        Assert.Equal(new Vector3(0f, 0.23999989f, 0f), rig.cameraHolder.position);
        Assert.True(!rigBody.isKinematic && rigBody.useGravity);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(photo.exitPhotoModeButton.gameObject.activeSelf);

        Engine.Tap(KeyCode.O);
        Engine.Step();
        // O toggles photo mode from the keyboard, and the static flag and the time scale follow
        // it.
        Assert.True(PhotoModeController.isPhotoModeActive);
        Assert.Equal(0f, Time.timeScale);
        Engine.Tap(KeyCode.O);
        Engine.Step();
        Assert.False(PhotoModeController.isPhotoModeActive);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Engine.ExceptionCount);

        // A scene with no player: O still enters and shows the exit button.
        Engine.Reset();
        // No rig here: only the controller and its exit button exist.
        var alone = new GameObject("PhotoMode").AddComponent<PhotoModeController>();
        alone.exitPhotoModeButton = new GameObject("Exit").AddComponent<UnityEngine.UI.Button>();
        Engine.Step();
        Engine.Tap(KeyCode.O);
        Engine.Step();
        Assert.True(alone.exitPhotoModeButton.gameObject.activeSelf);
        Engine.Tap(KeyCode.O);
        Engine.Step();
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
