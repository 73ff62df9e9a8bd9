/*
 * Holds the yes/no buttons and two labels of a prompt panel; SetParam writes the given gold count
 * and description into those labels.
 */
using BrariVex;
using UnityEngine;

/// <summary>
/// 节日转盘没有圣诞金币时的提示界面
/// </summary>
public class ChristmasInsufficientLotteryPanel : MonoBehaviour
{
    public UIImageButton mBtnYes;
    public UIImageButton mBtnNo;
    /// <summary>
    /// 说明文字
    /// </summary>
    public UILabel mDesc;
    public UILabel mGoldCount;

    public void SetParam(string goldCount, string desc)
    {
        mGoldCount.text = goldCount;
        mDesc.text = desc;
    }
}
