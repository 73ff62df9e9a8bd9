/*
 * Runs a pop-up that scales in, waits, slides up and closes itself. Show or SetDescription opens
 * the panel and starts a scale coroutine from CommonModule_CommonAnimation. When that animation
 * ends, a flag is set; Update then counts one second before starting a vertical move. When the
 * move ends, the panel closes and is put back at the position captured in Awake. SetParam only
 * fills the check icon and text; it does not open the panel.
 */
using UnityEngine;

public class Halo_GetAchivementPopPanel : CommonModule_PopPanel
{
    public UISprite	m_statusIcon;
    public UISprite m_statusIconBg;
    public UILabel	m_descText;

    /// <summary>
    /// Taken in Awake before any animation, so every cycle restores the panel to where it was
    /// placed in the scene.
    /// </summary>
    private Vector3 m_initialPosition;
    private float m_fTotalTime;
    /// <summary>
    /// Set true only by EndScaleAnimation; the flag gates the one-second wait in UpdateAnimation.
    /// </summary>
    private bool m_bIsPlayAnimation;

    void Awake()
    {
        m_initialPosition = transform.localPosition;
    }

    void Update()
    {
        UpdateAnimation();
    }

    /// <summary>
    /// Example: if the scale animation ends at t = 3.0, the flag counts frame deltas until the
    /// total passes 1.0 at about t = 4.0, then it clears itself so the move starts exactly once.
    /// </summary>
    private void UpdateAnimation()
    {
        if (m_bIsPlayAnimation)
        {
            m_fTotalTime += Time.deltaTime;
            if (m_fTotalTime > 1.0f)
            {
                m_fTotalTime = 0;
                m_bIsPlayAnimation = false;
                PlayMoveAnimation();
            }
        }
    }

    public void Show()
    {
        Open();
        PlayScaleAniamtion();
    }

    /// <summary>
    /// A completed entry shows the checked background and enables the tick icon; otherwise the dark
    /// background is shown with the tick hidden.
    /// </summary>
    public void SetParam(bool bCompleted, string desc)
    {
        if (bCompleted)
        {
            CommonModule_TUIMisc.SetImage(m_statusIconBg, "gouxuankuang1");
            m_statusIcon.enabled = true;
        }
        else
        {
            CommonModule_TUIMisc.SetImage(m_statusIconBg, "GOUXUANKUANG-AN");
            m_statusIcon.enabled = false;
        }

        CommonModule_TUIMisc.SetLabel(m_descText, desc);  
    }

    public void SetDescription(string text)
    {
        Open();
        CommonModule_TUIMisc.SetLabel(m_descText, text);
        PlayScaleAniamtion();
    }

    private void PlayScaleAniamtion()
    {
        CommonModule_CommonAnimation commonAnim = gameObject.GetComponent<CommonModule_CommonAnimation>();

        if (commonAnim != null)
        {
            StartCoroutine(commonAnim.ScaleAnimation(gameObject,
                                              0.6f,
                                              0.05f,
                                              1.0f,
                                              1.0f,
                                              1.0f));
            
            // If the object has no CommonModule_CommonAnimation, neither this nor the move runs,
            // so the panel stays open.
            commonAnim.AddEndAnimationEvent(EndScaleAnimation);
        }
    }

    private void PlayMoveAnimation()
    {
        CommonModule_CommonAnimation commonAnim = gameObject.GetComponent<CommonModule_CommonAnimation>();

        if (commonAnim != null)
        {
            StartCoroutine(commonAnim.LocalMoveAnimation(gameObject,
                                         0.6f,
                                         100.0f,
                                         CommonModule_TUIMisc.Arrangement.Vertical));
           
            // The move shifts the panel 100 units vertically over 0.6 s; its end event closes the
            // panel.
            commonAnim.AddEndAnimationEvent(EndMoveAnimation);
        }
    }

    private void EndMoveAnimation()
    {
        Close();
        // Resetting after Close lets the next Show start from the original spot rather than the
        // moved one.
        transform.localPosition = m_initialPosition;
    }

    private void EndScaleAnimation()
    {
        m_bIsPlayAnimation = true;
    }
}
