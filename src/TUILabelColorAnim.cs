/*
 * Swings a TUILabel's color toward mEndColor and back toward mStartColor, reversing only when the
 * eased color exactly equals its current target.
 */
using UnityEngine;

public class TUILabelColorAnim : MonoBehaviour
{
    public Color mStartColor;
    public Color mEndColor;

    /// <summary>
    /// Starts as default clear black, so the first pass eases from there rather than from
    /// mStartColor.
    /// </summary>
    private Color mCurColor;
    private TUILabel mLabel;
    private bool mbFromToGo = true;

    // Use this for initialization
    void Start()
    {
        mbFromToGo = true;
        mLabel = this.gameObject.GetComponent<TUILabel>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mbFromToGo)
        {
            // With t = deltaTime * 10, each frame closes about 17% of the remaining gap at 60 fps.
            mCurColor = Color.Lerp(mCurColor,mEndColor, Time.deltaTime *10);
            if (mCurColor == mEndColor)
            {
                mbFromToGo = false;
            }
        }
        else
        {

            mCurColor = Color.Lerp(mCurColor, mStartColor, Time.deltaTime * 10);
            if (mCurColor == mStartColor)
            {
                mbFromToGo = true;
            }
        }

        mLabel.Color = mCurColor;
    }
}
