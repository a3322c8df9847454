/*
 * Performs an area kick on F: it enables the foot, plays the animation and shakes the camera.
 * Once, at the start, it checks a sphere around the foot, pushing each Rigidbody inside and
 * damaging each listed enemy type found on those colliders. canKick stays false through
 * kickDuration and kickCooldown. With the defaults, a new kick can start three seconds after the
 * last.
 */
using UnityEngine;
using System.Collections;

public class FootKick : MonoBehaviour
{
    [Header("Kick Settings")]
    public GameObject foot;
    public int damage = 100;
    public Animator animator;
    public float kickDuration = 1f;
    public float kickCooldown = 2f;
    public LayerMask whatIsGround;
    public float knockbackForce = 200f;
    public float kickRadius = 1f;

    [Header("Camera Shake Settings")]
    public Camera playerCamera;
    public float shakeDuration = 0.5f;
    public float shakeIntensity = 0.3f;

    private bool canKick = true;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F) && canKick)
        {
            StartCoroutine(PerformKick());
        }
    }

    IEnumerator PerformKick()
    {
        canKick = false;

        foot.SetActive(true);
        if (animator != null)
        {
            animator.SetTrigger("FootAttack");
        }

        if (playerCamera != null)
        {
            StartCoroutine(CameraShake());
        }

        // The overlap is tested only at this moment, not over the kick's duration, so anything
        // entering the sphere later is not hit.
        Collider[] hitColliders = Physics.OverlapSphere(foot.transform.position, kickRadius);

        foreach (var collider in hitColliders)
        {
            Rigidbody rb = collider.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // The direction is normalized before y is replaced, so the upward part is always
                // 0.2 whatever the distance. A target straight ahead along x gets (1, 0.2, 0)
                // times 5, an added velocity of (5, 1, 0).
                Vector3 forceDirection = (collider.transform.position - transform.position).normalized;
                forceDirection.y = 0.2f;
                float forceMagnitude = 5f;
                Vector3 force = forceDirection * forceMagnitude;

                // VelocityChange ignores mass, so light and heavy bodies gain the same speed.
                rb.AddForce(force, ForceMode.VelocityChange);
            }

            // These checks are independent of one another. A collider with several of these
            // components takes damage from each, and an enemy with several colliders inside the
            // sphere is hit once per collider.
            Skeleton skeleton = collider.GetComponent<Skeleton>();
            if (skeleton != null)
            {
                skeleton.TakeDamage(damage, collider.transform.position);
            }

            Sectarian sectarian = collider.GetComponent<Sectarian>();
            if (sectarian != null)
            {
                sectarian.TakeDamage(damage, collider.transform.position);
            }

            FlyingFantom fantom = collider.GetComponent<FlyingFantom>();
            if (fantom != null)
            {
                fantom.TakeDamage(damage, collider.transform.position);
            }

            SectarianV2 sectarianV2 = collider.GetComponent<SectarianV2>();
            if (sectarianV2 != null)
            {
                sectarianV2.TakeDamage(damage, collider.transform.position);
            }

            SectarianV3 sectarianV3 = collider.GetComponent<SectarianV3>();
            if (sectarianV3 != null)
            {
                sectarianV3.TakeDamage(damage, collider.transform.position);
            }

            Fantom2 fantom2 = collider.GetComponent<Fantom2>();
            if (fantom2 != null)
            {
                fantom2.TakeDamage(damage, collider.transform.position);
            }

            Cowboy cowboy = collider.GetComponent<Cowboy>();
            if (cowboy != null)
            {
                cowboy.TakeDamage(damage, collider.transform.position);
            }

            CowboyMiniBoss cowboyMiniBoss = collider.GetComponent<CowboyMiniBoss>();
            if (cowboyMiniBoss != null)
            {
                cowboyMiniBoss.TakeDamage(damage, collider.transform.position);
            }

            SandHangMan sandHangMan = collider.GetComponent<SandHangMan>();
            if (sandHangMan != null)
            {
                sandHangMan.TakeDamage(damage, collider.transform.position);
            }
        }

        yield return new WaitForSeconds(kickDuration);
        foot.SetActive(false);

        yield return new WaitForSeconds(kickCooldown);
        canKick = true;
    }

    IEnumerator CameraShake()
    {
        // Offsets are applied to the local position, and the start value is restored at the end,
        // so the shake leaves no drift relative to the parent.
        Vector3 originalPosition = playerCamera.transform.localPosition;
        float elapsed = 0f;

        while (elapsed < shakeDuration)
        {
            // A new random offset within plus or minus shakeIntensity on x and y is chosen every
            // frame.
            float offsetX = Random.Range(-shakeIntensity, shakeIntensity);
            float offsetY = Random.Range(-shakeIntensity, shakeIntensity);

            playerCamera.transform.localPosition = originalPosition + new Vector3(offsetX, offsetY, 0f);

            elapsed += Time.deltaTime;
            yield return null;
        }

        playerCamera.transform.localPosition = originalPosition;
    }

    void OnDrawGizmosSelected()
    {
        // Shows the kick sphere in the editor while the object is selected, with the same centre
        // and radius as the overlap test.
        if (foot != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(foot.transform.position, kickRadius);
        }
    }
}
