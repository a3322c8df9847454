/*
 * A component that only declares a private static field of its own type.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    private static PlayerManager instance;

    
}
