/*
 * Drives a first-person Rigidbody character and its in-game pause menu. Every Update reads keys
 * and probes ground and wall with short raycasts. Unless a settings, weapon-selection or note
 * overlay is open, it then sets drag, enforces the cursor lock and plays footstep clips chosen by
 * the tag of the surface below. FixedUpdate turns the stored input into forces. Dash, slide, wall
 * run and jump boost run as coroutines that write the Rigidbody velocity directly and share the
 * isDashing, isSliding and isWallSliding flags, plus a dash counter that one recharge coroutine at
 * a time refills. Pause, settings and photo-mode methods switch panels, Time.timeScale, the cursor
 * and the WeaponManager together.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed = 5f;
    /// <summary>
    /// Dash target speed is originalSpeed times this, e.g. 5 × 8 = 40 units per second, before
    /// slide or air bonuses.
    /// </summary>
    public float dashSpeedMultiplier = 8f;
    /// <summary>
    /// Length in seconds of each of the dash's three phases: ease-in, hold, and ease back to the
    /// pre-dash velocity.
    /// </summary>
    public float dashDuration = 0.2f;
    public float slideSpeedMultiplier = 2.5f;
    public float slideDuration = 2f;
    /// <summary>
    /// Number of dash charges; Start fills currentDashes to this and recharging never goes past it.
    /// </summary>
    public int maxDashes = 3;
    public float wallSlideSpeed = 3f;
    /// <summary>
    /// Seconds after a jump before ResetJump, scheduled with Invoke, allows the next one.
    /// </summary>
    public float jumpCooldown = 2f;

    /// <summary>
    /// Set to the end of a dash's hold phase; the recharge delay is measured from it.
    /// </summary>
    private float lastDashEndTime = -1f;
    /// <summary>
    /// With the defaults, the first charge returns at least 1 s after lastDashEndTime plus 2 s, and
    /// each further one 2 s later.
    /// </summary>
    public float dashRechargeDelay = 1f;
    public float dashRechargeTime = 2f;

    /// <summary>
    /// A jump pressed during a dash's ease-in multiplies the dash speed by this, e.g. 40 × 1.5 =
    /// 60.
    /// </summary>
    public float jumpDashBoostMultiplier = 1.5f;
    /// <summary>
    /// Seconds the boosted speed is held; it then eases back over half this time.
    /// </summary>
    public float boostDuration = 0.3f;

    [Header("Key Bindings")]
    public KeyCode jumpKey = KeyCode.Space;
    public KeyCode dashKey = KeyCode.LeftShift;
    public KeyCode slideKey = KeyCode.LeftControl;
    public KeyCode pauseKey = KeyCode.Escape;

    private int currentDashes;
    private bool isDashing;
    private bool isSliding;
    private bool isWallSliding;
    private float originalSpeed;
    public float groundDrag;
    public float jumpForce;
    public float airMultiplier;
    /// <summary>
    /// Cleared by a jump and restored by ResetJump, so holding the grounded state alone cannot
    /// chain jumps.
    /// </summary>
    private bool _isAvalabletoJump;
    /// <summary>
    /// Guards against starting a second RechargeDashesSequentially while one is still looping.
    /// </summary>
    private bool isRecharging;
    /// <summary>
    /// Cursor state that Update restores whenever no overlay is open; pause and settings clear it
    /// so Update won't relock the cursor under the menu.
    /// </summary>
    private bool isCursorLocked = true;

    /// <summary>
    /// After a dash that ended airborne, movement input is zeroed for this many seconds past
    /// dashEndTime.
    /// </summary>
    public float airDashRestrictionTime = 0.5f;
    private bool isInvincible;
    private bool wasInAirDuringDash;
    private float dashEndTime;

    private float lastSlideTime = -1f;
    public float slideCooldown = 0.5f;

    private float lastDashTime = -1f;
    public float dashCooldown = 0.5f;

    private float lastActionTime;
    private int comboState;

    [Header("Audio")]
    public AudioClip sandStepSound;
    public AudioClip caveStepSound;
    public AudioClip fleshStepSound;
    public AudioClip ironStepSound;

    private AudioSource audioSource;
    /// <summary>
    /// Minimum seconds between footstep clips while moving on the ground.
    /// </summary>
    private float stepInterval = 0.5f;
    private bool isPlayingStepSound;
    private bool isMoving;
    private float lastStepTime;

    [Header("Ground Check")]
    public float playerHeight;
    public LayerMask whatIsGround;
    public LayerMask whatIsWall;
    /// <summary>
    /// The Fantom and Blood layers count as ground for _isOnGround and the slope normal, but the
    /// footstep probes test only whatIsGround.
    /// </summary>
    public LayerMask whatIsFantom;
    public LayerMask whatIsBlood;
    public bool _isOnGround;

    [Header("Game Settings")]
    public GameSettings gameSettings;

    public Transform orientation;
    public Transform cameraTransform;
    public Transform playerBody;

    private float _horizontalInput, _verticalInput;
    private Vector3 _movementDirection;
    public Rigidbody _rigidBody;
    private Coroutine slideCoroutine;
    private Coroutine slideEndCoroutine;

    [Header("UI Elements")]
    public GameObject MainPanel;
    public GameObject SettingsPanel;
    public GameObject tabInterface;
    private CanvasGroup tabCanvasGroup;

    public Button resumeButton;
    public Button mainMenuButton;
    public Button settingsButton;
    public Button settingsExitButton;

    public WeaponManager weaponManager;

    public NotePanelController[] notePanelControllers;

    private Collider playerCollider;
    private bool isSettingsPanelOpenedFromPlayerMovement = false;

    [Header("Other")]
    Beer beer;

    [Header("Photo Mode")]
    public PhotoModeController photoModeController;

    /// <summary>
    /// Caches components, wires the four pause-menu buttons, hides both menu panels, sets time
    /// scale to 1 and hides the tab overlay.
    /// </summary>
    void Start()
    {
        _isAvalabletoJump = true;
        currentDashes = maxDashes;
        _rigidBody = GetComponent<Rigidbody>();
        // Physics contacts and forces cannot tip the body over.
        _rigidBody.freezeRotation = true;
        // Baseline speed that slide and air slide restore, so their multipliers never compound
        // across uses.
        originalSpeed = moveSpeed;

        playerCollider = GetComponent<Collider>();

        resumeButton.onClick.AddListener(ResumeGame);
        mainMenuButton.onClick.AddListener(ReturnToMainMenu);
        settingsButton.onClick.AddListener(OpenSettings);
        settingsExitButton.onClick.AddListener(CloseSettings);

        MainPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        Time.timeScale = 1f;

        audioSource = GetComponent<AudioSource>();

        // The tab overlay stays active and is hidden with a CanvasGroup; its alpha doubles as the
        // open flag that Update toggles.
        tabCanvasGroup = tabInterface.GetComponent<CanvasGroup>();
        if (tabCanvasGroup == null)
        {
            tabCanvasGroup = tabInterface.AddComponent<CanvasGroup>();
        }
        tabCanvasGroup.alpha = 0f; 
        tabCanvasGroup.interactable = false;
        tabCanvasGroup.blocksRaycasts = false;

        beer = FindObjectOfType<Beer>();
    }

    void Update()
    {
        // Input and ground state are refreshed before the early returns below, so the pause key
        // still works while an overlay is open.
        InputFromDevice();
        CheckGroundAndWall();

        // While the GameSettings panel is shown, drag, cursor, tab and footstep handling are all
        // skipped.
        if (gameSettings != null && gameSettings.settingsPanel.activeSelf) return;

        if (_isOnGround)
        {
            _rigidBody.drag = groundDrag;
        }
        else
        {
            _rigidBody.drag = 0;
        }

        // With weapon selection open the cursor is freed, and the rest of the frame is skipped.
        if (weaponManager != null && WeaponManager.IsWeaponSelectionOpen)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            return;
        }

        bool isNoteOpen = false;
        // Any assigned note panel that is open frees the cursor and skips the rest of the frame.
        foreach (var controller in notePanelControllers)
        {
            if (controller != null && controller.notePanel.activeSelf)
            {
                isNoteOpen = true;
                break;
            }
        }

        if (isNoteOpen)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            return;
        }

        // The lock state is written only when it differs from isCursorLocked, not every frame.
        if (Cursor.lockState != CursorLockMode.Locked && isCursorLocked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else if (Cursor.lockState != CursorLockMode.None && !isCursorLocked)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            bool isOpen = tabCanvasGroup.alpha > 0f;
            tabCanvasGroup.alpha = isOpen ? 0f : 1f;
            tabCanvasGroup.interactable = !isOpen;
            tabCanvasGroup.blocksRaycasts = !isOpen;
        }

        // Example: a dash ending in the air at t = 10 with the 0.5 restriction zeroes input until
        // t = 10.5, so FixedUpdate adds no steering force then.
        if (Time.time < dashEndTime + airDashRestrictionTime && wasInAirDuringDash)
        {
            _horizontalInput = 0;
            _verticalInput = 0;
        }

        isMoving = _horizontalInput != 0 || _verticalInput != 0;

        // The first matching surface tag wins; with no match lastStepTime is left alone, and the
        // check runs again next frame.
        if (isMoving && _isOnGround && Time.time > lastStepTime + stepInterval)
        {
            if (IsOnSand())
            {
                PlayStepSound(sandStepSound);
                lastStepTime = Time.time;
            }
            else if (IsOnCave())
            {
                PlayStepSound(caveStepSound);
                lastStepTime = Time.time;
            }
            else if (IsOnFlesh())
            {
                PlayStepSound(fleshStepSound);
                lastStepTime = Time.time;
            }
            else if (IsOnIron())
            {
                PlayStepSound(ironStepSound);
                lastStepTime = Time.time;
            }
        }

        // Footsteps are cut when input stops or the player leaves the ground.
        if (!isMoving && isPlayingStepSound)
        {
            StopStepSound();
        }

        if (!_isOnGround && isPlayingStepSound)
        {
            StopStepSound();
        }
    }

    /// <summary>
    /// Touching a Sand-tagged collider while moving plays a step at once, outside the stepInterval
    /// timing.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Sand") && isMoving)
        {
            PlayStepSound(sandStepSound);
        }
    }

    /// <summary>
    /// Stop is called before each new one-shot so consecutive steps never overlap.
    /// isPlayingStepSound stays true after a clip ends until a stop clears it.
    /// </summary>
    private void PlayStepSound(AudioClip stepSound)
    {
        if (audioSource != null && stepSound != null)
        {
            if (isPlayingStepSound)
            {
                audioSource.Stop();
                isPlayingStepSound = false;
            }

            audioSource.PlayOneShot(stepSound);
            isPlayingStepSound = true;
        }
    }

    private void StopStepSound()
    {
        if (audioSource != null && isPlayingStepSound)
        {
            audioSource.Stop();
            isPlayingStepSound = false;
        }
    }

    /// <summary>
    /// Casts the same downward ray as the ground check but only against whatIsGround, and tests the
    /// tag of the nearest hit; the Cave, Flesh and Iron probes below differ only in the tag.
    /// </summary>
    private bool IsOnSand()
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround) && hit.collider.CompareTag("Sand");
    }

     private bool IsOnCave()
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround) && hit.collider.CompareTag("Cave");
    }

     private bool IsOnFlesh()
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround) && hit.collider.CompareTag("Flesh");
    }

     private bool IsOnIron()
    {
        RaycastHit hit;
        return Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround) && hit.collider.CompareTag("Iron");
    }


    private void InputFromDevice()
    {
        // Raw axes are unsmoothed: each is -1, 0 or 1 for keyboard input.
        _horizontalInput = Input.GetAxisRaw("Horizontal");
        _verticalInput = Input.GetAxisRaw("Vertical");

        if (Input.GetKeyDown(jumpKey) && _isOnGround && _isAvalabletoJump)
        {
            _isAvalabletoJump = false;
            Jump();
            // ResetJump runs jumpCooldown seconds later, e.g. 2 s, whether or not the player has
            // landed.
            Invoke(nameof(ResetJump), jumpCooldown);
        }

        if (Input.GetKeyDown(dashKey))
        {
            // A dash needs a charge, no dash already running, and dashCooldown elapsed since the
            // last start. StartCoroutine runs Dash up to its first yield at once, so isDashing and
            // lastDashTime are already set when the next check runs.
            if (currentDashes > 0 && !isDashing && Time.time >= lastDashTime + dashCooldown)
            {
                StartCoroutine(Dash());
            }
        }

        if (Input.GetKeyDown(dashKey))
        {
            if (currentDashes > 0 && !isDashing && Time.time >= lastDashTime + dashCooldown)
            {
                StartCoroutine(Dash());
            }
        }

        // Holding the key starts a slide once the cooldown since the last start has passed, and
        // releasing it ends the slide. Example: a start at 3.0 with cooldown 0.5 allows the next
        // at 3.5.
        if (Input.GetKey(slideKey))
        {
            if (Time.time >= lastSlideTime + slideCooldown && !isSliding)
            {
                slideCoroutine = StartCoroutine(Slide());
                lastSlideTime = Time.time;
            }
        }
        else if (isSliding)
        {
            EndSlide();
        }

        if (Input.GetKey(slideKey) && !_isOnGround)
        {
            // AirSlide does nothing while isSliding is set, so the starts repeated on each held
            // frame are dropped.
            StartCoroutine(AirSlide());
        }

        // Escape closes the GameSettings panel first. Otherwise, at full time scale it pauses
        // unless the local settings panel is up; at any other scale it steps back from settings to
        // the menu, or resumes.
        if (Input.GetKeyDown(pauseKey))
        {
            if (gameSettings != null && gameSettings.settingsPanel.activeSelf)
            {
                gameSettings.OnBackButtonClicked();
            }
            else
            {
                if (Time.timeScale == 1f)
                {
                    if (!SettingsPanel.activeSelf)
                    {
                        PauseGame();
                    }
                }
                else
                {
                    if (SettingsPanel.activeSelf)
                    {
                        CloseSettings();
                    }
                    else
                    {
                        ResumeGame();
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Forces are applied at the physics rate from the input stored in the last Update.
        PlayerMove();
    }

    private void CheckGroundAndWall()
    {
        RaycastHit hit;
        // The ground ray includes the Fantom and Blood layers, so those surfaces allow jumping and
        // ground drag.
        _isOnGround = Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround | whatIsFantom | whatIsBlood);

        if (Physics.Raycast(transform.position, orientation.forward, out hit, playerHeight * 0.5f + 0.2f, whatIsWall))
        {
            // A hit counts as a wall only if its normal is more than 45 degrees from up and the
            // player is airborne. One wall run starts per slide, not one each frame.
            if (Vector3.Angle(hit.normal, Vector3.up) > 45f && !_isOnGround)
            {
                if (!isWallSliding)
                {
                    isWallSliding = true;
                    StartCoroutine(WallRun());
                }
            }
            else
            {
                // Clearing the flag also ends a running WallRun loop, which checks it every frame.
                isWallSliding = false;
            }
        }
        else
        {
            isWallSliding = false;
        }
    }

    private void PlayerMove()
    {
        // Example: holding only forward with moveSpeed 5 gives a force of 50 along
        // orientation.forward.
        _movementDirection = orientation.forward * _verticalInput + orientation.right * _horizontalInput;
        bool isAirControlReduced = !_isOnGround && !isWallSliding;

        if (_isOnGround)
        {
            Vector3 groundNormal = GetGroundNormal();

            // On slopes steeper than 10 degrees the input is projected onto the surface so the
            // force follows it, and drag is halved.
            if (Vector3.Angle(groundNormal, Vector3.up) > 10f)
            {
                Vector3 adjustedMovementDirection = Vector3.ProjectOnPlane(_movementDirection, groundNormal).normalized;
                _rigidBody.drag = groundDrag * 0.5f;
                _rigidBody.AddForce(adjustedMovementDirection * moveSpeed * 10f, ForceMode.Force);
            }
            else
            {
                _rigidBody.drag = groundDrag;
                _rigidBody.AddForce(_movementDirection * moveSpeed * 10f, ForceMode.Force);
            }
        }
        else if (isWallSliding)
        {
            // While wall sliding, the vertical speed is pinned to -wallSlideSpeed and horizontal
            // velocity is kept.
            _rigidBody.velocity = new Vector3(_rigidBody.velocity.x, -wallSlideSpeed, _rigidBody.velocity.z);
        }
        else
        {
            // This branch is reached only when neither grounded nor wall sliding, which is exactly
            // isAirControlReduced, so the air force is halved: e.g. 5 × 10 × 0.4 × 0.5 = 10.
            float airControlReduction = 0.5f;
            if (isAirControlReduced)
            {
                _rigidBody.AddForce(_movementDirection * moveSpeed * 10f * airMultiplier * airControlReduction, ForceMode.Force);
            }
            else
            {
                _rigidBody.AddForce(_movementDirection * moveSpeed * 10f * airMultiplier, ForceMode.Force);
            }
        }

        // This tests the full 3D speed, so a near-still body is stopped in all axes.
        if (_rigidBody.velocity.magnitude < 0.1f)
        {
            _rigidBody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Falls back to straight up when nothing is hit, which sends PlayerMove down its flat-ground
    /// path.
    /// </summary>
    private Vector3 GetGroundNormal()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, playerHeight * 0.5f + 0.2f, whatIsGround | whatIsFantom | whatIsBlood))
        {
            return hit.normal;
        }
        return Vector3.up;
    }

    /// <summary>
    /// Caps horizontal speed at moveSpeed and keeps vertical speed: velocity (6, y, 8) with
    /// moveSpeed 5 becomes (3, y, 4).
    /// </summary>
    private void ControlOfSpeed()
    {
        Vector3 flatVel = new Vector3(_rigidBody.velocity.x, 0f, _rigidBody.velocity.z);

        if (flatVel.magnitude > moveSpeed)
        {
            Vector3 limitedVel = flatVel.normalized * moveSpeed;
            _rigidBody.velocity = new Vector3(limitedVel.x, _rigidBody.velocity.y, limitedVel.z);
        }
    }

    private void Jump()
    {
        // Zeroing vertical speed first makes jump height independent of any fall or rise already
        // under way.
        _rigidBody.velocity = new Vector3(_rigidBody.velocity.x, 0f, _rigidBody.velocity.z);
        _rigidBody.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    private void ResetJump()
    {
        _isAvalabletoJump = true;
    }

    /// <summary>
    /// Reports whether the jump key is held, not whether the body is airborne.
    /// </summary>
    public bool IsJumping()
    {
        return Input.GetKey(jumpKey);
    }

    /// <summary>
    /// The dash eases toward its target speed, snaps to it, holds, and eases back to the velocity
    /// it started with. Example: 5 × 8 = 40; while sliding this becomes 60 with duration 0.15;
    /// airborne it is multiplied by a further 1.2 and an upward impulse is added.
    /// </summary>
    private System.Collections.IEnumerator Dash()
    {
        isDashing = true;
        lastDashTime = Time.time;

        Vector3 initialVelocity = _rigidBody.velocity;
        // Built from originalSpeed, so a slide's raised moveSpeed doesn't feed in; the slide bonus
        // is the explicit 1.5 below.
        float baseDashSpeed = originalSpeed * dashSpeedMultiplier;
        float currentDashDuration = dashDuration;

        Vector3 dashDirection = orientation.forward;
        // Steers by input direction when any is held, otherwise along the facing.
        if (_horizontalInput != 0 || _verticalInput != 0)
        {
            dashDirection = (orientation.forward * _verticalInput + orientation.right * _horizontalInput).normalized;
        }

        if (isSliding)
        {
            baseDashSpeed *= 1.5f;
            currentDashDuration *= 0.75f;
        }

        if (!_isOnGround)
        {
            _rigidBody.AddForce(Vector3.up * jumpForce * 0.5f, ForceMode.Impulse);
            baseDashSpeed *= 1.2f;
        }

        // Clearing horizontal velocity makes the ease-in start from rest.
        _rigidBody.velocity = new Vector3(0, _rigidBody.velocity.y, 0);

        float elapsedTime = 0f;
        bool hasJumped = false;

        // The lerp factor is deltaTime/duration each frame, e.g. about 0.083 at 60 fps for 0.2 s.
        // It only covers part of the gap, which is why the velocity is set to the full target
        // afterwards.
        while (elapsedTime < currentDashDuration)
        {
            Vector3 targetVelocity = dashDirection * baseDashSpeed;

            _rigidBody.velocity = new Vector3(
                Mathf.Lerp(_rigidBody.velocity.x, targetVelocity.x, Time.deltaTime / currentDashDuration),
                _rigidBody.velocity.y,
                Mathf.Lerp(_rigidBody.velocity.z, targetVelocity.z, Time.deltaTime / currentDashDuration)
            );

            // Only the first jump press during the ease-in starts a boost; that coroutine runs
            // alongside this one and both write velocity.
            if (Input.GetKeyDown(jumpKey) && !hasJumped)
            {
                hasJumped = true;
                StartCoroutine(ApplyJumpDashBoost(dashDirection, baseDashSpeed));
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _rigidBody.velocity = new Vector3(
            dashDirection.x * baseDashSpeed,
            _rigidBody.velocity.y,
            dashDirection.z * baseDashSpeed
        );

        // The charge is spent after the ease-in, not on the key press.
        currentDashes -= 1;
        dashEndTime = Time.time;
        // Now plus one duration is when the hold wait below ends, so the recharge delay counts
        // from there.
        lastDashEndTime = Time.time + currentDashDuration;
        wasInAirDuringDash = !_isOnGround;

        // PlayerUIManager.Instance must exist here.
        PlayerUIManager.Instance.UpdateStaminaBar(currentDashes, maxDashes);
        // During the hold the velocity is not rewritten here; physics and PlayerMove act on it
        // freely.
        yield return new WaitForSeconds(currentDashDuration);

        elapsedTime = 0f;
        // This factor rises from 0 toward 1, so the pull back to the pre-dash velocity strengthens
        // over the phase.
        while (elapsedTime < currentDashDuration)
        {
            Vector3 targetVelocity = initialVelocity;
            _rigidBody.velocity = new Vector3(
                Mathf.Lerp(_rigidBody.velocity.x, targetVelocity.x, elapsedTime / currentDashDuration),
                _rigidBody.velocity.y,
                Mathf.Lerp(_rigidBody.velocity.z, targetVelocity.z, elapsedTime / currentDashDuration)
            );

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _rigidBody.velocity = new Vector3(
            initialVelocity.x,
            _rigidBody.velocity.y,
            initialVelocity.z
        );

        isDashing = false;

        if (!IsRechargingDashes())
        {
            StartCoroutine(RechargeDashesSequentially());
        }
    }

    private bool IsRechargingDashes()
    {
        return isRecharging;
    }

    /// <summary>
    /// Adds one charge per dashRechargeTime until full, first waiting out what remains of
    /// dashRechargeDelay since lastDashEndTime. The delay is rechecked every loop, so a dash made
    /// meanwhile pushes the next charge back. Min clamps if charges changed during the waits.
    /// </summary>
    private System.Collections.IEnumerator RechargeDashesSequentially()
    {
        isRecharging = true;

        while (currentDashes < maxDashes)
        {
            float timeSinceLastDash = Time.time - lastDashEndTime;

            if (timeSinceLastDash < dashRechargeDelay)
            {
                yield return new WaitForSeconds(dashRechargeDelay - timeSinceLastDash);
            }

            yield return new WaitForSeconds(dashRechargeTime);
            currentDashes = Mathf.Min(currentDashes + 1, maxDashes);
            PlayerUIManager.Instance.UpdateStaminaBar(currentDashes, maxDashes);
        }

        isRecharging = false;
    }

    private System.Collections.IEnumerator ApplyJumpDashBoost(Vector3 dashDirection, float baseDashSpeed)
    {
        // Example: dash speed 40 × 1.5 = 60, held for 0.3 s, then eased back to 40 over 0.15 s.
        float boostedSpeed = baseDashSpeed * jumpDashBoostMultiplier;
        float elapsedTime = 0f;

        float fadeOutDuration = boostDuration * 0.5f;

        // Vertical speed is cleared before the 1.5 × jumpForce impulse so the boost always jumps
        // the same height.
        _rigidBody.velocity = new Vector3(_rigidBody.velocity.x, 0f, _rigidBody.velocity.z);
        _rigidBody.AddForce(Vector3.up * jumpForce * 1.5f, ForceMode.Impulse);

        while (elapsedTime < boostDuration)
        {
            _rigidBody.velocity = new Vector3(
                dashDirection.x * boostedSpeed,
                _rigidBody.velocity.y,
                dashDirection.z * boostedSpeed
            );

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0f;

        Vector3 currentBoostedVelocity = _rigidBody.velocity;

        while (elapsedTime < fadeOutDuration)
        {
            float t = elapsedTime / fadeOutDuration;
            // Quadratic ease-out: at t = 0.5, smoothT = 1 − 0.25 = 0.75, giving 60 → 45 in the
            // example above.
            float smoothT = 1f - Mathf.Pow(1f - t, 2f);

            float currentSpeed = Mathf.Lerp(boostedSpeed, baseDashSpeed, smoothT);

            _rigidBody.velocity = new Vector3(
                dashDirection.x * currentSpeed,
                _rigidBody.velocity.y,
                dashDirection.z * currentSpeed
            );

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _rigidBody.velocity = new Vector3(
            dashDirection.x * baseDashSpeed,
            _rigidBody.velocity.y,
            dashDirection.z * baseDashSpeed
        );
    }

    /// <summary>
    /// Raises moveSpeed, lowers the camera by 30% of playerHeight over 0.2 s, then starts 1.5 s of
    /// invincibility.
    /// </summary>
    private System.Collections.IEnumerator Slide()
    {
        isSliding = true;

        moveSpeed *= slideSpeedMultiplier;

        // The standing camera height is fixed here and in ReturnCameraToOriginalPosition; the two
        // must match.
        Vector3 originalCameraPosition = new Vector3(0, 0.658f, 0);
        // Example: height 2 drops the camera by 0.6, from 0.658 to 0.058.
        Vector3 targetCameraPosition = originalCameraPosition - new Vector3(0, playerHeight * 0.3f, 0);

        float elapsedTime = 0f;
        float cameraDropDuration = 0.2f;

        while (elapsedTime < cameraDropDuration)
        {
            cameraTransform.localPosition = Vector3.Lerp(originalCameraPosition, targetCameraPosition, elapsedTime / cameraDropDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        cameraTransform.localPosition = targetCameraPosition;

        StartCoroutine(BecomeTemporarilyInvincible());
    }

    /// <summary>
    /// Any return tween already running is stopped so two never fight over the camera. Speed is
    /// reset to originalSpeed instead of being divided back.
    /// </summary>
    private void EndSlide()
    {
        if (slideEndCoroutine != null)
        {
            StopCoroutine(slideEndCoroutine);
        }

        slideEndCoroutine = StartCoroutine(ReturnCameraToOriginalPosition());

        isSliding = false;
        moveSpeed = originalSpeed;
    }

    private System.Collections.IEnumerator ReturnCameraToOriginalPosition()
    {
        Vector3 originalCameraPosition = new Vector3(0, 0.658f, 0);
        Vector3 targetCameraPosition = originalCameraPosition;

        float elapsedTime = 0f;
        float returnDuration = 0.2f;

        while (elapsedTime < returnDuration)
        {
            // Lerping from the current position with a rising factor eases out, and the assignment
            // after the loop lands exactly on the target.
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, targetCameraPosition, elapsedTime / returnDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        cameraTransform.localPosition = targetCameraPosition;
    }

    /// <summary>
    /// Uses scaled time, so pausing at time scale 0 stretches the 1.5 s window.
    /// </summary>
    private System.Collections.IEnumerator BecomeTemporarilyInvincible()
    {
        isInvincible = true;
        yield return new WaitForSeconds(1.5f);
        isInvincible = false;
    }

    /// <summary>
    /// Only when airborne and not already sliding: doubles moveSpeed, drops drag and moves the
    /// transform itself 1.5 units down over 0.5 s, outside the physics forces.
    /// </summary>
    private System.Collections.IEnumerator AirSlide()
    {
        if (!isSliding && !_isOnGround)
        {
            isSliding = true;
            moveSpeed *= 2f;
            _rigidBody.drag = 0f;

            Vector3 targetPosition = transform.position - Vector3.up * 1.5f;
            float duration = 0.5f;
            float elapsed = 0f;

            while (elapsed < duration)
            {
                transform.position = Vector3.Lerp(transform.position, targetPosition, elapsed / duration);
                elapsed += Time.deltaTime;
                yield return null;
            }

            isSliding = false;
            moveSpeed = originalSpeed;
        }
    }

    /// <summary>
    /// A fresh forward ray supplies the wall normal. For up to 0.5 s, while isWallSliding holds,
    /// the descent is slowed to half wallSlideSpeed and a small forward push is added.
    /// </summary>
    private System.Collections.IEnumerator WallRun()
    {
        float wallRunTime = 0.5f;
        float startTime = Time.time;

        RaycastHit hit;
        if (!Physics.Raycast(transform.position, orientation.forward, out hit, playerHeight * 0.5f + 0.2f, whatIsWall))
        {
            yield break;
        }

        while (Time.time - startTime < wallRunTime && isWallSliding)
        {
            _rigidBody.velocity = new Vector3(_rigidBody.velocity.x, -wallSlideSpeed * 0.5f, _rigidBody.velocity.z);
            _rigidBody.AddForce(orientation.forward * moveSpeed * 0.2f, ForceMode.Force);

            if (Input.GetKeyDown(jumpKey))
            {
                Vector3 wallNormal = hit.normal;
                // The cross product of the normal with up is horizontal and along the wall. For
                // normal (1, 0, 0) it is (0, 0, 1), so the wall's side, not the facing, decides
                // the launch direction.
                Vector3 forwardDirection = Vector3.Cross(wallNormal, Vector3.up);
                Vector3 jumpDirection = new Vector3(forwardDirection.x * moveSpeed, jumpForce * 0.8f, forwardDirection.z * moveSpeed);
                _rigidBody.velocity = jumpDirection;
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Counts actions within 0.5 s of each other. A dash at 1.0 then a jump at 1.3 gives comboState
    /// 2, and a second action while sliding fires its special move.
    /// </summary>
    private void UpdateComboState(string action)
    {
        if (Time.time - lastActionTime < 0.5f)
        {
            comboState++;
        }
        else
        {
            comboState = 1;
        }

        lastActionTime = Time.time;

        switch (action)
        {
            case "dash":
                if (comboState == 2 && isSliding)
                {
                    StartCoroutine(SuperDash());
                }
                break;

            case "jump":
                if (comboState == 2 && isSliding)
                {
                    StartCoroutine(AirSlide());
                }
                break;
        }
    }

    private System.Collections.IEnumerator SuperDash()
    {
        // Dash reads dashSpeedMultiplier only when it starts, so 8 becomes 12 for this dash alone
        // (5 × 12 = 60) and is restored when it ends.
        float originalDashSpeed = dashSpeedMultiplier;
        dashSpeedMultiplier *= 1.5f;
        yield return StartCoroutine(Dash());
        dashSpeedMultiplier = originalDashSpeed;
    }

    /// <summary>
    /// Does nothing while the GameSettings panel is shown. Otherwise it stops time, pauses Beer,
    /// shows the menu, frees the cursor and disables weapons.
    /// </summary>
    public void PauseGame()
    {
        if (gameSettings != null && gameSettings.settingsPanel.activeSelf)
        {
            return;
        }

        PauseManager.Instance.PauseGame();
        Time.timeScale = 0f;
        if (beer != null) beer.SetPause(true);

        if (MainPanel != null)
        {
            MainPanel.SetActive(true);
            Debug.Log("MainPanel activated");
        }
        else
        {
            Debug.LogError("MainPanel is not assigned or found in the scene.");
        }

        isCursorLocked = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        if (weaponManager != null)
        {
            weaponManager.enabled = false;
        }
        else
        {
            Debug.LogWarning("WeaponManager is not assigned!");
        }
    }

    public void ResumeGame()
    {
        PauseManager.Instance.ResumeGame();

        // Time stays stopped while photo mode is active, even though the menu closes.
        if (!PhotoModeController.isPhotoModeActive)
        {
            Time.timeScale = 1f;
        }
        if (beer != null) beer.SetPause(false);

        MainPanel.SetActive(false);

        isCursorLocked = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        if (weaponManager != null)
        {
            weaponManager.enabled = true;
        }
        else
        {
            Debug.LogWarning("WeaponManager is not assigned!");
        }
    }

    /// <summary>
    /// Clears the static photo-mode flag and the time scale, which outlive the scene change, then
    /// loads build index 1.
    /// </summary>
    public void ReturnToMainMenu()
    {
        PhotoModeController.isPhotoModeActive = false;
        Time.timeScale = 1f;
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        isCursorLocked = true;
    }

    /// <summary>
    /// Reloads the active scene by build index after clearing photo mode and the time scale.
    /// </summary>
    public void RestartLevel()
    {
        PhotoModeController.isPhotoModeActive = false;
        int currentSceneIndex = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        Time.timeScale = 1f;
        UnityEngine.SceneManagement.SceneManager.LoadScene(currentSceneIndex);
    }


    /// <summary>
    /// Forwards to the photo-mode controller and does nothing if none is assigned.
    /// </summary>
    public void EnterPhotoMode()
    {
        if (photoModeController != null)
        {
            photoModeController.EnterPhotoMode();
        }
    }


    public void ExitPhotoMode()
    {
        if (photoModeController != null)
        {
            photoModeController.ExitPhotoMode();
        }
    }


    /// <summary>
    /// Swaps the menu for the settings panel, tells GameSettings it was opened from here, and keeps
    /// the cursor free and weapons disabled.
    /// </summary>
    public void OpenSettings()
    {
        MainPanel.SetActive(false);
        SettingsPanel.SetActive(true);

        isSettingsPanelOpenedFromPlayerMovement = true;

        if (gameSettings != null)
        {
            gameSettings.ShowSettingsPanel(isSettingsPanelOpenedFromPlayerMovement);
        }

        isCursorLocked = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        if (weaponManager != null)
        {
            weaponManager.enabled = false;
        }
        else
        {
            Debug.LogWarning("WeaponManager is not assigned!");
        }
    }

    /// <summary>
    /// Returns to the pause menu, not to play; the cursor stays free and weapons stay off until
    /// ResumeGame.
    /// </summary>
    public void CloseSettings()
    {
        SettingsPanel.SetActive(false);
        MainPanel.SetActive(true);

        isCursorLocked = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        isSettingsPanelOpenedFromPlayerMovement = false;

        if (gameSettings != null)
        {
            gameSettings.HideAllPanels();
        }

        if (weaponManager != null)
        {
            weaponManager.enabled = false;
        }
        else
        {
            Debug.LogWarning("WeaponManager is not assigned!");
        }
    }
}
