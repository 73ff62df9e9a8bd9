/*
 * Deactivates its GameObject once activeTime seconds have passed since the last Init; pooled
 * effects call Init again on reuse to restart the countdown.
 */
using UnityEngine;

public class DisactiveTimerScript : MonoBehaviour
{
    public float activeTime;
    protected float createdTime;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        createdTime = Time.time;
    }

    void Update()
    {
        if(Time.time - createdTime > activeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
