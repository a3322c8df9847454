/*
 * Finds the Animator on the same object at Start and offers two methods that each fire one attack
 * trigger on it.
 */
using UnityEngine;

public class ScytheAnimatorController : MonoBehaviour
{
    private Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
        if (_animator == null)
        {
            Debug.LogError("Animator component not found.");
        }
    }

    public void PlayAttack1Animation()
    {
        _animator.SetTrigger("SkytheAttack1");
    }

    public void PlayAttack2Animation()
    {
        _animator.SetTrigger("SkytheAttack2");
    }
}
