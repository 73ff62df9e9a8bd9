/*
 * Drives a top bar: an experience slider, level and currency labels, and back, bank and option
 * buttons that each light up a circle highlight. Button handlers play a sound, animate the
 * matching circle and call the paired Hola_TopGeneralUI_ForUser, which also feeds the labels.
 * Scene changes go through FadeOut, which can first save the current scene on UISaveData so a
 * later back press can pop it and return. Circles start hidden in Awake and are hidden again when
 * an animation ends.
 */
using UnityEngine;

public class Hola_TopGeneralUI : MonoBehaviour
{
	public TUIFade m_Fade;
	public TUIRect m_bloodRect;
	public TUIMeshSprite m_bloodImage;
	public TUISlider m_bloodSlider;
	public GameObject[] m_bankCircle;
	public GameObject[] m_optionCircle;
	public GameObject[] m_backCircle;
	public TUILabel m_levelText;
	public TUILabel m_goldText;
	public TUILabel m_crystalText;
	public TUILabel m_obsidianText;
	public TUIButtonClick m_bankButton;
	public TUIButtonClick m_backButton;
	public TUIButtonClick m_optionButton;
	public Hola_TopGeneralUI_ForUser m_topGeneralForUser;
	public Halo_MainShopUI m_mainShopUI;


	public TUIMeshSprite	bpLevel;
	public PlayerInfoSelfPanel selfPanel;

	/// <summary>
	/// All three circles start hidden, and a missing selfPanel reference is filled by searching the
	/// scene.
	/// </summary>
	private void Awake()
	{
		ShowBankCircle( false );
		ShowBackCircle( false );
		ShowOptionCircle( false );

		if (selfPanel == null)
		{
			selfPanel = FindObjectOfType<PlayerInfoSelfPanel>();
		}
	}

	private void Start()
	{
		FadeIn();
		selfPanel.Close ();

		// Pushes a closure built from this component's hash code and the back button onto
		// HandleEscapeScript.
		HandleEscapeScript.Push( EventClosureFactory.CreateTUIButtonCllickEventHashCode( GetHashCode(), m_backButton ) );
	}

	private void Update()
	{

	}

