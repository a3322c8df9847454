/*
 * Moves a kinematic boat around a looping list of waypoints every physics step, turning it
 * gradually toward the current target while holding its pitch at -90 degrees. Collisions with the
 * Player-tagged object set a shared flag; while it is set, the player is shifted by the boat's
 * displacement, and a jump hands the boat's velocity to the player's Rigidbody and clears the
 * flag.
 */
using UnityEngine;

public class BoatMovement : MonoBehaviour
{
    public Transform[] waypoints;
    public float speed = 3f;
    public float rotationSpeed = 2f;
    public Transform player;

    private int currentWaypointIndex = 0;
    private Rigidbody rb;
    private Vector3 lastBoatPosition;
    private bool playerOnBoat = false;
    private Rigidbody playerRb;
    private PlayerMovement playerMovement;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }

        // Kinematic, so physics never pushes the boat; its motion comes only from the transform
        // writes in FixedUpdate.
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        
        // Applies the same -90 degree pitch that FixedUpdate forces, so the first Slerp does not
        // swing the boat's X axis.
        transform.rotation = Quaternion.Euler(-90f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
        lastBoatPosition = transform.position;

        if (player != null)
        {
            playerRb = player.GetComponent<Rigidbody>();
            playerMovement = player.GetComponent<PlayerMovement>();
        }
    }

    void FixedUpdate()
    {
        if (waypoints.Length == 0) return;

        Transform targetWaypoint = waypoints[currentWaypointIndex];
        
        // Поворот лодки (без крена)
        Vector3 directionToWaypoint = (targetWaypoint.position - transform.position).normalized;
        Quaternion targetRotation = Quaternion.LookRotation(directionToWaypoint);
        targetRotation = Quaternion.Euler(-90f, targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
        // Each step closes rotationSpeed * fixedDeltaTime of the remaining angle, 4 percent at 2
        // and 0.02 s, so turning eases out instead of running at a fixed rate.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.fixedDeltaTime);

        // Движение лодки
        Vector3 newPosition = Vector3.MoveTowards(transform.position, targetWaypoint.position, speed * Time.fixedDeltaTime);
        Vector3 boatMovement = newPosition - transform.position;
        transform.position = newPosition;

        // Переключение на следующую точку маршрута
        if (Vector3.Distance(transform.position, targetWaypoint.position) < 0.5f)
        {
            // With three waypoints, index 2 wraps back to 0, so the route loops forever.
            currentWaypointIndex = (currentWaypointIndex + 1) % waypoints.Length;
        }

        // Движение игрока вместе с лодкой
        if (playerOnBoat && player != null)
        {
            player.position += boatMovement;

            if (playerMovement != null && playerMovement.IsJumping())
            {
                // Displacement since the last step over the step time: speed 3 with a 0.02 s step
                // moves 0.06 units, giving 3 units per second.
                Vector3 boatVelocity = (transform.position - lastBoatPosition) / Time.fixedDeltaTime;
                playerRb.velocity += boatVelocity;
                playerOnBoat = false;
            }
        }

        lastBoatPosition = transform.position;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            playerOnBoat = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            playerOnBoat = false;
        }
    }
}
