using UnityEngine;

/// <summary>
/// Picks how many days of shield to buy for the guild; each day costs CrystalPerDay. GuildTaskUI
/// reads mCurDays and mSpendCrystal when the purchase is confirmed.
/// </summary>
public class BuyGuildShieldPanel : MonoBehaviour
{
    public const int MinDays = 1;
    public const int MaxDays = 7;
    public const int CrystalPerDay = 50;

    public UILabel mLabelDays;
    public UILabel mLabelSpend;

    public int mCurDays = MinDays;
    public int mSpendCrystal = MinDays * CrystalPerDay;

    void OnEnable()
    {
        SetDays(MinDays);
    }

    public void OnClickDaysIncrease() { SetDays(mCurDays + 1); }

    public void OnClickDaysDecrease() { SetDays(mCurDays - 1); }

    public void OnClickCloseButton()
    {
        gameObject.SetActive(false);
    }

    private void SetDays(int days)
    {
        mCurDays = Mathf.Clamp(days, MinDays, MaxDays);
        mSpendCrystal = mCurDays * CrystalPerDay;
        mLabelDays.text = mCurDays.ToString();
        mLabelSpend.text = mSpendCrystal.ToString();
    }
}
