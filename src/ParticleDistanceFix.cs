using UnityEngine;

public class ParticleDistanceFix : MonoBehaviour
{
    public Camera mainCamera;
    private ParticleSystem _particleSystem;
    // Start is called before the first frame update
    void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mainCamera != null)
        {
            float distanceFromPlayer = Vector3.Distance(mainCamera.transform.position, transform.position);
            var main = _particleSystem.main;

            if (distanceFromPlayer < 1f) // Ставим желаемый порог
            {
                // Below 1 unit the size follows distance, floored at 0.1: a distance of 0.5 gives
                // 0.5, and 0.05 gives 0.1.
                main.startSizeMultiplier = Mathf.Max(distanceFromPlayer, 0.1f);
            }
            else
            {
                // At 1 unit or more the multiplier jumps straight to 60. It applies only to newly
                // emitted particles.
                main.startSizeMultiplier = 60f;
            }
        }
    }
}
