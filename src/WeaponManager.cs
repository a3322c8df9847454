/*
 * Tracks one equipped weapon among a revolver, its two-part modification, a shotgun and a scythe.
 * Input, menu clicks and other scripts show and hide the weapon GameObjects and replay their take
 * animations. Update turns number keys, Q, E, the middle mouse button and the scroll wheel into
 * switch, mod-toggle and menu calls. Most switches call DeactivateAllWeapons first and then
 * activate the next object. currentWeapon is the state every path reads and writes, and
 * isModActive decides whether the revolver comes back as one object or two. Unlock flags are read
 * from PlayerPrefs in Start and set by EnableWeapon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro; // Убедитесь, что это присутствует

public class WeaponManager : MonoBehaviour
{
    [Header("Weapons")]
    public GameObject weapon1; // Revolver
    public GameObject weapon2; // Shotgun
    public GameObject weapon3; // Скайт
    public GameObject weapon1mod1part1; // Mod 1
    public GameObject weapon1mod1part2;

    [Header("UI Elements")]
    public GameObject weaponSelectionPanel;
    public TMP_Text[] weaponButtons;
    public Image[] weaponIcons;

    /// <summary>
    /// Equipped object; with the mod equipped it usually holds weapon1mod1part1, but checks also
    /// accept part2, since ReactivateWeapon can store either.
    /// </summary>
    private GameObject currentWeapon;
    private bool isCursorLocked = true;
    /// <summary>
    /// Read only by ActivateCurrentWeapon and set only by SetWeaponActivation; switching methods
    /// ignore it.
    /// </summary>
    private bool canActivateWeapons = true;
    /// <summary>
    /// Cleared when the selection menu opens and set again by RestoreShooting; this class only
    /// writes it, never reads it.
    /// </summary>
    public bool canShoot = true;
    /// <summary>
    /// Survives switching away from the revolver, so a Q-cycle back through SwitchToWeapon1
    /// restores the two-part form; number key 1 and SelectWeapon(0) clear it.
    /// </summary>
    private bool isModActive = false;

    private Animator weapon1Animator;
    private Animator weapon1Mod1Part1Animator;
    private Animator weapon1Mod1Part2Animator;
    private Animator weapon2Animator;
    private Animator weapon3Animator;

    [Header("Weapon Controllers")]
    public GunController gunController; // Основное оружие
    public GunControllermod1part1 gunControllerMod1Part1; // Мод 1 часть 1
    public GunControllermod1part2 gunControllerMod1Part2; // Мод 1 часть 2
    public GunController2 shotgun; // Дробовик
    public ScytheController scytheController; // Скайт

    private float lastWeaponSwitchTime = 0f;
    private float lastModToggleTime = 0f;
    /// <summary>
    /// With actionDelay and shootCooldown both 0, the elapsed-time gates in Update and SwitchWeapon
    /// never return early, because Time.time never falls below a time recorded earlier.
    /// </summary>
    private const float actionDelay = 0f;
    private float lastShootTime = 0f;
    private const float shootCooldown = 0f;

    private bool weapon2Unlocked = false;
    private bool weapon3Unlocked = false;
    /// <summary>
    /// Guards HandleToggleMod against re-entry; every exit path of that coroutine clears it, so E
    /// presses during its wait are dropped.
    /// </summary>
    private bool isTogglingMod = false;

    /// <summary>
    /// Static so other classes can check the menu state without a reference; only
    /// Open/CloseWeaponSelection change it.
    /// </summary>
    public static bool IsWeaponSelectionOpen { get; private set; } = false;

    /// <summary>
    /// Size of the scroll ring: ring indices 0, 1 and 2 map to number keys 1, 2 and 3 through
    /// SwitchToSpecificWeapon(index + 1).
    /// </summary>
    private int totalWeapons = 3;
    /// <summary>
    /// Changed only by the scroll methods; number keys, Q and the menu leave it alone, so scrolling
    /// starts from the last scrolled-to slot.
    /// </summary>
    private int currentWeaponIndex = 0;
    public static WeaponManager Instance { get; private set; }

    [Header("UI Elements")]
    public TMP_Text unlockMessageText;  // UI текст для сообщений
    public float messageDisplayDuration = 2f;  // Время, в течение которого сообщение будет отображаться
    /// <summary>
    /// Holds the running hide timer so ShowUnlockMessage can cancel it.
    /// </summary>
    private Coroutine currentMessageCoroutine;

    /// <summary>
    /// Every weapon object must be assigned and carry an Animator, since the animators are cached
    /// here and used without null checks.
    /// </summary>
    void Start()
    {
        // A missing key reads as 0, so a fresh profile starts with only the revolver.
        weapon2Unlocked = PlayerPrefs.GetInt("Weapon2Unlocked", 0) == 1;
        weapon3Unlocked = PlayerPrefs.GetInt("Weapon3Unlocked", 0) == 1;

        weapon1Animator = weapon1.GetComponent<Animator>();
        weapon1Mod1Part1Animator = weapon1mod1part1.GetComponent<Animator>();
        weapon1Mod1Part2Animator = weapon1mod1part2.GetComponent<Animator>();
        weapon2Animator = weapon2.GetComponent<Animator>();
        weapon3Animator = weapon3.GetComponent<Animator>();

        // Only the plain revolver starts visible, matching isModActive = false and currentWeapon =
        // weapon1.
        weapon1.SetActive(true);
        weapon2.SetActive(false);
        weapon3.SetActive(false);
        weapon1mod1part1.SetActive(false);
        weapon1mod1part2.SetActive(false);
        currentWeapon = weapon1;

        weapon1Animator.SetTrigger("TakeRevolver");
        weaponSelectionPanel.SetActive(false);

        // Захватываем мышь, чтобы скрыть курсор и разрешить движение камеры
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        // Логирование состояния курсора
        Debug.Log("Cursor Lock State: " + Cursor.lockState);
        Debug.Log("Cursor Visible: " + Cursor.visible);

        // Both early returns skip all input handling for the frame, including menu and mod keys.
        if (Time.time - lastShootTime < shootCooldown)
        {
            return;
        }

        if (Time.time - lastWeaponSwitchTime < actionDelay)
        {
            return;
        }

        // Обработка переключения на конкретное оружие
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SwitchToSpecificWeapon(1); // Переключение на Weapon 1
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SwitchToSpecificWeapon(2); // Переключение на Weapon 2
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SwitchToSpecificWeapon(3); // Переключение на Weapon 3
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            SwitchWeapon();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            ToggleMod();
        }

        // The middle button toggles the menu; the scroll checks below still run while it is open.
        if (Input.GetMouseButtonDown(2)) // Добавьте поддержку колесика
        {
            if (!IsWeaponSelectionOpen)
            {
                OpenWeaponSelection();
            }
            else
            {
                CloseWeaponSelection();
            }
        }

        // Both checks read the same axis value within a frame, so at most one of them fires;
        // scrolling up moves backward in the ring.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // Прокрутка вверх
        {
            SwitchToPreviousWeapon();
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0f) // Прокрутка вниз
        {
            SwitchToNextWeapon();
        }
    }

    /// <summary>
    /// Stores the time that Update compares with shootCooldown.
    /// </summary>
    public void OnShotFired()
    {
        // Устанавливаем время последнего выстрела
        lastShootTime = Time.time;
    }

    /// <summary>
    /// A duplicate destroys its whole GameObject, not just this component.
    /// </summary>
    void Awake()
    {
        // Если экземпляр уже существует и это не текущий объект, то уничтожаем дублирующий объект.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            Debug.Log("WeaponManager initialized");
        }
    }

    void ToggleMod()
    {
        if (isTogglingMod) return;
        isTogglingMod = true;
        StartCoroutine(HandleToggleMod());
    }

    IEnumerator HandleToggleMod()
    {
        // E works only while some revolver form is equipped; any other weapon logs and releases
        // the guard.
        if (currentWeapon != weapon1 && currentWeapon != weapon1mod1part1 && currentWeapon != weapon1mod1part2)
        {
            Debug.Log("Модификация доступна только для Weapon1.");
            isTogglingMod = false;
            yield break;
        }

        // Coroutines on all three revolver controllers are stopped before either direction of the
        // swap, so none keeps running on an object about to be hidden.
        if (gunController != null)
        {
            gunController.StopAllCoroutines();
        }
        if (gunControllerMod1Part1 != null)
        {
            gunControllerMod1Part1.StopAllCoroutines();
        }
        if (gunControllerMod1Part2 != null)
        {
            gunControllerMod1Part2.StopAllCoroutines();
        }

        // Mod on → off: part controllers are reset, both parts hidden, and the plain revolver
        // shown with its take trigger.
        if (isModActive)
        {
            if (gunControllerMod1Part1 != null)
            {
                gunControllerMod1Part1.ResetState();
            }
            if (gunControllerMod1Part2 != null)
            {
                gunControllerMod1Part2.ResetState();
            }

            weapon1mod1part1.SetActive(false);
            weapon1mod1part2.SetActive(false);

            weapon1.SetActive(true);
            currentWeapon = weapon1;
            weapon1Animator.SetTrigger("TakeRevolver");

            // WaitForSeconds uses scaled time, so with the menu's timeScale of 0.2 this 0.5 s wait
            // lasts 2.5 real seconds.
            yield return new WaitForSeconds(0.5f);

            if (gunController != null)
            {
                gunController.ResetState();
            }
        }
        else
        {
            weapon1.SetActive(false);

            weapon1mod1part1.SetActive(true);
            weapon1mod1part2.SetActive(true);
            // Both parts animate only if their parents are also active; otherwise they are shown
            // but not retriggered.
            if (weapon1mod1part1.activeInHierarchy && weapon1mod1part2.activeInHierarchy)
            {
                // Rebind plus Update(0) returns the animator to its default state at once, so the
                // trigger starts the take animation from the beginning.
                weapon1Mod1Part1Animator.Rebind();
                weapon1Mod1Part1Animator.Update(0f);
                weapon1Mod1Part1Animator.SetTrigger("TakeRevolverMod1Part1");

                weapon1Mod1Part2Animator.Rebind();
                weapon1Mod1Part2Animator.Update(0f);
                weapon1Mod1Part2Animator.SetTrigger("TakeRevolverMod1Part2");
            }

            currentWeapon = weapon1mod1part1;

            // Controllers are reset only after the take animation had time to play, and only when
            // both part controllers exist.
            yield return new WaitForSeconds(0.75f);

            if (gunControllerMod1Part1 != null && gunControllerMod1Part2 != null)
            {
                gunControllerMod1Part1.ResetState();
                gunControllerMod1Part2.ResetState();
            }
        }

        // The flag flips after the wait, so during it isModActive still describes the old form.
        isModActive = !isModActive;
        isTogglingMod = false;
    }

    void OpenWeaponSelection()
    {
        weaponSelectionPanel.SetActive(true);
        // Slowing time to 0.2 also stretches scaled-time waits such as HandleToggleMod's by five
        // times while the menu is open.
        Time.timeScale = 0.2f; // Делаем время медленным
        Cursor.lockState = CursorLockMode.None; // Разблокируем мышь
        Cursor.visible = true;  // Отображаем курсор мыши
        IsWeaponSelectionOpen = true;
        canShoot = false; // Блокируем стрельбу в меню

        // Icons 0–2 are always shown; icon 3 follows weapon3Unlocked and icon 4 follows
        // weapon2Unlocked. A shorter array only logs a warning.
        if (weaponIcons.Length >= 5)
        {
            weaponIcons[0].gameObject.SetActive(true);
            weaponIcons[1].gameObject.SetActive(true);
            weaponIcons[2].gameObject.SetActive(true);
            weaponIcons[3].gameObject.SetActive(weapon3Unlocked);
            weaponIcons[4].gameObject.SetActive(weapon2Unlocked);
        }
        else
        {
            Debug.LogWarning("weaponIcons array is too short.");
        }
    }

    void CloseWeaponSelection()
    {
        weaponSelectionPanel.SetActive(false);
        Time.timeScale = 1f; // Возвращаем нормальное время
        Cursor.lockState = CursorLockMode.Locked; // Блокируем мышь
        Cursor.visible = false;  // Скрываем курсор мыши
        IsWeaponSelectionOpen = false;

        // Восстановление стрельбы после закрытия меню выбора оружия
        StartCoroutine(RestoreShooting());
    }

    /// <summary>
    /// Shooting is re-enabled one second after the menu closes, which stops the click that picked a
    /// weapon from also firing; not while the menu has been opened again.
    /// </summary>
    private IEnumerator RestoreShooting()
    {
        yield return new WaitForSeconds(1f); // Важно подождать, чтобы убедиться, что Time.timeScale = 1f уже установлен
        if (!IsWeaponSelectionOpen)
        {
            canShoot = true;        // Разрешаем стрельбу
        }
    }

    /// <summary>
    /// Menu index 0 is the revolver, 1 the mod, 2 weapon3 and 3 weapon2; a locked or unknown index
    /// returns without closing the menu.
    /// </summary>
    public void SelectWeapon(int index)
    {
        GameObject nextWeapon = null;

        switch (index)
        {
            case 0:
                nextWeapon = weapon1;
                break;
            case 1:
                nextWeapon = weapon1mod1part1;
                // Part 2 is turned on here even when the mod is already equipped and the method
                // leaves at the next check.
                weapon1mod1part2.SetActive(true);
                break;
            case 2:
                if (!weapon3Unlocked)
                {
                    Debug.Log("Weapon 2 is locked!");
                    return;
                }
                nextWeapon = weapon3;
                break;
            case 3:
                if (!weapon2Unlocked)
                {
                    Debug.Log("Weapon 3 is locked!");
                    return;
                }
                nextWeapon = weapon2;
                break;
            default:
                Debug.LogError("Invalid weapon index selected.");
                return;
        }

        // Picking the equipped weapon just closes the menu. From the mod, picking index 0 compares
        // weapon1 with part1, so the switch still goes ahead.
        if (nextWeapon == currentWeapon)
        {
            CloseWeaponSelection();
            return;
        }

        // DeactivateAllWeapons must run while currentWeapon still names the old weapon, because it
        // resets that weapon's animator and controller.
        DeactivateAllWeapons();
        nextWeapon.SetActive(true);
        currentWeapon = nextWeapon;

        // Only index 1 turns the mod on; picking the plain revolver turns it off, and other
        // weapons leave it as it was.
        if (index == 1) // Если выбран мод 1
        {
            isModActive = true;
            weapon1mod1part1.SetActive(true);
            weapon1mod1part2.SetActive(true);

            weapon1Mod1Part1Animator.Rebind();
            weapon1Mod1Part1Animator.Update(0f);
            weapon1Mod1Part1Animator.SetTrigger("TakeRevolverMod1Part1");

            weapon1Mod1Part2Animator.Rebind();
            weapon1Mod1Part2Animator.Update(0f);
            weapon1Mod1Part2Animator.SetTrigger("TakeRevolverMod1Part2");
        }
        else if (currentWeapon == weapon1)
        {
            isModActive = false;
            weapon1Animator.Rebind();
            weapon1Animator.Update(0f);
            weapon1Animator.SetTrigger("TakeRevolver");
        }
        else if (currentWeapon == weapon2)
        {
            weapon2Animator.Rebind();
            weapon2Animator.Update(0f);
            weapon2Animator.SetTrigger("TakeShotgun");
        }
        else if (currentWeapon == weapon3)
        {
            weapon3Animator.Rebind();
            weapon3Animator.Update(0f);
            weapon3Animator.SetTrigger("TakeSkythe");
        }

        // After a pick only the chosen icon stays visible; the next OpenWeaponSelection shows the
        // full set again.
        UpdateWeaponIcons(index);
        CloseWeaponSelection();
    }

    void SwitchWeapon()
    {
        if (Time.time - lastWeaponSwitchTime < actionDelay) return;
        StartCoroutine(DelayedSwitch());
    }

    /// <summary>
    /// Q cycles revolver → shotgun → scythe → revolver, skipping locked ones. With only the scythe
    /// unlocked, Q from the revolver goes to the scythe and from the scythe back.
    /// </summary>
    IEnumerator DelayedSwitch()
    {
        yield return new WaitForSeconds(actionDelay);
        if (currentWeapon == weapon1 || currentWeapon == weapon1mod1part1 || currentWeapon == weapon1mod1part2)
        {
            if (weapon2Unlocked)
            {
                SwitchToWeapon2();
            }
            else if (weapon3Unlocked)
            {
                SwitchToWeapon3();
            }
            else
            {
                Debug.Log("No other weapons unlocked.");
            }
        }
        else if (currentWeapon == weapon2) // Если текущее оружие — Shotgun
        {
            if (weapon3Unlocked)
            {
                SwitchToWeapon3(); // Переключаемся на Scythe
            }
            else
            {
                SwitchToWeapon1(); // В противном случае возвращаемся на Revolver
            }
        }
        else if (currentWeapon == weapon3) // Если текущее оружие — Scythe
        {
            SwitchToWeapon1(); // Возвращаемся на Revolver
        }
        // Recorded even when no switch happened, such as with nothing unlocked.
        lastWeaponSwitchTime = Time.time;
    }

    /// <summary>
    /// Brings the revolver back in whichever form isModActive records, setting currentWeapon to
    /// part 1 for the mod.
    /// </summary>
    void SwitchToWeapon1()
    {
        DeactivateAllWeapons();

        if (isModActive)
        {
            weapon1mod1part1.SetActive(true);
            weapon1mod1part2.SetActive(true);

            weapon1Mod1Part1Animator.Rebind();
            weapon1Mod1Part1Animator.Update(0f);
            weapon1Mod1Part1Animator.SetTrigger("TakeRevolverMod1Part1");

            weapon1Mod1Part2Animator.Rebind();
            weapon1Mod1Part2Animator.Update(0f);
            weapon1Mod1Part2Animator.SetTrigger("TakeRevolverMod1Part2");

            currentWeapon = weapon1mod1part1;
        }
        else
        {
            weapon1.SetActive(true);

            weapon1Animator.Rebind();
            weapon1Animator.Update(0f);
            weapon1Animator.SetTrigger("TakeRevolver");

            currentWeapon = weapon1;
        }
    }
    /// <summary>
    /// Public and checks the unlock itself; when locked it only logs and leaves the current weapon
    /// shown.
    /// </summary>
    public void SwitchToWeapon2()
    {
        if (weapon2Unlocked)
        {
            DeactivateAllWeapons();
            weapon2.SetActive(true);
            currentWeapon = weapon2;
            weapon2Animator.Rebind();
            weapon2Animator.Update(0f);  // Произвести немедленное обновление аниматора
            shotgun.ResetState();
            weapon2Animator.SetTrigger("TakeShotgun");
        }
        else
        {
            Debug.Log("Weapon 2 is locked.");
        }
    }

    /// <summary>
    /// Does no unlock check; its callers test weapon3Unlocked first.
    /// </summary>
    void SwitchToWeapon3()
    {
        DeactivateAllWeapons();
        weapon3.SetActive(true);
        currentWeapon = weapon3;
        weapon3Animator.Rebind();
        weapon3Animator.Update(0f);  // Произвести немедленное обновление аниматора
        weapon3Animator.SetTrigger("TakeSkythe");
    }

    /// <summary>
    /// Only the current weapon's animator and controller are reset, then all five objects are
    /// hidden. currentWeapon is left unchanged, so callers must set it afterwards.
    /// </summary>
    public void DeactivateAllWeapons()
    {
        // Сбросить состояния всех аниматоров и контроллеров стрельбы для соответствующего оружия
        if (currentWeapon == weapon1)
        {
            weapon1Animator.Rebind();
            weapon1Animator.Update(0f);  // Принудительно обновить аниматор

            if (gunController != null)
            {
                gunController.ResetState();
            }
        }
        else if (currentWeapon == weapon1mod1part1 || currentWeapon == weapon1mod1part2)
        {
            weapon1Mod1Part1Animator.Rebind();
            weapon1Mod1Part1Animator.Update(0f);
            if (gunControllerMod1Part1 != null)
            {
                gunControllerMod1Part1.StopAllCoroutines();
                gunControllerMod1Part1.ResetState();
            }

            weapon1Mod1Part2Animator.Rebind();
            weapon1Mod1Part2Animator.Update(0f);
            if (gunControllerMod1Part2 != null)
            {
                gunControllerMod1Part2.StopAllCoroutines();
                gunControllerMod1Part2.ResetState();
            }
        }
        else if (currentWeapon == weapon2)
        {
            weapon2Animator.Rebind();
            weapon2Animator.Update(0f);
            shotgun.ResetState();
        }
        else if (currentWeapon == weapon3)
        {
            weapon3Animator.Rebind();
            weapon3Animator.Update(0f);
            scytheController.ResetState();
        }

        // Деактивировать все оружия
        weapon1.SetActive(false);
        weapon2.SetActive(false);
        weapon3.SetActive(false);
        weapon1mod1part1.SetActive(false);
        weapon1mod1part2.SetActive(false);
    }

    /// <summary>
    /// Icon i is shown only when i equals the menu index, so the menu numbering decides which icon
    /// stays lit.
    /// </summary>
    void UpdateWeaponIcons(int index)
    {
        for (int i = 0; i < weaponIcons.Length; i++)
        {
            // Проверяйте активность иконок в UI для визуального переключения
            weaponIcons[i].gameObject.SetActive(i == index);
        }
    }


    /// <summary>
    /// Re-shows the current weapon unless SetWeaponActivation(false) has blocked it; with the mod
    /// held, both parts come back.
    /// </summary>
    public void ActivateCurrentWeapon()
    {
        // Проверяем, разрешена ли активация оружия
        if (!canActivateWeapons) return;

        if (currentWeapon == weapon1mod1part1 || currentWeapon == weapon1mod1part2)
        {
            weapon1mod1part1.SetActive(true);
            weapon1mod1part2.SetActive(true);
        }
        else if (currentWeapon != null)
        {
            currentWeapon.SetActive(true);
        }
    }

    /// <summary>
    /// 2 unlocks the shotgun and 3 the scythe; each is stored in PlayerPrefs and announced only on
    /// its first unlock, so later calls do nothing.
    /// </summary>
    public void EnableWeapon(int weaponIndex)
    {
        switch (weaponIndex)
        {
            case 2:
                if (!weapon2Unlocked)
                {
                    weapon2Unlocked = true;
                    PlayerPrefs.SetInt("Weapon2Unlocked", 1);
                    Debug.Log("Weapon 2 unlocked");
                    ShowUnlockMessage("SHOTGUN IS UNLOCKED, YOU CAN SELECT IT BY PRESSING Q");  // Уведомление
                }
                break;
            case 3:
                if (!weapon3Unlocked)
                {
                    weapon3Unlocked = true;
                    PlayerPrefs.SetInt("Weapon3Unlocked", 1);
                    ShowUnlockMessage("SCYTHE IS UNLOCKED, YOU CAN SELECT IT BY PRESSING Q");  // Уведомление
                }
                break;
            default:
                Debug.LogWarning("Invalid weapon index provided.");
                break;
        }
    }

    public void ShowUnlockMessage(string message)
    {
        Debug.Log("Unlock message: " + message);  // Добавьте это для проверки
        unlockMessageText.text = message;
        unlockMessageText.gameObject.SetActive(true);
        // A newer message stops the earlier hide timer, so it shows for its full duration.
        if (currentMessageCoroutine != null)
        {
            StopCoroutine(currentMessageCoroutine);
        }
        currentMessageCoroutine = StartCoroutine(HideUnlockMessage());
    }

    private IEnumerator HideUnlockMessage()
    {
        yield return new WaitForSeconds(messageDisplayDuration);
        unlockMessageText.gameObject.SetActive(false);
    }

    public void SetWeaponActivation(bool canActivate)
    {
        canActivateWeapons = canActivate;
    }

    /// <summary>
    /// Handles keys 1–3. Key 2 while the shotgun is locked falls back to the scythe if it is
    /// unlocked; key 3 while the scythe is locked falls back to the revolver; key 2 with both
    /// locked does nothing.
    /// </summary>
    void SwitchToSpecificWeapon(int weaponIndex)
    {
        GameObject nextWeapon = null;

        // Получаем объект оружия по индексу
        switch (weaponIndex)
        {
            case 1:
                nextWeapon = weapon1;
                break;
            case 2:
                if (weapon2Unlocked) nextWeapon = weapon2;
                break;
            case 3:
                if (weapon3Unlocked) nextWeapon = weapon3;
                break;
        }

        // Если выбранное оружие не разблокировано, переключаемся на другое
        if (nextWeapon == null)
        {
            if (weaponIndex == 1 && weapon2Unlocked)
            {
                nextWeapon = weapon2; // Если Weapon 1 недоступно, переключаемся на Weapon 2
            }
            else if (weaponIndex == 1 && weapon3Unlocked)
            {
                nextWeapon = weapon3; // Если Weapon 1 недоступно, переключаемся на Weapon 3
            }
            else if (weaponIndex == 2 && weapon3Unlocked)
            {
                nextWeapon = weapon3; // Если Weapon 2 недоступно, переключаемся на Weapon 3
            }
            else if (weaponIndex == 3)
            {
                nextWeapon = weapon1; // Если Weapon 3 недоступно, переключаемся на Weapon 1
            }
        }

        // Если нашли оружие и оно отличается от текущего
        if (nextWeapon != null && nextWeapon != currentWeapon)
        {
            DeactivateAllWeapons(); // Деактивируем текущее оружие
            nextWeapon.SetActive(true); // Активируем выбранное оружие
            currentWeapon = nextWeapon;

            // Обновляем анимации для выбранного оружия
            if (currentWeapon == weapon1)
            {
                isModActive = false;
                weapon1Animator.SetTrigger("TakeRevolver");
            }
            else if (currentWeapon == weapon2)
            {
                weapon2Animator.SetTrigger("TakeShotgun");
            }
            else if (currentWeapon == weapon3)
            {
                weapon3Animator.SetTrigger("TakeSkythe");
            }
        }

        // Recorded even when nothing was switched.
        lastWeaponSwitchTime = Time.time; // Обновляем время последнего переключения
    }

    public GameObject GetCurrentWeapon()
    {
        return currentWeapon;
    }

    /// <summary>
    /// Has no unlock check and stores the argument as currentWeapon even if it matches no weapon;
    /// then every weapon stays hidden.
    /// </summary>
    public void ReactivateWeapon(GameObject weaponToActivate)
    {
        DeactivateAllWeapons(); // Деактивировать все оружие перед активацией выбранного

        if (weaponToActivate == weapon1mod1part1 || weaponToActivate == weapon1mod1part2)
        {
            weapon1mod1part1.SetActive(true);
            weapon1mod1part2.SetActive(true);

            // Ресет анимацию для выбранного оружия
            weapon1Mod1Part1Animator.Rebind();
            weapon1Mod1Part1Animator.Update(0f);
            weapon1Mod1Part1Animator.SetTrigger("TakeRevolverMod1Part1");

            weapon1Mod1Part2Animator.Rebind();
            weapon1Mod1Part2Animator.Update(0f);
            weapon1Mod1Part2Animator.SetTrigger("TakeRevolverMod1Part2");
        }
        else if (weaponToActivate == weapon1)
        {
            weapon1.SetActive(true);

            // Ресет анимацию для основного оружия
            weapon1Animator.Rebind();
            weapon1Animator.Update(0f);
            weapon1Animator.SetTrigger("TakeRevolver");
        }
        else if (weaponToActivate == weapon2)
        {
            weapon2.SetActive(true);

            // Ресет анимацию для второго оружия
            weapon2Animator.Rebind();
            weapon2Animator.Update(0f);
            weapon2Animator.SetTrigger("TakeShotgun");
        }
        else if (weaponToActivate == weapon3)
        {
            weapon3.SetActive(true);

            // Ресет анимацию для третьего оружия
            weapon3Animator.Rebind();
            weapon3Animator.Update(0f);
            weapon3Animator.SetTrigger("TakeSkythe");
        }

        currentWeapon = weaponToActivate; // Обновляем текущее оружие
    }

    /// <summary>
    /// Adding totalWeapons keeps the value non-negative, since C# % of a negative number is
    /// negative. From slot 0 with only the scythe unlocked: (0 - 1 + 3) % 3 = 2, which is unlocked,
    /// so key 3 is switched to.
    /// </summary>
    void SwitchToPreviousWeapon()
    {
        int previousIndex = currentWeaponIndex;

        // Итерируем по оружиям в обратном направлении
        for (int i = 0; i < totalWeapons; i++)
        {
            previousIndex = (previousIndex - 1 + totalWeapons) % totalWeapons; // Обратное кольцо
            if (IsWeaponUnlocked(previousIndex))
            {
                SwitchToSpecificWeapon(previousIndex + 1);
                currentWeaponIndex = previousIndex;
                break;
            }
        }
    }

    /// <summary>
    /// From slot 0 with the shotgun locked and the scythe unlocked: slot 1 fails, slot 2 passes, so
    /// key 3 is switched to. With nothing else unlocked, the third step reaches slot 0 and
    /// re-selects the revolver.
    /// </summary>
    void SwitchToNextWeapon()
    {
        int nextIndex = currentWeaponIndex;

        // Итерируем по оружиям по кольцу
        for (int i = 0; i < totalWeapons; i++)
        {
            nextIndex = (nextIndex + 1) % totalWeapons; // Прямое кольцо
            if (IsWeaponUnlocked(nextIndex))
            {
                SwitchToSpecificWeapon(nextIndex + 1);
                currentWeaponIndex = nextIndex;
                break;
            }
        }
    }

    /// <summary>
    /// Uses ring numbering (1 is weapon2, 2 is weapon3), not SelectWeapon's menu numbering where 2
    /// is weapon3.
    /// </summary>
    private bool IsWeaponUnlocked(int index)
    {
        switch (index)
        {
            case 0:
                return true; // Первое оружие всегда доступно
            case 1:
                return weapon2Unlocked;
            case 2:
                return weapon3Unlocked;
            default:
                return false;
        }
    }
    
}
