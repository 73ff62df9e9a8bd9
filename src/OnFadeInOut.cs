/*
 * Callback signatures for fading in, fading out and frame brightness extremes.
 */
using UnityEngine;

public delegate void OnFadeIn();
public delegate void OnFadeOut();
public delegate void OnFrameBrightnessMax();
public delegate void OnFrameBrightnessMin();
