using UnityEngine;

public class InteractArrowController : MonoBehaviour {

  private Animator _animator;
  private bool _visble = false;

  void Start() {
    _animator = GetComponent<Animator>();
  }

  public void Show() {
    // Already visible: Hide's trigger is set first, then Show's.
    if (_visble) {
      Hide();
    }
    _visble = true;
    _animator.SetTrigger("Show");
  }

  public void Hide() {
    _visble = false;
    _animator.SetTrigger("Hide");
  }

}
