/*
 * Runs the start and login screen's UI: it shows the status label, the loading image and a set of
 * pop-up dialogs, and passes each dialog button press on to m_startForUser, which does the login
 * work. Awake ties buttons to the handler methods below by name through
 * CommonModule_TUIMisc.AddInvokeEvent, so each string there must match a method name exactly. Each
 * handler acts only on the button click event type. Most handlers close their own panel and then
 * call the matching method on m_startForUser. The public Show methods open a panel and fill in its
 * text for callers outside this class.
 */
using UnityEngine;

public class Halo_StartUI : MonoBehaviour {
	
	public TUILabel m_startText;
	public TUILabel m_loginProcessText;
	public TUIFade m_startFade;
	
	/// <summary>
	/// Awake reads the buttons of every panel below except m_serverMaintainPopPanel, so those
	/// panels must be assigned before this object wakes.
	/// </summary>
	public Hola_CommonPopPanel m_networkDisconnectPopPanel;
	public Hola_CommonPopPanel m_versionPopPanel;
	public Hola_CommonPopPanel m_bindNewGameCenterPopPanel01;
	public Hola_CommonPopPanel m_bindNewGameCenterPopPanel02;
	public Hola_CommonPopPanel m_bindNewGameCenterPopPanel03;
	public Hola_CommonPopPanel m_useLoginGameCenterPopPanel01;
	public Hola_CommonPopPanel m_useLoginGameCenterPopPanel;
	public Hola_CommonPopPanel m_commonNetErrorPopPanel;
	/// <summary>
	/// Awake wires no button on this panel, and ShowServerMaintain hides its OK button, so this
	/// class gives the notice no way to close.
	/// </summary>
	public Hola_CommonPopPanel m_serverMaintainPopPanel;
	
	/// <summary>
	/// Every wired button result is passed to this object, and this class keeps no login state of
	/// its own.
	/// </summary>
	public Halo_StartUI_ForUser m_startForUser;
	public Halo_LoadObjectUI m_loadObjectUI;
	
