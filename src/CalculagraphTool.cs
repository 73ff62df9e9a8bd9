/*
 * Declares two callback signatures: one with no parameters and one taking a float time.
 */
using UnityEngine;

// 计时器的回调方法
public delegate void Calculagraph_CallBack();
public delegate void Calculagraph_CallBackUp(float time);
