/*
 * Keeps a revolver in front of the camera and spawns bullet prefabs on mouse clicks. Each frame
 * Update repositions it first. A left click then starts a one-shot routine and a right click
 * starts a six-shot burst, and both clear the shared canShoot flag until their delay ends.
 */
using System.Collections;
using UnityEngine;

public class RevolverController : MonoBehaviour
{
    public Transform cameraTransform;
    public GameObject bulletPrefab;
    public Transform bulletSpawnPoint;

    public float singleShotDelay = 1f;   
    public float burstShotDelay = 0.1f; 
    public float burstShotCooldown = 2.5f; 

    private bool canShoot = true;

    void Update()
    {
        FollowCamera();

        // StartCoroutine runs SingleShot up to its first yield straight away, so canShoot is
        // already false when the right-click check below runs in the same frame.
        if (Input.GetMouseButtonDown(0) && canShoot)
        {
            StartCoroutine(SingleShot());
        }

        if (Input.GetMouseButtonDown(1) && canShoot) 
        {
            StartCoroutine(BurstShot());
        }
    }

    void FollowCamera()
    {
        transform.position = cameraTransform.position + cameraTransform.forward * 1.5f;
        transform.rotation = cameraTransform.rotation;
    }

    IEnumerator SingleShot()
    {
        canShoot = false;
        Shoot();
        yield return new WaitForSeconds(singleShotDelay);
        canShoot = true;
    }

    IEnumerator BurstShot()
    {
        canShoot = false;

        // With the default values, six shots 0.1 s apart plus the 2.5 s cooldown keep shooting
        // locked for about 3.1 s.
        for (int i = 0; i < 6; i++)
        {
            Shoot();
            yield return new WaitForSeconds(burstShotDelay); 
        }

        yield return new WaitForSeconds(burstShotCooldown); 
        canShoot = true;
    }

    void Shoot()
    {
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
    }
}
