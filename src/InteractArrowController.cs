using UnityEngine;

public class InteractArrowController : MonoBehaviour {

  private Animator _animator;
  private bool _visble = false;

  void Start() {
    _animator = GetComponent<Animator>();
  }

  public void Show() {
    // Already visible: the trigger is not set again, so the animation is not restarted.
    if (_visble) {
      return;
    }
    _visble = true;
    _animator.SetTrigger("Show");
  }

  public void Hide() {
    // Already hidden: the trigger is not set again either.
    if (!_visble) {
      return;
    }
    _visble = false;
    _animator.SetTrigger("Hide");
  }

  void OnDisable() {
    // The animator returns to its default state while inactive, so Show must set its trigger again.
    _visble = false;
  }

}
