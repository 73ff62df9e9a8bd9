/*
 * Runs one alpha tween at a time. FadeIn and FadeOut both go through Begin, which sets the
 * endpoints, restarts the clock and applies the start alpha at once. Update then steps the alpha
 * each frame and, when the tween ends, loads the stored scene if there is one.
 */
using UnityEngine;

namespace Hello.Base
{
    /// <summary>
    /// Screen fade on the NGUI widget or panel of this object: FadeIn clears it, FadeOut covers
    /// the screen and then loads the given scene.
    /// </summary>
    public class UIFadeEx : MonoBehaviour
    {
        public float m_Duration = 0.5f;

        private float m_From;
        private float m_To;
        /// <summary>
        /// A negative value means idle, so Update does nothing until Begin sets it to zero.
        /// </summary>
        private float m_Time = -1.0f;
        private string m_Scene;

        public void FadeIn()
        {
            Begin(1.0f, 0.0f, null);
        }

        public void FadeOut(string scene)
        {
            Begin(0.0f, 1.0f, scene);
        }

        private void Begin(float from, float to, string scene)
        {
            m_From = from;
            m_To = to;
            m_Scene = scene;
            m_Time = 0.0f;
            SetAlpha(from);
        }

        void Update()
        {
            if (m_Time < 0.0f)
            {
                return;
            }
            m_Time += Time.deltaTime;
            // With m_Duration 0.5, after 0.25 s t is 0.5, so FadeOut gives alpha 0.5; a zero or
            // negative duration jumps straight to the end.
            float t = m_Duration > 0.0f ? Mathf.Clamp01(m_Time / m_Duration) : 1.0f;
            SetAlpha(Mathf.Lerp(m_From, m_To, t));
            if (t >= 1.0f)
            {
                m_Time = -1.0f;
                if (!string.IsNullOrEmpty(m_Scene))
                {
                    Application.LoadLevel(m_Scene);
                }
            }
        }

        private void SetAlpha(float alpha)
        {
            // Without a UIRect no alpha is set, but the timing and the scene load still run.
            UIRect rect = GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = alpha;
            }
        }
    }
}
