/*
 * Toggles a foot object with the F key. While the foot is on, a collision damages a Skeleton at
 * the contact point, and touching a ground layer pushes the player's Rigidbody upward. Turning it
 * on also fires the kick animation. The foot switches itself off after footLifetime seconds unless
 * F is pressed again first.
 */
using UnityEngine;

public class FootAttack : MonoBehaviour
{
    public int damage = 100;
    public float knockbackForce = 20f;
    public LayerMask whatIsGround;
    public Animator animator;
    public float footLifetime = 1f;
    public GameObject footObject;

    private bool isActive;
    private Rigidbody playerRigidbody;

    void Start()
    {
        if (footObject != null)
        {
            footObject.SetActive(false);
        }

        // GetComponentInParent checks this object first, then its parents.
        playerRigidbody = GetComponentInParent<Rigidbody>();
        if (playerRigidbody == null)
        {
            Debug.LogError("Rigidbody игрока не найден! Убедитесь, что у объекта родителя есть Rigidbody.");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            ToggleFoot();
        }
    }

    void ToggleFoot()
    {
        isActive = !isActive;
        // Clears a pending switch-off from an earlier press, so it cannot end a newer activation
        // early. Pressing F while the foot is active turns it off at once.
        CancelInvoke(nameof(DeactivateFoot));

        if (footObject != null)
        {
            footObject.SetActive(isActive);
            Debug.Log("Нога активирована: " + isActive);
        }

        if (isActive && animator != null)
        {
            animator.SetTrigger("FootAttack");
            Debug.Log("Запущена анимация удара ногой.");
        }

        if (isActive)
        {
            Invoke(nameof(DeactivateFoot), footLifetime);
        }
    }

    void DeactivateFoot()
    {
        if (footObject != null)
        {
            footObject.SetActive(false);
            Debug.Log("Нога деактивирована.");
        }
        isActive = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!isActive)
        {
            return;
        }

        Debug.Log("Столкновение с объектом: " + collision.gameObject.name);

        Skeleton skeleton = collision.gameObject.GetComponent<Skeleton>();
        if (skeleton != null)
        {
            Debug.Log("Нанесен урон скелету: " + collision.gameObject.name);
            skeleton.TakeDamage(damage, collision.GetContact(0).point);
        }

        // Layer test by bit: an object on layer 8 gives 1 << 8 = 256, which passes only if bit 8
        // is set in the mask.
        if (((1 << collision.gameObject.layer) & whatIsGround.value) != 0)
        {
            Debug.Log("Удар о землю!");
            if (playerRigidbody != null)
            {
                playerRigidbody.AddForce(Vector3.up * knockbackForce, ForceMode.Impulse);
                Debug.Log("Отталкивание выполнено!");
            }
            else
            {
                Debug.LogError("Rigidbody игрока отсутствует, отталкивание невозможно!");
            }
        }
    }
}
