/*
 * Toggles the Animator's Destroyed flag: Show clears it and Hide sets it, using the Animator
 * cached in Awake.
 */
using UnityEngine;

public class HealthHeart : MonoBehaviour {
  private Animator _animator;

  void Awake() {
    _animator = GetComponent<Animator>();
  }

  public void Show() {
    _animator.SetBool("Destroyed", false);
  }

  public void Hide() {
    _animator.SetBool("Destroyed", true);
  }
}
