/*
 * Runs a photo mode that freezes game time, hides chosen objects and the main UI canvas, and flies
 * this object with its camera; leaving the mode puts things back. The O key, TogglePhotoMode or
 * the enter button first open a one-shot gate, because EnterPhotoMode refuses entry without it and
 * closes it on success. Entry records the enabled state of each component it hides in three
 * dictionaries; the P key replays those records through ToggleInterfaceVisibility, and
 * ExitPhotoMode restores and clears them. LateUpdate moves the rig on unscaled time, since
 * timeScale is zero while the mode is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhotoModeController : MonoBehaviour
{
    /// <summary>
    /// Static, so other scripts can read it without a reference; Start resets it to false because
    /// static values outlive scene reloads.
    /// </summary>
    public static bool isPhotoModeActive = false;
    
    [Header("UI Buttons")]
    public Button enterPhotoModeButton;
    public Button exitPhotoModeButton;
    
    /// <summary>
    /// Player pose saved on entry and written back on exit.
    /// </summary>
    private Vector3 originalPlayerPosition;
    private Quaternion originalPlayerRotation;
    /// <summary>
    /// Found once in Start; if none exists, the steps that disable, pause or restore the player are
    /// skipped.
    /// </summary>
    private PlayerMovement playerMovement;
    /// <summary>
    /// Taken from PauseManager.Instance in Start; LateUpdate stops flight while it reports
    /// IsPaused.
    /// </summary>
    private PauseManager pauseManager;
    /// <summary>
    /// Whether the cursor was locked at entry; exit locks and hides it again only in that case.
    /// </summary>
    private bool wasCursorLocked;
    /// <summary>
    /// Rigidbody flags saved on entry so exit can return them.
    /// </summary>
    private bool wasKinematic;
    private bool usedGravity;
    /// <summary>
    /// Private and never assigned before Start, which fills it with the object named MainCanvas;
    /// its CanvasGroup hides the whole UI at once.
    /// </summary>
    private GameObject mainUICanvas;
    /// <summary>
    /// One-shot gate checked by EnterPhotoMode; opened just before entry and closed again by a
    /// successful entry.
    /// </summary>
    private bool allowPhotoModeEntry = false;
    /// <summary>
    /// Flipped by each P press; both entry and exit reset it to false.
    /// </summary>
    private bool isInterfaceHidden = false;
    /// <summary>
    /// Tells whether the next Escape should resume or pause; it starts true on entry because entry
    /// already pauses.
    /// </summary>
    private bool isPausedInPhotoMode = false;
    
    /// <summary>
    /// Each hidden Renderer mapped to its enabled value from before entry, so objects that were
    /// already off stay off afterwards.
    /// </summary>
    private Dictionary<Renderer, bool> originalRendererStates = new Dictionary<Renderer, bool>();
    private Dictionary<SkinnedMeshRenderer, bool> originalSkinnedRendererStates = new Dictionary<SkinnedMeshRenderer, bool>();
    
    /// <summary>
    /// Each listed object and every descendant gets at most one component disabled, the first found
    /// in the order Renderer, SkinnedMeshRenderer, Graphic.
    /// </summary>
    [Header("Objects to Toggle (renderers will be disabled)")]
    public List<GameObject> objectsToHideInPhotoMode = new List<GameObject>();
    
    /// <summary>
    /// UI Graphic components hidden on entry, stored as Behaviour with their prior enabled value.
    /// </summary>
    private Dictionary<Behaviour, bool> originalVisibilityStates = new Dictionary<Behaviour, bool>();
    
    /// <summary>
    /// Matched by reference with List.Contains; a kept object is skipped together with its whole
    /// subtree, both at the top level and during the recursive walk.
    /// </summary>
    [Header("Objects to Keep Visible in Photo Mode")]
    public List<GameObject> objectsToKeepVisibleInPhotoMode = new List<GameObject>();
    
    /// <summary>
    /// The camera pitches with mouse Y while this object yaws; on exit its local pose, relative to
    /// its parent, is reset.
    /// </summary>
    [Header("Photo Camera")]
    public Transform photoCamera;
    private Vector3 originalCameraPosition;
    private Quaternion originalCameraRotation;
    
    /// <summary>
    /// moveSpeed is in units per real second; mouseSensitivity multiplies the raw mouse axes.
    /// </summary>
    [Header("NoClip Settings")]
    public float moveSpeed = 5.0f;
    public float mouseSensitivity = 2.0f;
    
    void Start()
    {
        playerMovement = FindObjectOfType<PlayerMovement>();
        pauseManager = PauseManager.Instance;
        isPhotoModeActive = false;
        allowPhotoModeEntry = false;
        
        // mainUICanvas is private and still null here, so the lookup by name runs; GameObject.Find
        // only returns active objects.
        if (mainUICanvas == null)
        {
            mainUICanvas = GameObject.Find("MainCanvas");
        }
        
        if (exitPhotoModeButton != null)
        {
            // The exit button stays hidden until entry shows it.
            exitPhotoModeButton.gameObject.SetActive(false);
        }
        
        if (enterPhotoModeButton != null)
        {
            // The gate must be opened first, because EnterPhotoMode returns early while it is
            // closed.
            enterPhotoModeButton.onClick.AddListener(() => {
                AllowPhotoModeEntry(true);
                EnterPhotoMode();
            });
        }
        
        if (exitPhotoModeButton != null)
        {
            exitPhotoModeButton.onClick.AddListener(() => ExitPhotoMode());
        }
    }
    
    void Update()
    {
        // Inside photo mode, Escape alternates between PauseGame and ResumeGame on the player
        // script; because entry leaves the flag true, the first press resumes.
        if (isPhotoModeActive && playerMovement != null && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isPausedInPhotoMode)
            {
                playerMovement.PauseGame();
                isPausedInPhotoMode = true;
            }
            else
            {
                playerMovement.ResumeGame();
                isPausedInPhotoMode = false;
            }
        }
        
        // P hides or shows the recorded objects and the canvas, but only while the mode is active.
        if (isPhotoModeActive && Input.GetKeyDown(KeyCode.P))
        {
            ToggleInterfaceVisibility();
        }
        
        // The O key toggles photo mode; TogglePhotoMode opens the entry gate itself.
        if (Input.GetKeyDown(KeyCode.O))
        {
            TogglePhotoMode();
        }
    }
    
    /// <summary>
    /// Exits if the mode is active; otherwise it opens the gate and enters, so a call from outside
    /// needs no separate AllowPhotoModeEntry.
    /// </summary>
    public void TogglePhotoMode()
    {
        if (isPhotoModeActive)
        {
            ExitPhotoMode();
        }
        else
        {
            AllowPhotoModeEntry(true);
            EnterPhotoMode();
        }
    }
    
    /// <summary>
    /// Works only from the snapshots taken at entry. Right after entry the flag is false while the
    /// recorded objects are already off, so the first P press keeps them off (false &amp;&amp;
    /// saved) and also hides the canvas; the second press returns each one to its saved value and
    /// shows the canvas.
    /// </summary>
    private void ToggleInterfaceVisibility()
    {
        isInterfaceHidden = !isInterfaceHidden;
        
        foreach (KeyValuePair<Renderer, bool> entry in originalRendererStates)
        {
            if (entry.Key != null)
            {
                // A component that was off before entry has a saved value of false, so it stays
                // off in both states.
                entry.Key.enabled = !isInterfaceHidden && entry.Value;
            }
        }
        
        foreach (KeyValuePair<SkinnedMeshRenderer, bool> entry in originalSkinnedRendererStates)
        {
            if (entry.Key != null)
            {
                entry.Key.enabled = !isInterfaceHidden && entry.Value;
            }
        }
        
        foreach (KeyValuePair<Behaviour, bool> entry in originalVisibilityStates)
        {
            if (entry.Key != null)
            {
                entry.Key.enabled = !isInterfaceHidden && entry.Value;
            }
        }
        
        if (mainUICanvas != null)
        {
            // A CanvasGroup is added if none exists, so alpha, interactable and blocksRaycasts can
            // hide and block the whole canvas together.
            CanvasGroup canvasGroup = mainUICanvas.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = mainUICanvas.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = isInterfaceHidden ? 0 : 1;
            canvasGroup.interactable = !isInterfaceHidden;
            canvasGroup.blocksRaycasts = !isInterfaceHidden;
        }
    }
    
    public void EnterPhotoMode()
    {
        // Returns early if the mode is already active or if the gate was not opened beforehand.
        if (isPhotoModeActive || !allowPhotoModeEntry) 
            return;
            
        isPhotoModeActive = true;
        // Closing the gate makes each opening good for exactly one entry.
        allowPhotoModeEntry = false;
        isInterfaceHidden = false;
        isPausedInPhotoMode = true;
        
        // A timeScale of 0 freezes scaled-time gameplay; LateUpdate moves on unscaledDeltaTime so
        // flight keeps working.
        Time.timeScale = 0f;
        
        // Snapshots from an earlier session are dropped, so only this entry's states are restored.
        originalRendererStates.Clear();
        originalSkinnedRendererStates.Clear();
        originalVisibilityStates.Clear();
        
        if (playerMovement != null)
        {
            originalPlayerPosition = playerMovement.transform.position;
            originalPlayerRotation = playerMovement.transform.rotation;
            // A disabled MonoBehaviour gets no Update calls; its pose is saved first so exit can
            // restore it.
            playerMovement.enabled = false;
        }
        
        foreach (GameObject uiObject in objectsToHideInPhotoMode)
        {
            // Null entries are ignored, and kept objects are skipped along with all their
            // children.
            if (uiObject == null || objectsToKeepVisibleInPhotoMode.Contains(uiObject))
                continue;
                
            Renderer renderer = uiObject.GetComponent<Renderer>();
            SkinnedMeshRenderer skinnedRenderer = uiObject.GetComponent<SkinnedMeshRenderer>();
            UnityEngine.UI.Graphic graphic = uiObject.GetComponent<UnityEngine.UI.Graphic>();
            
            if (renderer != null)
            {
                originalRendererStates[renderer] = renderer.enabled;
                renderer.enabled = false;
            }
            else if (skinnedRenderer != null)
            {
                originalSkinnedRendererStates[skinnedRenderer] = skinnedRenderer.enabled;
                skinnedRenderer.enabled = false;
            }
            else if (graphic != null)
            {
                originalVisibilityStates[graphic] = graphic.enabled;
                graphic.enabled = false;
            }
            
            // Children are walked even when this object had none of the three components.
            foreach (Transform child in uiObject.transform)
            {
                RecursiveCollectComponents(child);
            }
        }
        
        // Hides the whole main UI through a CanvasGroup and blocks clicks on it; the CanvasGroup
        // is added if missing.
        if (mainUICanvas != null)
        {
            CanvasGroup canvasGroup = mainUICanvas.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = mainUICanvas.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Kinematic with no gravity so the rig does not fall while flying freely; the body's
            // own values are saved for exit.
            wasKinematic = rb.isKinematic;
            usedGravity = rb.useGravity;
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        
        if (photoCamera != null)
        {
            originalCameraPosition = photoCamera.position;
            originalCameraRotation = photoCamera.rotation;
            
            // The camera's own control scripts are turned off so that only LateUpdate drives it.
            CameraPlayer cameraPlayer = photoCamera.GetComponent<CameraPlayer>();
            if (cameraPlayer != null)
            {
                cameraPlayer.enabled = false;
            }
            
            MoveCamera moveCamera = photoCamera.GetComponent<MoveCamera>();
            if (moveCamera != null)
            {
                moveCamera.enabled = false;
            }
        }
        
        // The cursor is unlocked and shown while the mode is active; whether it was locked is
        // remembered for exit.
        wasCursorLocked = Cursor.lockState == CursorLockMode.Locked;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        if (playerMovement != null)
        {
            // Entry also pauses through the player script, which is why isPausedInPhotoMode starts
            // true.
            playerMovement.PauseGame();
        }
        
        if (enterPhotoModeButton != null)
        {
            enterPhotoModeButton.gameObject.SetActive(false);
        }
        
        if (exitPhotoModeButton != null)
        {
            exitPhotoModeButton.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Depth-first walk that records and disables, on each descendant, the first of Renderer,
    /// SkinnedMeshRenderer or Graphic; it stops at any kept object and leaves that subtree as it
    /// is.
    /// </summary>
    private void RecursiveCollectComponents(Transform parent)
    {
        if (objectsToKeepVisibleInPhotoMode.Contains(parent.gameObject)) 
            return;
            
        Renderer renderer = parent.GetComponent<Renderer>();
        SkinnedMeshRenderer skinnedRenderer = parent.GetComponent<SkinnedMeshRenderer>();
        UnityEngine.UI.Graphic graphic = parent.GetComponent<UnityEngine.UI.Graphic>();
        
        if (renderer != null)
        {
            originalRendererStates[renderer] = renderer.enabled;
            renderer.enabled = false;
        }
        else if (skinnedRenderer != null)
        {
            originalSkinnedRendererStates[skinnedRenderer] = skinnedRenderer.enabled;
            skinnedRenderer.enabled = false;
        }
        else if (graphic != null)
        {
            originalVisibilityStates[graphic] = graphic.enabled;
            graphic.enabled = false;
        }
        
        foreach (Transform child in parent)
        {
            RecursiveCollectComponents(child);
        }
    }
    
    public void ExitPhotoMode()
    {
        // Does nothing when the mode is not active.
        if (!isPhotoModeActive)
            return;
            
        // Time restarts at scale 1 regardless of its value before entry.
        Time.timeScale = 1f;
        
        isPhotoModeActive = false;
        isPausedInPhotoMode = false;
        isInterfaceHidden = false;
        
        if (playerMovement != null)
        {
            playerMovement.enabled = true;
            playerMovement.transform.position = originalPlayerPosition;
            playerMovement.transform.rotation = originalPlayerRotation;
        }
        
        // Each recorded component gets back its pre-entry value, whatever P set it to; destroyed
        // components compare equal to null under Unity's overload and are skipped.
        foreach (KeyValuePair<Renderer, bool> entry in originalRendererStates)
        {
            if (entry.Key != null)
            {
                entry.Key.enabled = entry.Value;
            }
        }
        
        foreach (KeyValuePair<SkinnedMeshRenderer, bool> entry in originalSkinnedRendererStates)
        {
            if (entry.Key != null)
            {
                entry.Key.enabled = entry.Value;
            }
        }
        
        foreach (KeyValuePair<Behaviour, bool> entry in originalVisibilityStates)
        {
            if (entry.Key != null)
            {
                entry.Key.enabled = entry.Value;
            }
        }
        
        // Clearing the snapshots means a later P press or exit cannot touch these components
        // again.
        originalRendererStates.Clear();
        originalSkinnedRendererStates.Clear();
        originalVisibilityStates.Clear();
        
        if (mainUICanvas != null)
        {
            CanvasGroup canvasGroup = mainUICanvas.GetComponent<CanvasGroup>();
            // Only an existing CanvasGroup is reset; entry adds one whenever the canvas was found.
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
        }
        
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
        {
            // The body gets back the values it had before entry.
            rb.isKinematic = wasKinematic;
            rb.useGravity = usedGravity;
        }
        
        if (photoCamera != null)
        {
            // Puts the camera back at a fixed local offset with no local rotation, instead of its
            // saved world pose.
            photoCamera.localPosition = new Vector3(0, 0.658f, 0);
            photoCamera.localRotation = Quaternion.identity;
            
            CameraPlayer cameraPlayer = photoCamera.GetComponent<CameraPlayer>();
            if (cameraPlayer != null)
            {
                cameraPlayer.enabled = true;
            }
            
            MoveCamera moveCamera = photoCamera.GetComponent<MoveCamera>();
            if (moveCamera != null)
            {
                moveCamera.enabled = true;
            }
        }
        
        // This object goes to a fixed world position with identity rotation, not to where it was
        // before flying.
        transform.position = new Vector3(0f, 0.23999989f, 0f);
        transform.rotation = Quaternion.identity;
        
        // Locked and hidden if the cursor was locked at entry; otherwise free and visible.
        Cursor.lockState = wasCursorLocked ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !wasCursorLocked;
        
        if (playerMovement != null)
        {
            playerMovement.ResumeGame();
        }
        
        if (enterPhotoModeButton != null)
        {
            enterPhotoModeButton.gameObject.SetActive(true);
        }
        
        if (exitPhotoModeButton != null)
        {
            exitPhotoModeButton.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Runs after Update each frame while the mode is active and a camera is set; flight stops
    /// while the pause manager reports paused.
    /// </summary>
    void LateUpdate()
    {
        if (!isPhotoModeActive || photoCamera == null)
            return;
            
        if (pauseManager != null && pauseManager.IsPaused)
            return;
            
        Vector3 moveDirection = Vector3.zero;
        
        bool moveUp = Input.GetKey(KeyCode.Space);
        bool moveDown = Input.GetKey(KeyCode.LeftControl);
        bool moveForward = Input.GetKey(KeyCode.W);
        bool moveBackward = Input.GetKey(KeyCode.S);
        bool moveLeft = Input.GetKey(KeyCode.A);
        bool moveRight = Input.GetKey(KeyCode.D);
        
        // Directions are summed without normalizing: W and D together give length √2 ≈ 1.41, so at
        // moveSpeed 5 the rig moves about 7.1 units per real second.
        if (moveForward)
        {
            // Forward follows the camera's pitch, so holding W while looking down also moves down.
            moveDirection += photoCamera.forward;
        }
        if (moveBackward)
        {
            moveDirection -= photoCamera.forward;
        }
        if (moveLeft)
        {
            moveDirection -= photoCamera.right;
        }
        if (moveRight)
        {
            moveDirection += photoCamera.right;
        }
        
        if (moveUp)
        {
            moveDirection += Vector3.up;
        }
        if (moveDown)
        {
            moveDirection -= Vector3.up;
        }
        
        // unscaledDeltaTime keeps the movement going while timeScale is 0; holding W at moveSpeed
        // 5 covers 5 units per real second.
        transform.position += moveDirection * moveSpeed * Time.unscaledDeltaTime;
        
        // Mouse axes report movement since the last frame, so no delta time is applied here.
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;
        
        // Pitch goes on the camera and yaw on this object, so turning always happens around the
        // rig's up axis.
        photoCamera.Rotate(-mouseY, 0, 0);
        transform.Rotate(0, mouseX, 0);
    }
    
    /// <summary>
    /// Opens or closes the gate that EnterPhotoMode checks.
    /// </summary>
    public void AllowPhotoModeEntry(bool allow)
    {
        allowPhotoModeEntry = allow;
    }
}
