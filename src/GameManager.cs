/*
 * Declares only a public static Instance field, which this class never assigns.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance; // Синглтон
}
