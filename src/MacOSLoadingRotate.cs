/*
 * Spins this object in fixed steps like a loading indicator: elapsed frame time is added up, and
 * once it passes a twelfth of a second the Z angle drops by 30 degrees and the timer restarts, so
 * twelve steps make a full turn in at least a second.
 */
using UnityEngine;

public class MacOSLoadingRotate : MonoBehaviour {

    private float m_fTotalTime = 0;

    private float mCurZRotation = 360;

    void Update() {
        mCurZRotation -= (1 / Time.deltaTime);
        if (Mathf.Abs(mCurZRotation) < 1) {
            mCurZRotation = 360;
        }
        m_fTotalTime += Time.deltaTime;
        if (m_fTotalTime > (1 / 12f)) {
            Vector3 rot = transform.eulerAngles;
            rot.z -= 30f;
            m_fTotalTime = 0;
            transform.eulerAngles = rot;
        }
    }

    /// <summary>
    /// Enabling and disabling both reset the counters, so each showing starts with a full 1/12 s
    /// wait before the first step.
    /// </summary>
    void OnEnable() {
        mCurZRotation = 360;
        m_fTotalTime = 0;
    }

    void OnDisable() {
        mCurZRotation = 360;
        m_fTotalTime = 0;
    }
}
