/*
 * Destroys its own GameObject once more than m_Life seconds have passed since Start.
 */
using UnityEngine;

public class TimerDestroyScript : MonoBehaviour
{
    public float m_Life;
    protected float m_StartTime;

    void Start()
    {
        m_StartTime = Time.time;
    }

    void Update()
    {
        if (Time.time - m_StartTime > m_Life)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
