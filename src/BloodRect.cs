/*
 * Keeps a health bar turned toward the main camera and scales its child bar's width by the clamped
 * percentage.
 */
using UnityEngine;

public class BloodRect : MonoBehaviour 
{
    Transform m_RedBar;
    float m_BloodRectPercent = 1.0f;
	void Start () 
    {
        m_RedBar = transform.Find("blood_01");
	}
	
    void Update () 
    {
        transform.LookAt(Camera.main.transform.position, Vector3.up);

        m_RedBar.localScale = new Vector3(1.0f * m_BloodRectPercent, 1.0f, 1.0f);
	}

    public void SetBloodPercent(float percent)
    {
        if (percent > 1.0f)
        {
        }
        // Clamping keeps the width in 0..1, so 1.5 gives a full bar.
        m_BloodRectPercent = Mathf.Clamp01(percent);
    }
}
