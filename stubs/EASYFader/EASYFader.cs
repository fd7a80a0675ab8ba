// Stand-in for the EASYFader fade script (asset-store plug-in, not rebuilt): moves value over fadeTime seconds and calls the completion callback when a fade ends.
using System;
using UnityEngine;

/// <summary>
/// value 1 means the screen is covered, 0 clear: DoFadeOut runs value toward 1, DoFadeIn toward 0,
/// each from wherever value is. The engine calls Update only while the component is enabled.
/// </summary>
public class EASYFader : MonoBehaviour
{
    public float value;
    public float fadeTime = 0.5f;

    // +1 while fading out, -1 while fading in, 0 when idle.
    private int _direction;
    private Action _onFadeInComplete;
    private Action _onFadeOutComplete;

    public void DoFadeIn()
    {
        _direction = -1;
    }

    public void DoFadeOut()
    {
        _direction = 1;
    }

    public void OnFadeInComplete(Action callback)
    {
        _onFadeInComplete = callback;
    }

    public void OnFadeOutComplete(Action callback)
    {
        _onFadeOutComplete = callback;
    }

    private void Update()
    {
        if (_direction == 0)
            return;

        float step = fadeTime > 0f ? Time.deltaTime / fadeTime : 1f;
        float target = _direction > 0 ? 1f : 0f;
        if (_direction > 0)
            value = Math.Min(value + step, target);
        else
            value = Math.Max(value - step, target);

        if (value != target)
            return;

        // Cleared before the callback so a fade started from inside it is kept.
        Action callback = _direction > 0 ? _onFadeOutComplete : _onFadeInComplete;
        _direction = 0;
        if (callback != null)
            callback();
    }
}
