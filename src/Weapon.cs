using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float damage = 21f;
    public float fireRate = 1f;
    public float range = 50f;
    public GameObject muzzleFlash;
    public AudioClip shotSFX;
    public AudioSource _audioSource;
    public Camera _cam;


    public Transform player; // Reference to the player transform
    private Vector3 initialLocalPosition; // Initial position of the weapon relative to the player
    private Quaternion initialLocalRotation; // Initial rotation of the weapon relative to the player

    void Start()
    {
        // Store the initial local position and rotation of the weapon
        initialLocalPosition = transform.localPosition;
        // Captured once; used every frame as the offset from the player.
        initialLocalRotation = transform.localRotation;
    }


    void Update()
    {
        UpdateWeaponOrientation();

        // One ray per press of mouse button 0, with no delay between shots.
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }

    void Shoot()
    {

        RaycastHit hit;
        // The ray starts at the camera, not the muzzle, so hits match the view centre. range caps
        // the distance in world units.
        if (Physics.Raycast(_cam.transform.position, _cam.transform.forward, out hit, range))
        {
            Debug.Log("hit");
        }
    }

    void UpdateWeaponOrientation()
    {
        // Directly use the camera's rotation for the weapon's orientation
        Quaternion orientation = _cam.transform.rotation;

        // Apply the position relative to the player's transform, but use camera's rotation
        transform.position = player.position + player.TransformDirection(initialLocalPosition);
        transform.rotation = orientation * initialLocalRotation;
    }

}
