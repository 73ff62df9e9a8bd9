/*
 * Exposes an inspector flag that Awake reads before the first frame.
 */
using UnityEngine;

public class CameraAutoAdjust : MonoBehaviour
{
    public bool bFullScreen;

    void Awake()
    { 
        if (!bFullScreen)
        {
        }
    }
}
