/*
 * ViewInterpolation keeps up to 15 recent touch samples and recycles their objects through a pool
 * queue. Smooth averages the newest samples over 0.1 seconds, weighting newer ones more.
 * RenderToTextureSetting points the attached camera at a new render texture of TextureSize.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ViewInterpolation
{
    private const int MAX_CAPACITY = 15;
    private const float INTERPOLATION_TIME = 0.1f;

    private Queue<TouchInfo> buffer = new Queue<TouchInfo>();
    private List<TouchInfo> touchInfoList = new List<TouchInfo>();

    private class TouchInfo
    {
        public Vector2 delta;
        public float deltaTime;
    }

    public ViewInterpolation()
    {
        touchInfoList.Capacity = MAX_CAPACITY;
        for (int i = 0; i < MAX_CAPACITY; ++i)
        {
            buffer.Enqueue(new TouchInfo());
        }
    }

    public void OnTouched(Vector2 delta, float deltaTime)
    {
        // Consecutive zero-delta samples merge into the last entry by adding their time, so
        // holding still does not fill the list.
        if (delta.sqrMagnitude <= float.Epsilon && touchInfoList.Count > 0 
            && touchInfoList[touchInfoList.Count - 1].delta.sqrMagnitude <= float.Epsilon)
        {
            touchInfoList[touchInfoList.Count - 1].deltaTime += deltaTime;
            return;
        }
        // When all 15 pooled objects are in use, the oldest sample is recycled for the new one.
        if (buffer.Count == 0)
        {
            buffer.Enqueue(touchInfoList[0]);
            touchInfoList.RemoveAt(0);
        }
        TouchInfo ti = buffer.Dequeue();
        ti.delta = delta;
        ti.deltaTime = deltaTime;
        touchInfoList.Add(ti);
    }

    public void Reset()
    {
        // Reset discards the old objects and refills the pool with 15 new ones.
        buffer.Clear();
        touchInfoList.Clear();
        touchInfoList.Capacity = MAX_CAPACITY;
        for (int i = 0; i < MAX_CAPACITY; ++i)
        {
            buffer.Enqueue(new TouchInfo());
        }
    }

    public Vector2 Smooth()
    {
        Vector2 sum = Vector2.zero;
        float remainTime = INTERPOLATION_TIME;
        float weightedTime = 0f;

        float durationTime = 0f;
        for (int i = touchInfoList.Count - 1; i >= 0; --i)
        {
            // The weight is remaining time times sample duration, and the remaining time shrinks
            // with each older sample. For example, a newest sample with dt 0.02 weighs 0.1×0.02 =
            // 0.002. The next one weighs 0.08×0.02 = 0.0016.
            float decayedTime = remainTime * touchInfoList[i].deltaTime;
            sum += (touchInfoList[i].delta * decayedTime);
            weightedTime += decayedTime;
            remainTime -= touchInfoList[i].deltaTime;

            durationTime += touchInfoList[i].deltaTime;
            // The loop stops once the samples read cover 0.1 seconds.
            if (durationTime >= INTERPOLATION_TIME || remainTime < 0.001f)
            {
                break;
            }
        }
        // An empty list, or samples with zero duration, yields zero instead of dividing by zero.
        if (weightedTime <= float.Epsilon)
        {
            return Vector2.zero;
        }
        return sum / weightedTime;
    }
}

public class RenderToTextureSetting : MonoBehaviour
{
    Camera m_camera;

    public RenderTexture rt;
    public Vector2 TextureSize = new Vector2(256, 256);

    void Awake()
    {
        m_camera = gameObject.GetComponent<Camera>();
        if (m_camera == null)
        {
            // Without a Camera component no texture is created and rt keeps its current value.
            return;
        }

        // The 16-bit ARGB1555 format is used where the device supports it; otherwise the default
        // format is used.
        RenderTextureFormat tf = RenderTextureFormat.ARGB1555;
        if (!SystemInfo.SupportsRenderTextureFormat(tf))
        {
            tf = RenderTextureFormat.Default;
        }

        // The size is floored to whole pixels, and the texture gets a 24-bit depth buffer.
        rt = new RenderTexture(Mathf.FloorToInt(TextureSize.x), Mathf.FloorToInt(TextureSize.y), 24, tf);
        m_camera.targetTexture = rt;

        // The camera aspect is set to the texture's width over height, so the image is not
        // stretched.
        m_camera.aspect = (float)rt.width / rt.height;
    }
}
