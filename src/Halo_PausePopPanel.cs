/*
 * Keeps the joystick sensitivity setting for the pause panel and shows the state of the sound and
 * music toggles. The saved value under the PlayerPrefs key "BattleSensitivity" is mapped onto the
 * slider's 0..1 range, between a minimum and maximum taken from MiscData. While the panel is open,
 * the value is read back from the slider every frame, and it is written to PlayerPrefs on Close.
 * The toggle buttons are the UIImageButton components whose normal sprite is "O" or "X". Their
 * sprites are swapped to match UISaveData.
 */
using UnityEngine;
using System.Collections;
using BrariVex;

public class Halo_PausePopPanel : CommonModule_PopPanel
{
	public UIImageButton m_soundButton;
	public UIImageButton m_musicButton;
	
	public UISlider m_SensitivitySlider;
	
	/// <summary>
	/// Set by Open and checked in Update and Close, so the slider only drives the value, and the
	/// value is only saved, once the panel has been opened.
	/// </summary>
	private bool m_bOpened = false;

	private float m_fSensitivityPercent = 1.0f;
	private float minSensitivityPercent = 0.25f;
	private float maxSensitivityPercent = 3.0f;
	private UIImageButton soundOn;
	private UIImageButton musicOn;

	// Use this for initialization
	private void Awake () 
	{
		minSensitivityPercent = MiscData.JoystickSensPercentMin;
		maxSensitivityPercent = MiscData.JoystickSensPercentMax;
		// 默认加载上次的设置同时显示
		m_fSensitivityPercent = PlayerPrefs.GetFloat("BattleSensitivity", 1.0f);
		
		// A button object can carry several UIImageButton components. The one whose sprite is "O"
		// or "X" is kept as the toggle whose images SetSoundButton and SetMusicButton replace.
		UIImageButton[] buttons = m_soundButton.gameObject.GetComponents<UIImageButton>();
		foreach(UIImageButton b in buttons){
			if(b.normalSprite.Equals("O") || b.normalSprite.Equals("X")){
				soundOn = b;
				break;
			}
		}
		buttons = m_musicButton.gameObject.GetComponents<UIImageButton>();
		foreach(UIImageButton b in buttons){
			if(b.normalSprite.Equals("O") || b.normalSprite.Equals("X")){
				musicOn = b;
				break;
			}
		}
	}
	
	IEnumerator Start () 
	{
		// Waits one frame before moving the slider.
		yield return 0;
		m_fSensitivityPercent = PlayerPrefs.GetFloat("BattleSensitivity", 1.0f);
		// Maps the percent onto 0..1. With min 0.25 and max 3.0, a saved 1.0 gives (1.0 - 0.25) /
		// 2.75 ≈ 0.273.
		m_SensitivitySlider.value = (m_fSensitivityPercent - minSensitivityPercent) / (maxSensitivityPercent - minSensitivityPercent);
	}

	private void Update()
	{
		if(!m_bOpened)
		{
			return;
		}
	 
		// Inverse of the mapping in Start. A slider value of 0.273 with the same range gives 2.75
		// * 0.273 + 0.25 ≈ 1.0.
		m_fSensitivityPercent = (maxSensitivityPercent - minSensitivityPercent) * m_SensitivitySlider.value + minSensitivityPercent;
	}
	
	public override void Open()
	{
		base.Open();
		
		if (OpenClikPlugin.IsAdReady ()) {
			OpenClikPlugin.Show (false);
		}

		m_bOpened = true;
		m_fSensitivityPercent = PlayerPrefs.GetFloat("BattleSensitivity", 1.0f);
	}

	public override void Close()
	{
        // Restores normal time speed only when no play mode is active.
        if(GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.None)
		{
			Time.timeScale = 1;
		}
		base.Close();

		OpenClikPlugin.Hide ();
		if (m_bOpened) {
			// Saves only after an Open, so a Close called before any Open writes nothing.
			PlayerPrefs.SetFloat ("BattleSensitivity", m_fSensitivityPercent);
		}
	}
	
	public void SetSensitivityInfo()
	{
		m_fSensitivityPercent = PlayerPrefs.GetFloat("BattleSensitivity", 1.0f);		
	}
	
	
	public void SetSoundButton()
	{
		if(UISaveData.Instance().IsSoundOn)
		{
            CommonModule_TUIMisc.SetButtonImage(soundOn, "O", "O-1");
		}
		else
		{
            CommonModule_TUIMisc.SetButtonImage(soundOn, "X", "X-1");
		}
	}
	
	public void SetMusicButton()
	{
		if(UISaveData.Instance().IsMusicOn)
		{
            CommonModule_TUIMisc.SetButtonImage(musicOn, "O", "O-1");
		}
		else
		{
            CommonModule_TUIMisc.SetButtonImage(musicOn, "X", "X-1");
		}
	}

	public void SetTaskInfo(Hola_UIDataCenter.EndInfo info)
	{
	}
}
