/*
 * Drives one medal cell: labels for level and count, sprites for lock, state, icon, mask and the
 * time-limit and discount badges, the select button's frame, and a centred icon-and-text price.
 * Callers set each part separately and in any order. The time-limit badge is shared by
 * ShowTimeLimitImage and ShowLeftCount, which write different text into its label, so whichever
 * runs last decides what it reads. Awake hides that badge and the left-count group so a cell
 * starts plain.
 */
using UnityEngine;

public class Hola_MedalDataUI : MonoBehaviour 
{
	public TUILabel m_levelText = null;
	
	public TUILabel m_countText = null;
	
	public TUILabel m_durationText = null;

	public TUIMeshSprite m_lockImage = null;
	
	public TUIMeshSprite m_stateImage = null;
	
	public TUIMeshSprite m_iconImage = null;

	public TUIMeshSprite m_maskImage = null;
	
	public TUIMeshSprite m_timeLimitImage = null;
	
	public TUIMeshSprite m_discountImage = null;
	
	public TUIButtonSelect m_selectButton = null;
	
	public Halo_IconAndStringCenter  m_IconAndStringCenter = null;

	public TUILabel m_LeftCount = null ;

	private string m_icon;

	private void Awake()
	{
		// Both start hidden; only ShowTimeLimitImage or ShowLeftCount turns them back on.
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_timeLimitImage.gameObject, false);		
		m_LeftCount.transform.parent.gameObject.SetActive(false);
	}

	private void Start() 
	{
	
	}

	private void Update() 
	{
	
	}

	public void SetLevelText(string level)
	{
		CommonModule_TUIMisc.SetLabel(m_levelText, level);
	}

	public void SetCountText(string count)
	{
		CommonModule_TUIMisc.SetLabel(m_countText, count);
	}

	public void ShowLock(bool show)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, show);
		// The mask is hidden whatever show is. The frame sprite changes only when locking, so
		// ShowLock(false) leaves it as it is until SetStateImage(STATE_UNLOCK) resets it.
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_maskImage.gameObject, false);

		if (show) {
			CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(),"huisekuang");
		} 
	}

	public void SetStateImage(Hola_UIDataCenter.CommonState state)
	{
		if (state == Hola_UIDataCenter.CommonState.STATE_LOCK) 
		{
			CommonModule_TUIMisc.SetImage(m_stateImage, "LOCKED");
			// A locked medal keeps its level text visible, tinted red; the owned, equipped and
			// unlocked states clear it instead.
			m_levelText.Color = new Color(0.90196078431372549019607843137255f,0.13333333333333333333333333333333f,0.13333333333333333333333333333333f);
		}
        else if (state == Hola_UIDataCenter.CommonState.STATE_OWN) 
		{
			CommonModule_TUIMisc.SetImage(m_stateImage, "OWNED");
			SetLevelText(string.Empty);
		}
        else if (state == Hola_UIDataCenter.CommonState.STATE_EQUIP) 
		{
			CommonModule_TUIMisc.SetImage(m_stateImage, "EQUIPPED");
			SetLevelText(string.Empty);
		}
        else if (state == Hola_UIDataCenter.CommonState.STATE_UNLOCK)
        {
			SetLevelText(string.Empty);
			CommonModule_TUIMisc.SetImage(m_stateImage, string.Empty);
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_lockImage.gameObject, false);

			// Restores the frame sprite that ShowLock(true) replaced.
			CommonModule_TUIMisc.SetImage(m_selectButton.m_NormalObj.GetComponent<TUIMeshSprite>(),"danyuankuang-putong");
		}
	}

	public void SetIconImage(string image)
	{
		CommonModule_TUIMisc.SetImage(m_iconImage, image);
		m_icon = image;
	}

	public void SetCrystal(int gold, int crystal)
	{
		// Gold wins over crystal: with gold 50 and crystal 2 only "X 50" shows, and with both zero
		// the price is blanked. Reset runs before every set.
		if (gold > 0 || crystal > 0) 
		{
			if (gold > 0) 
			{
                m_IconAndStringCenter.Reset();
				m_IconAndStringCenter.SetIconAndString("JB", "X " + gold.ToString());
			}  else 
			{
                m_IconAndStringCenter.Reset();
				m_IconAndStringCenter.SetIconAndString("SJ", "X " + crystal.ToString());
			}
		}  else 
		{
                          m_IconAndStringCenter.Reset();
			m_IconAndStringCenter.SetIconAndString(string.Empty, string.Empty);
		}

	}

	public void ShowTimeLimitImage(bool bShow)
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively(m_timeLimitImage.gameObject, bShow);

		// The label is looked up by child name on each call, so the badge must keep a child with
		// that name. The text is written only when it differs.
		TUILabel temp = m_timeLimitImage.transform.Find("Label_Bank_FreeContent").GetComponent<TUILabel>();
		if (temp.Text!="Limit\nTime")
		{
			temp.Text = "Limit\nTime";
		}
	}

	public void ShowDiscountImage(bool isShow, string text)
	{
		m_discountImage.gameObject.SetActive(isShow);

		if (isShow)
		{
			// The discount text goes into the badge's first child, which must carry a TUILabel.
			TUILabel temp = m_discountImage.transform.GetChild(0).GetComponent<TUILabel>();
			temp.Text = text;
		}
	}

	public void ShowLeftCount(bool isShow, int count)
	{
		if (isShow)
		{
			m_LeftCount.transform.parent.gameObject.SetActive(true) ;
			m_LeftCount.Text = count.ToString();

			// Showing a count also shows the time-limit badge with its own text. Hiding the count
			// leaves that badge as it is.
			CommonModule_TUIMisc.ShowGameObjectRecursively(m_timeLimitImage.gameObject, true);
			TUILabel temp = m_timeLimitImage.transform.Find("Label_Bank_FreeContent").GetComponent<TUILabel>();			
			if ( temp.Text != "Limited" )
			{
				temp.Text = "Limited";
			}
		}
		else
		{
			m_LeftCount.transform.parent.gameObject.SetActive(false) ;
		}
	}


	public void SetDurationTime(int time)
	{
	}



}
