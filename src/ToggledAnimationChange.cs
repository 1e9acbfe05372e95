/*
 * Maps toggle calls onto the named Animator bool parameter: on sets it true, off sets it false.
 */
using UnityEngine;

public class ToggledAnimationChange : ToggledBehavior
{
    /// <summary>
    /// Must name a bool parameter defined in the Animator's controller.
    /// </summary>
    public string AnimatorBoolName;

    private Animator _animator;

    private void Start()
    {
        // Cached once, so toggle calls rely on Start having run first.
        _animator = gameObject.GetComponent<Animator>();
    }

    public override void ToggleOn()
    {
        _animator.SetBool(AnimatorBoolName, true);
    }

    public override void ToggleOff()
    {
        _animator.SetBool(AnimatorBoolName, false);
    }
}
