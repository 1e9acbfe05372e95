/*
 * Pulses a Light between its initial intensity and _targetIntensity, each half taking
 * _glowDuration, while the object is active, using the shared lerp helper coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlowingLightBehavior : MonoBehaviour
{
    [SerializeField] private float _targetIntensity;
    [SerializeField] private float _glowDuration;
    [SerializeField] private float _lerpResolution = 0.2f;
    [SerializeField] private Light _light;

    private float _startingIntensity;

    void Start()
    {
        StartCoroutine(RunGlow());
    }

    private IEnumerator RunGlow()
    {
        // The starting intensity is captured once so that every cycle returns to the same base.
        _startingIntensity = _light.intensity;
        while (gameObject.activeSelf)
        {
            yield return CoroutineRunner.LerpFloat(_glowDuration, _startingIntensity, _targetIntensity,
                (float lerped) =>
                {
                    _light.intensity = lerped;
                }, _lerpResolution);

            yield return CoroutineRunner.LerpFloat(_glowDuration, _targetIntensity, _startingIntensity,
                (float lerped) =>
                {
                    _light.intensity = lerped;
                }, _lerpResolution);
        }
    }

    private void OnDestroy()
    {
    }
}
