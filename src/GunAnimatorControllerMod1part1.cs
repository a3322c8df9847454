/*
 * Wraps the Animator for one shot animation and offers two ways to clear it: dropping just its
 * trigger, or clearing every trigger and snapping back to Idle.
 */
using UnityEngine;

public class GunAnimatorControllerMod1part1 : MonoBehaviour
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

    public void PlayShoot1mod1Animation()
    {
        _animator.SetTrigger("Shoot1mod1Trigger");
    }

    public void RebindAnimator()
    {
        if (_animator != null)
        {
            _animator.Rebind();
        }
    }

    public void UpdateAnimator(float deltaTime)
    {
        if (_animator != null)
        {
            _animator.Update(deltaTime);
        }
    }

    public void ResetTriggers()
    {
        if (_animator != null)
        {
            _animator.ResetTrigger("Shoot1mod1Trigger");
        }
    }
    public void ResetAllTriggers()
    {
        if (_animator == null) return;

        // Walks the controller's parameters so every trigger, not only the shoot one, is cleared
        // before the state is reset.
        foreach (var param in _animator.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Trigger)
            {
                _animator.ResetTrigger(param.name);
            }
        }

        _animator.Play("Base Layer.Idle", 0, 0f);
        _animator.Rebind();
        // Evaluating with zero time applies the reset pose in the same frame instead of at the
        // next animator update.
        _animator.Update(0);
    }
}
