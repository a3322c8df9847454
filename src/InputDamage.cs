using UnityEngine;

/// <summary>
/// Holds an EnemyHealth reference but currently has no behaviour.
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
