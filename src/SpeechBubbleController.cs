/*
 * Plays open and close animations through Animator triggers while tracking whether it is open;
 * IsOpening checks the base layer's current state.
 */
using UnityEngine;

public class SpeechBubbleController : MonoBehaviour {

  private Animator _animator;
  private bool _open = false;

  void Start() {
    _animator = GetComponent<Animator>();
  }

  public void Open() {
    // Already open: the Close trigger is set before Open is set again.
    if (_open) {
      Close();
    }
    _open = true;
    _animator.SetTrigger("Open");
  }

  public void Close() {
    _open = false;
    _animator.SetTrigger("Close");
  }

   public bool IsOpening() {
     return _animator.GetCurrentAnimatorStateInfo(0).IsName("speech-bubble-talking");
   }
}
