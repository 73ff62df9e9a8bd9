/*
 * Loading screen shown between scenes. Awake fades it in and keeps it alive across loads. Start
 * chooses tips and a background from the static m_NextSceneName, then starts LoadNextScene, which
 * must follow ChooseMap because it reads needPreloading. After m_GCWaitTime, listed maps load
 * through the "Game" scene, and any other non-empty name loads directly. The screen then unloads
 * assets and fades out, and FadeOutOver clears the name and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class LoadingUI : MonoBehaviour {

	public TUIFade m_Fade;
	public TUIMeshSprite Image1;
	public TUILabel m_LoadingTips;
	/// <summary>
	/// Seconds from Start before any load begins.
	/// </summary>
	public float m_GCWaitTime = 1.5f;
	
	/// <summary>
	/// Static, so it is set before this screen loads. FadeOutOver clears it, so each load needs it
	/// set again.
	/// </summary>
	public static string m_NextSceneName = string.Empty;
	
	// Use this for initialization
	void Awake () {
		VOID_FUNCTION_0PARAM FadeInCallBack = new VOID_FUNCTION_0PARAM( FadeInOver );
		m_Fade.OnFadeInCallback = FadeInCallBack;
		m_Fade.fadeInTime = 0.5f;
		m_Fade.FadeIn();
		
		// Make the game object DontDestroyOnLoad
		DontDestroyOnLoad( gameObject );
	}
	
	void Start()
	{
		ChooseMap();
		Resources.UnloadUnusedAssets();
		StartCoroutine( LoadNextScene() );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void FadeInOver ()
	{
					
	}
	void FadeOutOver ()
	{
		// Runs only when the 1 s fade-out ends.
		m_NextSceneName = string.Empty;
		Destroy( this.gameObject );
	}
	
	IEnumerator LoadNextScene() 
	{
		yield return new WaitForSeconds(m_GCWaitTime);
		// The "Game" scene gets the map name through GameLoad.gameSceneName; this branch moves on
		// without waiting for the load.
		if( needPreloading )
		{
			GameLoad.gameSceneName = m_NextSceneName;
			AsyncOperation asyncRes = Application.LoadLevelAsync("Game");
		}
		else if( !string.IsNullOrEmpty(m_NextSceneName) )
		{
			AsyncOperation asyncRes = Application.LoadLevelAsync(m_NextSceneName);
			// An empty name loads nothing here, yet the screen still fades out and destroys
			// itself.
			yield return asyncRes;
		}
		
		// 资源卸载
		Resources.UnloadUnusedAssets();

		// Preloaded resources are unloaded only after a direct load.
		if( !needPreloading )
		{
			GameResourcePreloading.Unload();
		}

		VOID_FUNCTION_0PARAM FadeInCallBack = new VOID_FUNCTION_0PARAM( FadeOutOver );
		m_Fade.OnFadeOutCallback = FadeInCallBack;
		m_Fade.fadeOutTime = 1.0f;
		m_Fade.FadeOut();
		
	}

	/// <summary>
	/// True unless ChooseMap finds an unlisted scene.
	/// </summary>
	bool needPreloading = true;
	void ChooseMap()
	{
		// 加载显示的tips
		m_LoadingTips.Text = BrariVex.ConfigManager.Instance().GetDataConfig().GetRandomLoadingTips();

		// 加载地图背景图
		needPreloading = true;
		// Each listed map scene gets a fixed background and keeps preloading on.
		if( m_NextSceneName == "BrariVex_Map010_Net" || 
			m_NextSceneName == "BrariVex_Map010_Net_ModeKOH" )
		{
			Image1.texture = "loading_a";
		}
		else if( m_NextSceneName == "BrariVex_Map011_Net" || 
		        m_NextSceneName == "BrariVex_Map011_Net_ModeKOH" )
		{
			Image1.texture = "loading_c";
		}
		else if( m_NextSceneName == "BrariVex_Map012_Net" )
		{
			Image1.texture = "loading_b";
		}
		else if( m_NextSceneName == "BrariVex_Map013_Net" ||
		        m_NextSceneName == "BrariVex_Map013_Net_ModeKOH" )
		{
			Image1.texture = "loading_e";
		}
		else if( m_NextSceneName == "BrariVex_Map014_Net" )
		{
			Image1.texture = "loading_f";
		}
		else if( m_NextSceneName == "BrariVex_Map015_Net_ModeBOMB" ||
				m_NextSceneName == "BrariVex_Map016_Net_ModeBOMB"  ||
				m_NextSceneName == "BrariVex_Map017_Net_ModeBOMB" )
		{
			Image1.texture = "loading_g";
		}
		else if( m_NextSceneName == "BrariVex_Map_Train" )
		{
			Image1.texture = "loading_d";
		}
		else if( m_NextSceneName == "BrariVex_Map_Learn" )
		{
			Image1.texture = "loading_d";
		}
		else if( m_NextSceneName == "BrariVex_Map018_Net" )
		{
			Image1.texture = "loading_h_960";
		}
		else
		{
			// Any other scene gets one of seven backgrounds at random (Random.Range's int upper
			// bound is exclusive, giving 0 to 6) and loads directly.
			string[] sceneImageName = new string[]{ "loading_a", "loading_b", "loading_c", "loading_d", "loading_e", "loading_f", "loading_g"};
			int randomValue = Random.Range( 0, sceneImageName.Length );
			Image1.texture = sceneImageName[randomValue];
			needPreloading = false;
		}
	}
}
