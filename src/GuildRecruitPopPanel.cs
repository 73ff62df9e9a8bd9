/*
 * A recruit setup popup where the player picks a day count from 1 to 99 and sees its cost, which
 * is 100 per day. Init resets the choice, and RecruitDays and RecruitSpend expose the result to
 * the caller.
 */
using UnityEngine;

public class GuildRecruitPopPanel : MonoBehaviour 
{
	public UIImageButton mCreateBtn = null;		
	public UIImageButton mCancelBtn = null;
	
	public const int MinDayCount = 1;
	public const int MaxDayCount = 99;
	
	public UILabel mLabelRecruitDays;
	public UILabel mLabelSpend;
		
	int mRecruitSpendValue;
	int mRecruitDaysValue = MinDayCount;	
	
	public int RecruitDays
	{
		get { return mRecruitDaysValue; }
	}
	
	public int RecruitSpend
	{
		get { return mRecruitSpendValue; }
	}
	
	public void Init()
	{
		mRecruitDaysValue = 1;	
		mRecruitSpendValue = GetSpend(mRecruitDaysValue);		
		UpdateData();
	}
	
	/// <summary>
	/// Steps the days, clamps them and recomputes the cost. At 99, increasing gives 100, clamps
	/// back to 99 and shows a cost of 9900.
	/// </summary>
	public void OnClickRecruitDaysIncrease()
	{
		mRecruitDaysValue ++;
		
		mRecruitDaysValue = Mathf.Clamp(mRecruitDaysValue, MinDayCount, MaxDayCount);
		mRecruitSpendValue = GetSpend(mRecruitDaysValue);
		UpdateData();
	}
	
	public void OnClickRecruitDaysDecrease()
	{
		mRecruitDaysValue --;
		
		mRecruitDaysValue = Mathf.Clamp(mRecruitDaysValue, MinDayCount, MaxDayCount);
		mRecruitSpendValue = GetSpend(mRecruitDaysValue);
		UpdateData();
	}
	
	/// <summary>
	/// The cost grows linearly with the days: 5 days cost 500.
	/// </summary>
	int GetSpend(int days)
	{
		int spend = days * 100;
		
		return spend;
	}
	
	void UpdateData()
	{				
		mLabelRecruitDays.text = mRecruitDaysValue.ToString();
		mLabelSpend.text = mRecruitSpendValue.ToString();
	}
}
