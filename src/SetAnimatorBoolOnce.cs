/*
 * At start, sets one named bool on the nearest Animator on this object or a parent.
 */
using UnityEngine;

public class SetAnimatorBoolOnce : MonoBehaviour
{
    [SerializeField] private string _boolName;
    private Animator _animator;
    [SerializeField] private bool _value;

    private void Start()
    {
        _animator = GetComponentInParent<Animator>();
        _animator.SetBool(_boolName, _value);
    }
}
