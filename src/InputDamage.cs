using UnityEngine;

/// <summary>
/// Holds an EnemyHealth2 reference but currently has no behaviour.
/// </summary>
public class InputDamage : MonoBehaviour
{
    public EnemyHealth2 hp;

    void Start()
    {
    }

    void Update()
    {
    }
}
