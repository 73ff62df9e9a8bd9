/*
 * Bobs an icon up and down forever: from its starting local y it eases up by yOffset and then
 * back, each leg taking time seconds, and each leg's iTween completion callback starts the other
 * leg.
 */
using UnityEngine;

public class UINoticeIconAnim : MonoBehaviour
{
    private float m_stage1TargetY;
    private float m_stage2TargetY;
    public float yOffset = 4.0f;
    public float time = 0.5f;
    
    private void Start()
    {
        // Both targets are fixed in Start, so later changes to yOffset or to the position don't
        // shift the bob.
        m_stage1TargetY = this.transform.localPosition.y + yOffset;
        m_stage2TargetY = this.transform.localPosition.y;
        StartStage1();
    }

    private void Update()
    {
        
    }

    private void StartStage1()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", m_stage1TargetY, "time", time, "isLocal", true, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "EndStage1", "oncompletetarget", this.gameObject));
    }

    private void EndStage1()
    {
        StartStage2();
    }

    private void StartStage2()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("y", m_stage2TargetY, "time", time, "isLocal", true, "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "EndStage2", "oncompletetarget", this.gameObject));
    }

    private void EndStage2()
    {
        StartStage1();
    }
}
