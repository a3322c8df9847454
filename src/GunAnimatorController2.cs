/*
 * Fetches the Animator on the same object at Start and sets one of two shoot triggers on request;
 * either play method throws without an Animator.
 */
using UnityEngine;

public class GunAnimatorController2 : MonoBehaviour
{
    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        if (_animator == null)
        {
            Debug.LogError("Animator component not found.");
        }
    }

    public void PlayShootLBMAnimation()
    {
        _animator.SetTrigger("ShootLBMTrigger");
    }

    public void PlayShootRBMAnimation()
    {
        _animator.SetTrigger("ShootRBMTrigger");
    }
}
