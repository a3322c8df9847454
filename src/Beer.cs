/*
 * Lets the player drink a beer with the Z key to heal. A drink needs at least one kill since the
 * last beer, and health must not be full. UseBeer holsters the current weapon, shows the beer
 * object and plays the animation. After one second it starts a gradual heal and a camera sway as
 * separate coroutines, then gives the weapon back. isUsingBeer blocks a second drink until that
 * sequence ends.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class Beer : MonoBehaviour
{
    public GameObject beerObject;
    public TMP_Text messageTMP;
    public int healAmount = 20;
    public string healAnimationTrigger = "HealBeer";
    public Animator playerAnimator;
    public KillCounter killCounter;
    public Camera playerCamera;

    private PlayerHp playerHp;
    private WeaponManager weaponManager;
    /// <summary>
    /// Kill count recorded one second into the last drink; TryUseBeer compares the current count
    /// against it, so each beer needs one new kill.
    /// </summary>
    private int lastBeerKills = 0;
    private bool isUsingBeer = false;
    private float currentDrunkTime = 0f;
    private bool isDrunk = false;
    /// <summary>
    /// Set from outside through SetPause and read only by DrunkCameraEffect, which runs on unscaled
    /// time and would otherwise keep swaying.
    /// </summary>
    private bool isPaused = false;

    void Start()
    {
        beerObject.SetActive(false);
        messageTMP.gameObject.SetActive(false);

        playerHp = FindObjectOfType<PlayerHp>();
        weaponManager = FindObjectOfType<WeaponManager>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z) && !isUsingBeer)
        {
            TryUseBeer();
        }
    }

    private void TryUseBeer()
    {
        // Example: 7 kills now and 6 at the last beer gives 1, which is enough; 6 and 6 gives 0,
        // and the message shows instead.
        if (killCounter.GetKillCount() - lastBeerKills < 1)
        {
            ShowMessage("NOT ENOUGH KILLS");
            return;
        }

        if (playerHp.maxHp == playerHp.GetCurrentHp())
        {
            ShowMessage("YOUR HEALTH IS FULL");
            return;
        }

        StartCoroutine(UseBeer());
    }

    private IEnumerator UseBeer()
    {
        isUsingBeer = true;

        GameObject previousWeapon = null;
        if (weaponManager != null)
        {
            previousWeapon = weaponManager.GetCurrentWeapon();
            weaponManager.SetWeaponActivation(false);
            weaponManager.DeactivateAllWeapons();
        }

        beerObject.SetActive(true);

        if (playerAnimator != null)
        {
            playerAnimator.SetTrigger(healAnimationTrigger);
        }

        yield return new WaitForSeconds(1f);

        // The heal amount is spread over 2 seconds.
        StartCoroutine(SmoothHealOverTime(healAmount, 2f));
        StartCoroutine(DrunkCameraEffect(3f));

        // Recorded after the one-second wait, so a kill made during that second does not count
        // toward the next beer.
        lastBeerKills = killCounter.GetKillCount();

        beerObject.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        // The weapon comes back only when one was held at the start, and only after the beer has
        // been hidden and 0.1 seconds have passed.
        if (weaponManager != null && previousWeapon != null)
        {
            weaponManager.SetWeaponActivation(true);
            weaponManager.ReactivateWeapon(previousWeapon);
        }

        isUsingBeer = false;
    }

    public void SetPause(bool pauseState)
    {
        isPaused = pauseState;
    }

    private IEnumerator SmoothHealOverTime(int totalHeal, float duration)
    {
        float timePassed = 0f;
        // With the defaults of 20 over 2 seconds this is 10 per second. At 60 frames per second
        // each frame adds about 0.17, so one point is applied roughly every sixth frame.
        float healPerSecond = totalHeal / duration;
        float healed = 0f;

        // The loop also ends as soon as health is at max, even if the duration has not run out.
        while (timePassed < duration && playerHp.GetCurrentHp() < playerHp.maxHp)
        {
            float healThisFrame = healPerSecond * Time.deltaTime;
            healed += healThisFrame;
            // Fractions build up in healed, and only whole points are passed to Heal. The
            // remainder carries over to the next frame, and any fraction left when the loop ends
            // is not applied.
            int intHeal = Mathf.FloorToInt(healed);

            if (intHeal > 0)
            {
                playerHp.Heal(intHeal);
                healed -= intHeal;
            }

            timePassed += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator DrunkCameraEffect(float duration)
    {
        float time = 0f;
        float maxIntensity = 3f;
        // The look direction the sway is added to, and the rotation the sway last set.
        Quaternion original = playerCamera.transform.rotation;
        Quaternion swayed = original;

        while (time < duration)
        {
            // While paused, time does not advance, so the sway resumes where it stopped.
            if (isPaused)
            {
                yield return null;
                continue;
            }

            float envelope = time / duration;
            // 1 - |2e - 1| rises from 0 to 1 at the halfway point and falls back to 0, and
            // SmoothStep softens both ends. At 0.75 of 3 seconds, e is 0.25, which gives 0.5 and
            // an intensity of 1.5 degrees; at 1.5 seconds the intensity peaks at 3.
            float intensity = maxIntensity * Mathf.SmoothStep(0, 1, 1 - Mathf.Abs(2 * envelope - 1));

            // Unscaled time keeps the sway moving whatever the time scale is. The pitch and yaw
            // offsets use different frequencies, so they do not move in step.
            float offsetX = Mathf.Sin(Time.unscaledTime * 3f) * intensity;
            float offsetZ = Mathf.Cos(Time.unscaledTime * 2f) * intensity;

            // Mouse look may have turned the camera since the last frame; otherwise the sway is
            // added to the same look direction again, not on top of the last sway.
            if (playerCamera.transform.rotation != swayed)
            {
                original = playerCamera.transform.rotation;
            }
            Quaternion offset = Quaternion.Euler(offsetX, offsetZ, 0);
            swayed = original * offset;
            playerCamera.transform.rotation = swayed;

            time += Time.unscaledDeltaTime;
            yield return null;
        }

        // Ends back on the look direction, unless mouse look has already turned the camera.
        if (playerCamera.transform.rotation == swayed)
        {
            playerCamera.transform.rotation = original;
        }

    }

    private void ShowMessage(string message)
    {
        messageTMP.text = message;
        messageTMP.gameObject.SetActive(true);
        // Each call schedules its own hide one second later; a pending hide from an earlier call
        // is not cancelled.
        Invoke("HideMessage", 1f);
    }

    private void HideMessage()
    {
        messageTMP.gameObject.SetActive(false);
    }
}
