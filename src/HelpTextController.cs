/*
 * Slides a line of help text from the right anchor to the left anchor over a given time, then
 * clears it and puts it back at the right anchor.
 */
using System.Collections;
using UnityEngine;

public class HelpTextController : MonoBehaviour {
    [SerializeField]
    private TextMesh _text;

    [SerializeField]
    private Transform _left;

    [SerializeField]
    private Transform _right;

    private Coroutine _showHelpText;

    public void ShowHelpText(string text, float duration)
    {
        // A new request clears the old text and stops any running slide, so only the latest text
        // is ever shown.
        ResetHelpText();
        if (_showHelpText != null)
        {
            StopCoroutine(_showHelpText);
        }
        _showHelpText = StartCoroutine(ShowHelpTextImpl(text, duration));
    }

    private void ResetHelpText()
    {
        _text.text = string.Empty;
        _text.transform.position = _right.position;
    }

    private IEnumerator ShowHelpTextImpl(string text, float duration)
    {
        _text.text = text;
        yield return CoroutineRunner.LerpTime(duration, percentDone =>
        {
            _text.transform.position = Vector3.Lerp(_right.position, _left.position, percentDone);
        }, 0.01f);
        ResetHelpText();
    }
}