	// Use this for initialization
	void Awake () {
		// event 
		CommonModule_TUIMisc.AddInvokeEvent (m_networkDisconnectPopPanel.m_okButton	, gameObject, this.GetType().Name,"Click_ConnectOkButton"		, null);
		// The version panel's OK goes to Click_OkButton. Unlike most other handlers, that method
		// leaves the panel open.
		CommonModule_TUIMisc.AddInvokeEvent (m_versionPopPanel.m_okButton		, gameObject, this.GetType().Name,"Click_OkButton"				, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel03.m_yesButton	, gameObject, this.GetType().Name,"Click_BindNewGameCenter03YesButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel03.m_noButton	, gameObject, this.GetType().Name,"Click_BindNewGameCenter03NoButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel02.m_yesButton, gameObject, this.GetType().Name,"Click_BindNewGameCenter02YesButton", null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel02.m_noButton	, gameObject, this.GetType().Name,"Click_BindNewGameCenter02NoButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel01.m_yesButton	, gameObject, this.GetType().Name,"Click_BindNewGameCenter01YesButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_bindNewGameCenterPopPanel01.m_noButton	, gameObject, this.GetType().Name,"Click_BindNewGameCenter01NoButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_useLoginGameCenterPopPanel01.m_yesButton	, gameObject, this.GetType().Name,"Click_UseLoginGameCenter01YesButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_useLoginGameCenterPopPanel01.m_noButton	, gameObject, this.GetType().Name,"Click_UseLoginGameCenter01NoButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_useLoginGameCenterPopPanel.m_yesButton	, gameObject, this.GetType().Name,"Click_UseLoginGameCenterYesButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_useLoginGameCenterPopPanel.m_noButton	, gameObject, this.GetType().Name,"Click_UseLoginGameCenterNoButton"	, null);
		CommonModule_TUIMisc.AddInvokeEvent (m_commonNetErrorPopPanel.m_okButton	, gameObject, this.GetType().Name,"Click_NetworkErrorOkButton"			, null);
		
		// Clears the progress label at startup, before any login step writes to it.
		SetLoginProcessMessage(string.Empty);
		
	}
	
	
	void Start()
	{
		DevicePlugin.GetAndroidMemoryTotal();
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Finds the CommonModule_CommonAnimation on the start label and runs its alpha animation as a
	/// coroutine owned by this component. If the label has no such module, nothing happens.
	/// </summary>
	void StartAnimation()
	{
		CommonModule_CommonAnimation cModule = CommonModule_TUIMisc.GetModule<CommonModule_CommonAnimation>(m_startText.gameObject);
		
		if(cModule != null) StartCoroutine(cModule.ChangeLabelAlphaAnimation(m_startText, 1.0f,1.0f,0.1f,true));
	}
	
	/// <summary>
	/// Shows or hides the whole label GameObject, not just its text.
	/// </summary>
	public void ShowPublicMessage(bool bShow)
	{
		m_startText.gameObject.SetActive(bShow);
	}
	
	
	/// <summary>
	/// Called with string.Empty from Awake to blank the label. Any later message replaces the
	/// previous one.
	/// </summary>
	public void SetLoginProcessMessage(string message = "")
	{
		m_loginProcessText.Text = message;
	}
	
	public void ShowLoadingImage(bool bShow)
	{
		m_loadObjectUI.ShowLoadImage(bShow);
	}
	
	/// <summary>
	/// Sets an empty title and a fixed retry message each time. Its OK button goes to
	/// Click_NetworkErrorOkButton, which closes the panel.
	/// </summary>
	public void ShowNetError()
	{
		m_commonNetErrorPopPanel.Open(true);
		m_commonNetErrorPopPanel.SetTitle(string.Empty);
		m_commonNetErrorPopPanel.SetDescription("Connection error. Please retry later.");
	}
	
	public void ShowNewVersion(string content)
	{
		m_versionPopPanel.Open(true);
		m_versionPopPanel.SetDescription(content);
	}
	
	/// <summary>
	/// Opens the panel with its OK button hidden and a fixed NOTICE title. The caller supplies the
	/// body text.
	/// </summary>
	public void ShowServerMaintain(string content)
	{
		m_serverMaintainPopPanel.Open(true);
		m_serverMaintainPopPanel.ShowOkbutton(false);
		m_serverMaintainPopPanel.SetTitle("NOTICE");
		m_serverMaintainPopPanel.SetDescription(content);
	}
	
	/// <summary>
	/// The OK button goes to Click_ConnectOkButton, which closes this panel before telling
	/// m_startForUser.
	/// </summary>
	public void ShowNetworkDisconnectDialog(string content)
	{
		m_networkDisconnectPopPanel.Open(true);
		m_networkDisconnectPopPanel.SetDescription(content);
	}
	
	/// <summary>
	/// Hands the connectivity query to m_startForUser. Nothing is read back here.
	/// </summary>
	void InternetCheck()
	{
		m_startForUser.GetInternetInfo();
	}
	
	/// <summary>
	/// Tells m_startForUser about the start press first and only then starts the fade with the
	/// MapUI_NGUI argument.
	/// </summary>
	void Click_StartButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		// The button reports several event types to its handler; every other type falls through
		// and is ignored.
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_startForUser.OnClickStartButton();
			m_startFade.FadeOut("MapUI_NGUI");
		}
	}
	/// <summary>
	/// Leaves m_versionPopPanel open, so whether and how it closes depends on m_startForUser.
	/// </summary>
	void Click_OkButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_startForUser.OnClickOkButton();
		}
	}

	/// <summary>
	/// Closes the panel before forwarding, so a panel that m_startForUser opens in response is not
	/// closed afterwards by this handler.
	/// </summary>
	void Click_BindNewGameCenter02YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel02.Close();
			m_startForUser.OnClickBindNewGameCenter02YesButton();
		}
	}
	void Click_BindNewGameCenter02NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel02.Close();
			m_startForUser.OnClickBindNewGameCenter02NoButton();
		}
	}
	/// <summary>
	/// The same close-then-forward order applies to the third bind panel's two buttons.
	/// </summary>
	void Click_BindNewGameCenter03YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel03.Close();
			m_startForUser.OnClickBindNewGameCenter03YesButton();
		}
	}
	void Click_BindNewGameCenter03NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel03.Close();
			m_startForUser.OnClickBindNewGameCenter03NoButton();
		}
	}
	/// <summary>
	/// The first bind panel follows the same order; each yes or no button has its own method on
	/// m_startForUser.
	/// </summary>
	void Click_BindNewGameCenter01YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel01.Close();
			m_startForUser.OnClickBindNewGameCenter01YesButton();
		}
	}
	void Click_BindNewGameCenter01NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_bindNewGameCenterPopPanel01.Close();
			m_startForUser.OnClickBindNewGameCenter01NoButton();
		}
	}
	/// <summary>
	/// Awake registers no button for this handler, and it closes no panel before it forwards the
	/// press.
	/// </summary>
	void Click_ReloadNewGameCenterOkButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_startForUser.OnClickReconnectNewGameCenterOkButton();
		}
	}
	/// <summary>
	/// The two login-choice panels follow the close-then-forward order; their buttons map one to
	/// one to methods on m_startForUser.
	/// </summary>
	void Click_UseLoginGameCenter01YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_useLoginGameCenterPopPanel01.Close();
			m_startForUser.OnClickUseLoginGameCenter01YesButton();
		}
	}
	void Click_UseLoginGameCenter01NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_useLoginGameCenterPopPanel01.Close();
			m_startForUser.OnClickUseLoginGameCenter01NoButton();
		}
	}
	void Click_UseLoginGameCenterYesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_useLoginGameCenterPopPanel.Close();
			m_startForUser.OnClickUseLoginGameCenterYesButton();
		}
	}
	void Click_UseLoginGameCenterNoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_useLoginGameCenterPopPanel.Close();
			m_startForUser.OnClickUseLoginGameCenterNoButton();
		}
	}
	
	/// <summary>
	/// Closes the generic error panel opened by ShowNetError, then lets m_startForUser decide what
	/// happens next.
	/// </summary>
	void Click_NetworkErrorOkButton(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_commonNetErrorPopPanel.Close();
			m_startForUser.OnClickNetworkErrorOkButton();
		}
	}
	
	/// <summary>
	/// Closes the disconnect dialog opened by ShowNetworkDisconnectDialog before forwarding.
	/// </summary>
	void Click_ConnectOkButton( TUIControl control, int eventType, float wparam, float lparam, object data )
	{
		if(eventType == (int)EventType.EU_TUI_Button_OnClick)
		{
			m_networkDisconnectPopPanel.Close();
			m_startForUser.OnClickDisconnectOkButton();
		}
	}
}
