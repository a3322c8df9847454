/*
 * Tracks player health and stamina, animates their UI fill bars, and handles death and level
 * restart. TakeDamage and Heal keep hp within 0..maxHp and restart a shared hp-bar coroutine.
 * UseStamina and RechargeStamina move stamina in steps of 3 and restart a stamina-bar coroutine.
 * Die plays a video, disables movement and weapon scripts, hides the UI and weapon models, and
 * mutes audio. Pressing R then reloads the active scene, and a one-shot sceneLoaded handler
 * removes the video, shows everything again and restores the volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;

public class PlayerHp : MonoBehaviour
{
    public int maxHp = 100;
    /// <summary>
    /// Set to maxHp in Start, then kept within 0..maxHp by TakeDamage and Heal.
    /// </summary>
    private int currentHp;
    /// <summary>
    /// Once true, TakeDamage returns at once and Update starts listening for R. Nothing in this
    /// class sets it back to false.
    /// </summary>
    private bool isDead = false;

    public VideoPlayer deathVideo;
    public AudioClip damageSound;
    private AudioSource audioSource;
    Dictionary<string, Vector3> levelSpawnPoints = new Dictionary<string, Vector3>();

    public Image hpBar;
    public Image staminaBar;
    public int maxStamina = 10;
    public CanvasGroup damageEffect;
    public GameObject crosshair;
    public GameObject revolverbar;
    public GameObject shotgunbar;
    public GameObject revolverbarmod1;
    public GameObject skythebar;
    public GameObject sandEfect;
    public GameObject desecrationbar;
    public GameObject bar1;
    public GameObject bar2;
    public GameObject bar3;
    public GameObject bar4;
    public GameObject bar5;
    public GameObject speedruntab;
    public GameObject combotab;
    /// <summary>
    /// Extra UI objects that are hidden and shown together with the named bars. Null entries in the
    /// list are skipped.
    /// </summary>
    public System.Collections.Generic.List<GameObject> optionalUIElements;
    public GameObject revolver;
    public GameObject shotgun;
    public GameObject revolvermodificator1;
    public GameObject revolvermodificator11;
    public GameObject skythe;
    
    
   


    /// <summary>
    /// This is a float so that currentStamina / maxStamina in LerpStaminaBar gives a fraction
    /// rather than an integer division result.
    /// </summary>
    private float currentStamina;
    /// <summary>
    /// These handles to the running bar animations let a new change stop the previous coroutine, so
    /// two coroutines never write the same fillAmount at once.
    /// </summary>
    private Coroutine hpLerpCoroutine;
    private Coroutine staminaLerpCoroutine;

    void Start()
    {
        currentHp = maxHp;
        currentStamina = maxStamina;
        // Hidden at start, so it appears only when Die activates it.
        if (deathVideo != null)
        {
            deathVideo.gameObject.SetActive(false);
        }
        audioSource = GetComponent<AudioSource>();

        // The keys are scene names. Dictionary.Add throws if a key repeats.
        levelSpawnPoints.Add("Level1", new Vector3(-2021f, 2.6f, -1335.8f));
        levelSpawnPoints.Add("Level2", new Vector3(0.2066666f, -3.187f, 10.72721f));
        levelSpawnPoints.Add("Level3", new Vector3(-173.9f, -3.187f, -190.1f));
        levelSpawnPoints.Add("Level4", new Vector3(-325f, -3.187f, -364.4f));

        if (damageEffect != null)
        {
            // Starts fully transparent. ShowDamageEffect raises the alpha to at most 0.2.
            damageEffect.alpha = 0f;
        }
    }

     void Update()
    {
        if (isDead && Input.GetKeyDown(KeyCode.R))
        {
            RestartLevel();
        }
    }

    public void TakeDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        // This is logged before the damage is subtracted, so it shows the previous value.
        Debug.Log("Current hp: " + currentHp);
        currentHp -= damage;
        // Example: with currentHp at 20 and damage of 35, the result -15 is clamped to 0, which
        // triggers Die below.
        currentHp = Mathf.Clamp(currentHp, 0, maxHp); // Ograniczenie wartości HP

        if (damageSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(damageSound); // Odtworzenie dźwięku otrzymania obrażeń
        }

        // Rozpoczęcie płynnej zmiany paska HP
        if (hpLerpCoroutine != null)
        {
            // Because the old animation is stopped first, the new one starts from wherever the bar
            // is right now, so rapid hits chain smoothly.
            StopCoroutine(hpLerpCoroutine);
        }
        hpLerpCoroutine = StartCoroutine(LerpHpBar());

        if (damageEffect != null)
        {
            // Each hit starts its own fade, and no handle to it is kept.
            StartCoroutine(ShowDamageEffect());
        }

        // This check comes after the bar animation starts, so the bar still drains to empty while
        // Die runs.
        if (currentHp <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        isDead = true;
        currentHp = 0;

        
        if (deathVideo != null)
        {
            deathVideo.gameObject.SetActive(true);
            deathVideo.Play();
        }

        DisablePlayerControls();
        SetUIElementsActive(false);
        SetWeaponModelsActive(false);

        // AudioListener.volume is global, so every sound stays muted until OnSceneLoaded sets it
        // back to 1.
        AudioListener.volume = 0f;
    }

    void DisablePlayerControls()  {
         
     
    PlayerMovement playerMovement = GetComponent<PlayerMovement>();
    if (playerMovement != null)  {
        playerMovement.enabled = false;
    }

  
    // GetComponent returns null for any controller type that is not on this object. The loop skips
    // those, so any subset of controllers can be present.
    MonoBehaviour[] weaponControllers = {
        GetComponent<GunController>(),
        GetComponent<GunController2>(),
        GetComponent<GunControllermod1part1>(),
        GetComponent<GunControllermod1part2>(),
        GetComponent<ScytheController>(),
        GetComponent<WeaponManager>()
    };

    foreach (var weapon in weaponControllers)  {
        if (weapon != null)  {
            weapon.enabled = false;
        }
    }
}


    /// <summary>
    /// Called with false by Die and with true by OnSceneLoaded. Each reference is null-checked, so
    /// unassigned Inspector slots are skipped.
    /// </summary>
    void SetUIElementsActive(bool isActive)
    {
        if (hpBar != null)
        {
            hpBar.gameObject.SetActive(isActive);
        }
        if (staminaBar != null)
        {
            staminaBar.gameObject.SetActive(isActive);
        }
        if (crosshair != null)
        {
            crosshair.SetActive(isActive);
        }
        if (revolverbar != null)
        {
            revolverbar.SetActive(isActive);
        }
        if (shotgunbar != null)
        {
            shotgunbar.SetActive(isActive);
        }
        if (revolverbarmod1 != null)
        {
            revolverbarmod1.SetActive(isActive);
        }
        if (skythebar != null)
        {
            skythebar.SetActive(isActive);
        }
        if (sandEfect != null)
        {
            sandEfect.SetActive(isActive);
        }
        if (desecrationbar != null)
        {
            desecrationbar.SetActive(isActive);
        }
        if (bar1 != null)
        {
            bar1.SetActive(isActive);
        }
        if (bar2 != null)
        {
            bar2.SetActive(isActive);
        }
        if (bar3 != null)
        {
            bar3.SetActive(isActive);
        }
        if (bar4 != null)
        {
            bar4.SetActive(isActive);
        }
        if (bar5 != null)
        {
            bar5.SetActive(isActive);
        }
        if (speedruntab!= null)
        {
            speedruntab.SetActive(isActive);
        }
        if (combotab != null)
        {
            combotab.SetActive(isActive);
        }
        if (optionalUIElements != null)
        {
            foreach (GameObject element in optionalUIElements)
            {
                if (element != null)
                {
                    element.SetActive(isActive);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the weapon models in the same way SetUIElementsActive handles the UI.
    /// </summary>
    void SetWeaponModelsActive(bool isActive)
    {
        if (revolver != null)
        {
            revolver.SetActive(isActive);
        }
        if (shotgun != null)
        {
            shotgun.SetActive(isActive);
        }
        if (revolvermodificator1 != null)
        {
            revolvermodificator1.SetActive(isActive);
        }
        if (revolvermodificator11 != null)
        {
            revolvermodificator11.SetActive(isActive);
        }
        if (skythe != null)
        {
            skythe.SetActive(isActive);
        }
    }

    public void RestartLevel()
    {
        if (deathVideo!= null)
        {   
            
            // DontDestroyOnLoad lets the video object survive the scene reload and stay visible
            // while loading. OnSceneLoaded destroys it afterwards.
            DontDestroyOnLoad(deathVideo.gameObject);
            deathVideo.gameObject.SetActive(true);
        }
       

        // The handler is subscribed before LoadScene so it runs for the reloaded scene.
        SceneManager.sceneLoaded += OnSceneLoaded;
        // Reloads the currently active scene by its name.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribing on the first call means later scene loads do not run this handler again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // Usuń wideo po załadowaniu nowej sceny

        if (deathVideo != null)
        {
            deathVideo.gameObject.SetActive(false);
            Destroy(deathVideo.gameObject);
        }

        SetUIElementsActive(true);
        SetWeaponModelsActive(true);

        // Restores the global volume that Die set to 0.
        AudioListener.volume = 1f;
    }

    public void UseStamina()
    {
         // Each use costs exactly 3, and with fewer than 3 left the call does nothing. Starting
         // from 10, the player gets three uses (10 to 7 to 4 to 1) before being refused.
         if (currentStamina >= 3)
        {
            currentStamina -= 3;
            if (staminaLerpCoroutine != null)
            {
                StopCoroutine(staminaLerpCoroutine);
            }
            staminaLerpCoroutine = StartCoroutine(LerpStaminaBar());
        }
    }

    public void RechargeStamina()
    {
        if (currentStamina < maxStamina)
        {
            // Adds 3, then clamps. With maxStamina at 10, a value of 8 becomes 10, not 11. Nothing
            // happens if stamina is already full.
            currentStamina+= 3;
            currentStamina = Mathf.Clamp(currentStamina, 0, maxStamina); // Ograniczenie wartości staminy
            if (staminaLerpCoroutine != null)
            {
                StopCoroutine(staminaLerpCoroutine);
            }
            staminaLerpCoroutine = StartCoroutine(LerpStaminaBar());
        }
    }

    IEnumerator LerpHpBar()
    {
        float duration = 0.3f; // Czas trwania lerpu
        float elapsed = 0f;
        float startFill = hpBar.fillAmount;
        // The cast avoids integer division: 35 / 100 gives 0.35 rather than 0.
        float targetFill = (float)currentHp / maxHp;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // elapsed / duration can pass 1 on the last frame. Mathf.Lerp clamps t, and the
            // assignment after the loop sets the exact target.
            hpBar.fillAmount = Mathf.Lerp(startFill, targetFill, elapsed / duration);
            yield return null;
        }
        hpBar.fillAmount = targetFill;
    }

    IEnumerator LerpStaminaBar()
    {
        float duration = 0.3f; // Czas trwania lerpu
        float elapsed = 0f;
        float startFill = staminaBar.fillAmount;
        // currentStamina is already a float, so 4 out of 10 gives a target of 0.4.
        float targetFill = currentStamina / maxStamina;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            staminaBar.fillAmount = Mathf.Lerp(startFill, targetFill, elapsed / duration);
            yield return null;
        }
        staminaBar.fillAmount = targetFill;
    }

    /// <summary>
    /// Fades in to an alpha of 0.2 over 0.1 s, holds for 0.2 s of scaled time, then fades out over
    /// 0.1 s.
    /// </summary>
    IEnumerator ShowDamageEffect()
    {
        float fadeDuration = 0.1f;
        float visibleDuration = 0.2f;

        float elapsed = 0f;

       
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            damageEffect.alpha = Mathf.Lerp(0f, 0.2f, elapsed / fadeDuration);
            yield return null;
        }

      
        yield return new WaitForSeconds(visibleDuration);


        elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // On the last pass elapsed is at least 0.1, and Lerp clamps t to 1, so the alpha ends
            // at exactly 0.
            damageEffect.alpha = Mathf.Lerp(0.2f, 0f, elapsed / fadeDuration);
            yield return null;
        }
          
    }

    public int GetCurrentHp()
    {
        return currentHp;
    }

    /// <summary>
    /// Clamped the same way as damage, so 90 healed by 25 gives 100. The bar animation runs only
    /// when hpBar is assigned.
    /// </summary>
    public void Heal(int amount)
    {
        currentHp += amount;
        currentHp = Mathf.Clamp(currentHp, 0, maxHp);

        if (hpBar != null)
        {
            if (hpLerpCoroutine != null)
            {
                StopCoroutine(hpLerpCoroutine);
            }
            hpLerpCoroutine = StartCoroutine(LerpHpBar());
        }
    }
}
