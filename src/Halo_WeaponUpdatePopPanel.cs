/*
 * Drives a weapon upgrade popup. Update spins the two background sprites in opposite directions
 * every frame. ShowUp only opens the panel and starts the star animations. SetUpdateData does the
 * same, then fills the title, description, property lines, icon, icon background and star row from
 * one WeaponUpdate record.
 */
using UnityEngine;

public class Halo_WeaponUpdatePopPanel : CommonModule_PopPanel {
	public TUILabel				m_descText;
	public TUILabel				m_titleText;
	public TUILabel				m_propertiesText;
	public TUIMeshSprite		m_iconImage;
	public TUIMeshSprite		m_iconBgImage;
	public TUIMeshSprite		m_bgInsideImage;
	public TUIMeshSprite		m_bgOutsideImage;
	public GameObject[]			m_starGameObject;
	public TUIMeshSprite[]      m_starImage;
	public TUIButtonClick		m_okButton;
	public TUIButtonClick		m_cancelButton;
	public TUIMeshSprite		m_BlockMesh;

	void Awake()
	{
		//设置音效
		if (m_okButton != null)
		{
			m_okButton.SetClickAudio("UI_update");
		}
	}

	void Update()
	{
		SetRotate(m_bgInsideImage, true);
		SetRotate(m_bgOutsideImage, false);
	}

	void StartStarAnim()
	{
		for (int i = 0; i < m_starGameObject.Length; i++)
		{
			CommonModule_CommonAnimation ani = m_starGameObject[i].GetComponent<CommonModule_CommonAnimation>();
			if (ani != null)
			{
				// Each star gets its own random first argument between 0.7 and 1. The coroutine
				// runs on this panel, not on the star's animation component.
				StartCoroutine(ani.ScaleAnimation(m_starGameObject[i], Random.Range(0.7f, 1f), 0.05f, 1f, 1f, 0.05f, true));
			}
		}
	}

	void StopStarAnim()
	{
		for (int i = 0; i < m_starGameObject.Length; i++)
		{
			CommonModule_CommonAnimation ani = m_starGameObject[i].GetComponent<CommonModule_CommonAnimation>();
			ani.StopAllCoroutines();
		}
	}

	void SetRotate(TUIMeshSprite image, bool positive)
	{
		Vector3 angle = image.transform.eulerAngles;
		// Turns at 90 degrees per second, scaled by frame time. For example, a 0.02 s frame moves
		// the sprite 1.8 degrees. The inside sprite's z decreases and the outside sprite's z
		// increases.
		angle.z -= (90.0f)*(positive ? Time.deltaTime : -Time.deltaTime);
		image.transform.transform.eulerAngles = angle;
	}
	
	//显示升星界面
	public void ShowUp()
	{
		Open();
		StartStarAnim();
	}

	public void SetUpdateData(Hola_UIDataCenter.WeaponUpdate update)
	{
		Open();
		StartStarAnim();

		//设置描述
		CommonModule_TUIMisc.SetLabel(m_descText, update.description);

		//设置标题
		CommonModule_TUIMisc.SetLabel(m_titleText, update.title);
		
		//设置属性
		string stringProperties = string.Empty;
		// Each non-empty value becomes its own line, with a trailing newline. For example, value1
		// "A" and value3 "B" give "A\nB\n", and the empty values leave no blank line.
		if (update.value1 != string.Empty)
		{
			stringProperties += update.value1 + "\n";
		}
		if (update.value2 != string.Empty)
		{
			stringProperties += update.value2 + "\n";
		}
		if (update.value3 != string.Empty)
		{
			stringProperties += update.value3 + "\n";
		}
		if (update.value4 != string.Empty)
		{
			stringProperties += update.value4 + "\n";
		}
		if (update.value5 != string.Empty)
		{
			stringProperties += update.value5 + "\n";
		}

		CommonModule_TUIMisc.SetLabel(m_propertiesText, stringProperties);
			
		//设置图标和底图,颜色,偏移值
		CommonModule_TUIMisc.SetImage(m_iconImage, update.icon);
		CommonModule_TUIMisc.SetImage(m_iconBgImage, update.iconBg);
		CommonModule_TUIMisc.SetImageColor(m_iconImage, update.iconAndBgColor);
		CommonModule_TUIMisc.SetImageColor(m_iconBgImage, update.iconAndBgColor);
		// Only x and y come from the offset. The current z of the background is kept.
		m_iconBgImage.transform.localPosition = new Vector3(update.iconBgOffset.x, update.iconBgOffset.y, m_iconBgImage.transform.localPosition.z);

		//设置星星
		if (m_starImage.Length > 0)
		{
			for (int i = 0; i < m_starImage.Length; i++)
			{
				if (m_starImage[i] != null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_starImage[i].gameObject, false);
				}
			}

			// Shows the first level stars, which were all hidden just above. For example, level 3
			// shows indices 0, 1 and 2. A level of 0 or less shows none.
			for (int i = 1; i <= update.level; i++)
			{
				if (m_starImage[i - 1] != null)
				{
					CommonModule_TUIMisc.ShowGameObjectRecursively(m_starImage[i - 1].gameObject, true);
				}
			}
		}
	}
}
