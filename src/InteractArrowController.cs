using UnityEngine;

public class InteractArrowController : MonoBehaviour {

  private Animator _animator;
  private bool _visible = false;

  void Start() {
    _animator = GetComponent<Animator>();
  }

  public void Show() {
    // Already visible: the trigger is not set again, so the animation is not restarted.
    if (_visible) {
      return;
    }
    _visible = true;
    _animator.SetTrigger("Show");
  }

  public void Hide() {
    // Already hidden: the trigger is not set again either.
    if (!_visible) {
      return;
    }
    _visible = false;
    _animator.SetTrigger("Hide");
  }

  void OnDisable() {
    // The animator returns to its default state while inactive, so Show must set its trigger again.
    _visible = false;
  }

}
