/*
 * Wraps the gun's Animator so other scripts can fire its shoot, burst and spinner triggers and
 * force an immediate reset. The play methods assume Start found the Animator, while the reset
 * methods skip a missing one.
 */
using UnityEngine;

public class GunAnimatorController : MonoBehaviour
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

    public void PlayShootSingleAnimation()
    {
        _animator.SetTrigger("ShootSingleTrigger");
    }

    public void PlayShootBurstAnimation()
    {
        _animator.SetTrigger("ShootBurstTrigger");
    }

    public void PlaySpinnerAnimation()
    {
        _animator.SetTrigger("StartSpinnerTrigger");
    }

    public void StopSpinnerAnimation()
    {
        _animator.SetTrigger("StopSpinnerTrigger");
    }

    public void RebindAnimator()
    {
        if (_animator != null)
        {
            _animator.Rebind();
        }
    }

    /// <summary>
    /// Advances the Animator by hand; GunController passes zero so the rebound state applies at
    /// once.
    /// </summary>
    public void UpdateAnimator(float deltaTime)
    {
        if (_animator != null)
        {
            _animator.Update(deltaTime);
        }
    }
}