	/// <summary>
	/// Only the first object in each circle array is toggled; the rest of the array is used only by
	/// the scale animations.
	/// </summary>
	private void ShowBankCircle( bool show )
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively( m_bankCircle[0], show );
	}

	private void ShowBackCircle( bool show )
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively( m_backCircle[0], show );
	}

	private void ShowOptionCircle( bool show )
	{
		CommonModule_TUIMisc.ShowGameObjectRecursively( m_optionCircle[0], show );
	}

	/// <summary>
	/// Clamps to 0..1 before the slider sees it, so 1.3 becomes 1.0 and -0.2 becomes 0.
	/// </summary>
	public void SetBlood( float percent )
	{
		if( percent > 1.0f )
			percent = 1.0f;
		else if( percent < 0 )
			percent = 0;
		m_bloodSlider.sliderValue = percent;
	}

	public void SetLevelText( string level)
	{
		CommonModule_TUIMisc.SetLabel( m_levelText, level );
	}

	public void SetGoldText( string gold) 
	{
		CommonModule_TUIMisc.SetLabel( m_goldText, gold );
	}

	public void SetCrystalText( string crystal) 
	{
		CommonModule_TUIMisc.SetLabel( m_crystalText, crystal );
	}

	public void SetObsidianText( string obsidian) 
	{
		CommonModule_TUIMisc.SetLabel( m_obsidianText, obsidian );
	}

	private void FadeIn()
	{
		m_Fade.FadeIn();
	}

	/// <summary>
	/// With isSave set, the current level name is pushed first, so the next PopScene returns here;
	/// an empty scene name skips the fade entirely.
	/// </summary>
	public void FadeOut(string scene, bool isSave)
	{
		if(isSave)
		{
			UISaveData.Instance().PushScene( Application.loadedLevelName ); 
		}
		if( scene != string.Empty )
		{
			m_Fade.FadeOut(scene);
		}
	}

	/// <summary>
	/// Index 0 animates the back circle, 1 the bank circle and any other value the option circle;
	/// the component found in the chosen branch also gets EndCircleAnimation, which hides all three
	/// circles when the animation ends.
	/// </summary>
	private void PlayCircleAnimation( int current )
	{
		CommonModule_CommonAnimation ca;
		if( current == 0 )
		{
			ShowBackCircle( true );
			ca = m_backCircle[0].GetComponent<CommonModule_CommonAnimation>();
			if( ca != null )
			{
				StartCoroutine( ca.ScaleAndChangeAlphaAnimation( m_backCircle, 0.15f, 1.05f, 1.5f, 0.95f, 0.05f ) );
			}
		}
		else if( current == 1 )
		{
			ShowBankCircle( true );
			ca = m_bankCircle[0].GetComponent<CommonModule_CommonAnimation>();
			if( ca != null )
			{
				StartCoroutine( ca.ScaleAndChangeAlphaAnimation( m_bankCircle, 0.15f, 1.05f, 1.5f, 0.95f, 0.05f ) );
			}
		}
		else
		{
			ShowOptionCircle( true );
			ca = m_optionCircle[0].GetComponent<CommonModule_CommonAnimation>();
			if( ca != null )
			{
				StartCoroutine( ca.ScaleAndChangeAlphaAnimation( m_optionCircle, 0.15f, 1.05f, 1.5f, 0.95f, 0.05f ) );
			}
		}
		if( ca != null )
			ca.AddEndAnimationEvent( EndCircleAnimation );
	}

	/// <summary>
	/// Loops the bank circle animation in ping-pong mode, limits it to 2.5 through
	/// ControlAnimationTime, then hides the circle from the end event.
	/// </summary>
	public void PlayBankCircleAnimation()
	{
		ShowBankCircle( true );

		Animation animation = m_bankCircle[0].GetComponent<Animation>();
		{
			animation.wrapMode = WrapMode.PingPong;
			animation.Play( "BankCircleLoop" );
		}
		CommonModule_CommonAnimation ca = m_bankCircle[0].GetComponent<CommonModule_CommonAnimation>();

		StartCoroutine( ca.ControlAnimationTime( m_bankCircle[0], "BankCircleLoop", 2.5f ) );
		ca.AddEndAnimationEvent( () => 
		{
			ShowBankCircle( false );
		} );
	}


	private void EndCircleAnimation()
	{
		ShowBankCircle( false );
		ShowBackCircle( false );
		ShowOptionCircle( false );
	}

	/// <summary>
	/// Event type 3 performs the back action; types 1 and 2 only show or hide the back circle.
	/// </summary>
	private void Click_BackButton( TUIControl control, int eventType, float wparam, float lparam, object data )
	{
		if( eventType == 3 )
		{
			// The audio component is added on first use when the object has none.
			TAudioController a = this.gameObject.GetComponent<TAudioController>();
			if(a == null)
				a = this.gameObject.AddComponent<TAudioController>();
			a.PlayAudio("UI_back");

			PlayCircleAnimation( 0 );
			m_topGeneralForUser.OnClickBackButton();

			// In the shop, the main shop view leaves the scene while any other shop type just
			// returns to the main shop view.
			if( Application.loadedLevelName == "ShopUI_NGUI" )
			{
				if( m_mainShopUI.CurrentShopType == Halo_MainShopUI.ShopType.MainShop )
				{
					UISaveData.Instance().PopScene();

					// A valid SceneSwitchManager supplies the scene to return to and is then
					// destroyed; otherwise the saved scene stack is cleared and the map is used.
					if(BrariVex.SceneSwitchManager.IsValid)
					{
						FadeOut(BrariVex.SceneSwitchManager.GetInstance().FromScene,false);
						BrariVex.SceneSwitchManager.DestroySceneSwitch();
					}
					else{
						UISaveData.Instance().ClearScene();
						FadeOut( "MapUI_NGUI", false);
					}

					m_mainShopUI.ShowPlayer( false );

				}
				else
				{
					m_mainShopUI.BackToShop();
				}
			}
			else if( Application.loadedLevelName == "BankUI" )
			{
				// Falls back to the shop scene when the saved stack yields nothing.
				string tmpScene = UISaveData.Instance().PopScene();
				if ( !string.IsNullOrEmpty( tmpScene ) )
					FadeOut( tmpScene, false );
				else
					FadeOut( "ShopUI_NGUI", false );
			}
			else if( Application.loadedLevelName == "MapUI_NGUI" )
			{
				// The map scene handles back itself through the Hola_MapUI component on the object
				// named "TUI".
				Hola_MapUI mapUI = GameObject.Find("TUI").GetComponent< Hola_MapUI >();
				if( mapUI != null )
					mapUI.OnClickTopBackButton();
			}
			else
			{
				FadeOut( UISaveData.Instance().PopScene(), false );
			}

		}
		else if( eventType == 1 )
		{
			ShowBackCircle( true );
		}
		else if( eventType == 2 )
		{
			ShowBackCircle( false );
		}
	}

	private void Click_BankButton( TUIControl control, int eventType, float wparam, float lparam, object data )
	{
		if( eventType == 3 )
		{
			// Pressing bank while already in BankUI does nothing; otherwise the current scene is
			// saved so back from the bank can return to it.
			if( Application.loadedLevelName != "BankUI" )
			{
				TAudioController a = this.gameObject.GetComponent<TAudioController>();
				if(a == null)
					a = this.gameObject.AddComponent<TAudioController>();
				a.PlayAudio("UI_click_top");

				PlayCircleAnimation( 1 );
				m_topGeneralForUser.OnClickBankButton();
				FadeOut( "BankUI", true );
			}
		}
		else if( eventType == 1 )
		{
			ShowBankCircle( true );
		}
		else if( eventType == 2 )
		{
			ShowBankCircle( false );
		}
	}

	private void Click_OptionButton( TUIControl control, int eventType, float wparam, float lparam, object data )
	{
		if( eventType == 3 )
		{
			TAudioController a = this.gameObject.GetComponent<TAudioController>();
			if(a == null)
				a = this.gameObject.AddComponent<TAudioController>();
			a.PlayAudio("UI_click_top");

			PlayCircleAnimation( 2 );
			m_topGeneralForUser.OnClickOptionButton();
			FadeOut( "OptionUI_NGUI", true);
		}
		else if( eventType == 1 )
		{
			ShowOptionCircle( true );
		}
		else if( eventType == 2 )
		{
			ShowOptionCircle( false );
		}
	}

	private void Click_BpButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if( eventType == 3 )
		{
			selfPanel.Open(BrariVex.GameApp.GetInstance().GetGameData());
		}
	}
}
