/*
 * Runs the start screen's login sequence. After a short delay, and only while the network is up,
 * Update polls a chain of server requests, each guarded by its own bool flag. When a request
 * finishes, its flag is cleared and the code starts the next request, opens a popup whose button
 * handler starts it, or shows an error. The chain goes through optional Game Center sign-in, a
 * version check, the server device id, user data by device id or Game Center id, and the guild,
 * and ends in EnterGame. GameData.DeviceID is the shared state that picks which account
 * GetUserData and GetGuild query, so it is set before each request.
 */
using UnityEngine;
using System.IO;
using BrariVex;


public class Halo_StartUI_ForUser : MonoBehaviour 
{
	/// <summary>
	/// Description text shown by both bind popups (panels 02 and 03) when asking whether to link a
	/// Game Center id.
	/// </summary>
	private const string BIND_GAMECENTER_TO_DEVICE = "Do you want to link this Game Center ID to this game?";
	
	public Halo_StartUI m_startUI;

	/// <summary>
	/// Seconds since Start. While it is -1 the whole login block in Update is skipped; Start sets
	/// it to 0 to enable it.
	/// </summary>
	private float           m_fStartTime = -1.0f;
	/// <summary>
	/// Update does nothing until m_fStartTime passes this many seconds. The check is strict, so at
	/// exactly 3.0 s nothing runs yet.
	/// </summary>
	private float           m_MinPauseTime = 3.0f;
	/// <summary>
	/// While true, m_fOneRoundTimer stops counting. Error screens, popups and an unfinished version
	/// check set it; the retry and popup buttons clear it.
	/// </summary>
	private bool            m_bPauseOneRoundTimer = true;
	/// <summary>
	/// Seconds spent in the current round, excluding paused time. StartOneRound resets it to 0. It
	/// stays at -1 if no round started while online, and since -1 is below the limit the polling
	/// block still runs.
	/// </summary>
	private float           m_fOneRoundTimer = -1.0f;
	/// <summary>
	/// Once m_fOneRoundTimer reaches 30 s, Update shows the network error screen instead of
	/// polling. Because that screen pauses the timer, the value stays at or above 30 and the error
	/// is shown again each frame until StartOneRound resets it.
	/// </summary>
	private float           m_fMaxLoadTimeOutOfOneRound = 30.0f;

	/// <summary>
	/// True from GameCenterPlugin.Login until the status leaves WAIT or the time limit is hit.
	/// </summary>
	private bool            m_bLoginGameCenter = false;
	/// <summary>
	/// Counts only frames where the login status is WAIT. If it goes above 20 s the sign-in is
	/// abandoned with a retry message.
	/// </summary>
	private float			m_LoginGameCenterTimer = -1.0f;
	private float			m_fLoginGameCenterTimeLimit = 20.0f;
	/// <summary>
	/// Game Center id of this device: from the plugin on sign-in, from the saved file when sign-in
	/// fails, or empty. It is trimmed before every comparison.
	/// </summary>
	private string			m_strGameCenterId = string.Empty;
	/// <summary>
	/// Game Center id that the server reports as bound to the device id, read from the user-data
	/// response.
	/// </summary>
	private string 		   	m_strBindedGameCenterId = string.Empty;

	/// <summary>
	/// Set by StartCheckVersion. Update leaves it set until the callback passes the check, so a
	/// failed check stops the chain here.
	/// </summary>
	private bool            m_bCheckingVersion = false;
	private bool            m_bPassCheckVersion = false;

	/// <summary>
	/// The fetch flags below are cleared by their own handler once the status leaves Loading. Most
	/// of them read the same "GetUserDataStatus" key, so only one user-data fetch flag should be
	/// set at a time, or two handlers would take the same result.
	/// </summary>
	private bool            m_bGettingServerDeviceID = false;
	
	private bool            m_bLoadingUserDataByDeviceIDDirectly = false;
	private bool            m_bLoadingUserDataByDeviceID = false;
	/// <summary>
	/// User data loaded by the server device id. It is assigned only when that data is longer than
	/// 50 characters, and the later popup buttons hand it to GetGuild.
	/// </summary>
	private string 			m_strUserDataByDeviceID = string.Empty;

	private bool            m_bLoadingUserDataByLocalLoginGameCenter = false;

	private bool            m_bLoadingBindGameCenterUserData = false;

	private bool            m_bLoadingLoginGameCenter = false;

	private bool			m_bLoadingUserDataByLocalLoginGameCenter01 = false;

	private bool			m_bLoadingUserDataByLocalLoginGameCenter02 = false;

	private bool			m_bLoadingUserDataByLocalLoginGameCenter03 = false;

	/// <summary>
	/// User data loaded by the local Game Center id. It is used by the UseLoginGameCenter01
	/// buttons.
	/// </summary>
	private string			m_strLocalLoginGameCenterUserData = string.Empty;

	/// <summary>
	/// User data that GetGuild stores so the guild poll can pass it to EnterGame once the guild
	/// answer arrives.
	/// </summary>
	private string 			m_strDeterminedUserData = string.Empty;
	
	private bool			m_bGetGuild = false;
	/// <summary>
	/// Guild taken from the guild response. EnterGame copies it into GameData, and GetGuild resets
	/// it to null before each request.
	/// </summary>
	private Guild			mGotGuild = null;
	
	/// <summary>
	/// Delay timer for a reconnect check. At -1 it is idle; OnClickDisconnectOkButton sets it to 0.
	/// </summary>
	private float           m_fCheckNetworkConnectionStartTime = -1.0f;
	
	void Awake()
	{
		// Counts launches in PlayerPrefs. CheckVersionCallBack resets this count to 0 when an
		// update is required.
		int nLoginTimes = PlayerPrefs.GetInt("LoginTimes", 0);
		PlayerPrefs.SetInt("LoginTimes", nLoginTimes + 1);
		PlayerPrefs.SetInt("FromLogin", 1);
		SyrolorAdAndroidPlugin.Instance().InitAdd();
		CoMI_Flurry.InitFlurry();
	}

	
	// Use this for initialization
	void Start () 
	{
		// Setting 0 (from -1) enables the polling block in Update, which starts acting once this
		// passes m_MinPauseTime.
		m_fStartTime = 0.0f;

		// Initialization comes before StartOneRound because that method immediately queries
		// IsSupported, IsLogin and GetAccount.
		GameCenterPlugin.Initialize();

		StartOneRound();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Reconnect check, started by the disconnect dialog's OK button: it waits 3 s, then either
		// restarts the round or shows the dialog again, and returns to idle (-1) in both cases.
		if (m_fCheckNetworkConnectionStartTime >= 0.0f)
		{
			m_fCheckNetworkConnectionStartTime += Time.deltaTime;
			
			if ( m_fCheckNetworkConnectionStartTime >= 3.0f)
			{
				if (Utils.IsNetworkConnected())
				{
					StartOneRound();
				}
				else
				{
					m_startUI.ShowLoadingImage(false);
					m_startUI.ShowNetworkDisconnectDialog("Network Disconnected! Press OK to reconnect.");
				}
				
				m_fCheckNetworkConnectionStartTime = -1.0f;
			}
		}


		if (m_fStartTime >= 0.0f)
		{
			m_fStartTime += Time.deltaTime;
			
			// A lost connection pauses all polling without any error; the requests keep their
			// flags and resume when the connection returns.
			if (m_fStartTime > m_MinPauseTime && Utils.IsNetworkConnected())
			{
				if (!m_bPauseOneRoundTimer && m_fOneRoundTimer >= 0.0f)
				{
					m_fOneRoundTimer += Time.deltaTime;
				}
				
				if (m_fOneRoundTimer < m_fMaxLoadTimeOutOfOneRound)
				{
					// Game Center sign-in. On success the id is saved to the file; on error the
					// last saved id is used. Either way the version check starts next.
					if (m_bLoginGameCenter)
					{
						GameCenterPlugin.LOGIN_STATUS loginStatus = GameCenterPlugin.LoginStatus();
						if (loginStatus == GameCenterPlugin.LOGIN_STATUS.LOGIN_STATUS_SUCCESS ||
						    loginStatus == GameCenterPlugin.LOGIN_STATUS.LOGIN_STATUS_ERROR)
						{
							m_bLoginGameCenter = false;

							if (loginStatus == GameCenterPlugin.LOGIN_STATUS.LOGIN_STATUS_SUCCESS)
							{
								m_strGameCenterId = GameCenterPlugin.GetAccount();
								SaveGameCenterIdToFile(m_strGameCenterId);
							}
							else if (loginStatus == GameCenterPlugin.LOGIN_STATUS.LOGIN_STATUS_ERROR)
							{
								m_strGameCenterId = string.Empty;
								m_strGameCenterId = GetGameCenterIdFromFile();
							}
							
							StartCheckVersion();
						}
						else if (loginStatus == GameCenterPlugin.LOGIN_STATUS.LOGIN_STATUS_WAIT)
						{
							m_LoginGameCenterTimer += Time.deltaTime;
						}
						
						// This also runs in the frame where the status resolves, but the timer
						// only grew during WAIT, so a resolved login never lands here.
						if (m_LoginGameCenterTimer > m_fLoginGameCenterTimeLimit)
						{
							m_bLoginGameCenter = false;
							ShowNetworkErrorUI("Signing on Game Center timeout.Click OK to Retry.");
						}
					}
					
					// The round timer is paused while the version check is pending, so the check's
					// own time does not count toward the 30 s limit.
					if (m_bCheckingVersion)
					{
						if (m_bPassCheckVersion)
						{
							m_bCheckingVersion = false;
							// Without the server's device id yet, it is asked for first; its reply loads the data.
							m_bGettingServerDeviceID = string.IsNullOrEmpty(GameApp.GetInstance().GetGameData().DeviceID);
							m_bLoadingUserDataByDeviceIDDirectly = !m_bGettingServerDeviceID;
							if (m_bGettingServerDeviceID) GameClient.Instance().GetDeviceId(); else GameClient.Instance().GetUserData();
							m_startUI.SetLoginProcessMessage("Loading Data");
						}
						else
						{
							m_bPauseOneRoundTimer = true;
						}
					}
					
					// Device-id fetch. On Done the server id becomes GameData.DeviceID and the
					// user data for that id is requested under m_bLoadingUserDataByDeviceID.
					if (m_bGettingServerDeviceID)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetDeviceIdStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bGettingServerDeviceID = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string device_id = GameClient.Instance().m_ServerDeviceID;
								GameApp.GetInstance().GetGameData().DeviceID = device_id;
								m_bLoadingUserDataByDeviceID = true;
								GameClient.Instance().GetUserData();
								m_startUI.SetLoginProcessMessage("Loading Data");
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								ShowNetworkErrorUI("Failed to access to User ID. Click OK to Retry.");
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI("Accessing to User's ID timeout.Click OK to Retry.");
							}
						}
					}



					// Path taken when GameData already had a device id. Unlike the other loaders
					// there is no length check: any Done result goes straight to the guild step,
					// and error code 2 starts the game with no user data.
					if (m_bLoadingUserDataByDeviceIDDirectly)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByDeviceIDDirectly = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								m_startUI.SetLoginProcessMessage(string.Empty);
								string user_data =  GameClient.Instance().sProp.GetString("UserData");

								GetGuild(user_data);
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if (error_code == 2)
								{
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI("Failed to access to User Data. Click OK to Retry.");
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI("Accessing to User Data timeout.Click OK to Retry.");
							}
						}
					}

					// Main decision after loading by server device id. Data of 50 characters or
					// fewer counts as no save. In that case the device's server data is written as
					// zeros, and then the local Game Center account is tried or a fresh game
					// starts. Longer data is compared against the bound and local Game Center ids
					// to choose whose data to load.
					if (m_bLoadingUserDataByDeviceID)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByDeviceID = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								m_strBindedGameCenterId = GameClient.Instance().sProp.GetString("UserGameCenterID");
								string user_data = GameClient.Instance().sProp.GetString("UserData");

								m_startUI.ShowPublicMessage(true);
								m_startUI.SetLoginProcessMessage(string.Empty);
								
								// Example: a 30-character payload takes this branch exactly like
								// an empty one.
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									bool haveLocalGameCenter = !string.IsNullOrEmpty(m_strGameCenterId.Trim());
									{
										GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
										// SetUserData runs while DeviceID is the server id; only
										// after that is DeviceID switched to the Game Center id
										// for the next fetch.
										GameClient.Instance().SetUserData(0, 0, 0, false, false, false, false);
									}
									if (haveLocalGameCenter)
									{
										m_bLoadingUserDataByLocalLoginGameCenter = true;
										GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
										GameClient.Instance().GetUserData();
									}
									else
									{
										GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
										EnterGame(string.Empty);
									}
								}
								else
								{
									m_strUserDataByDeviceID = user_data;

									bool haveBindedGameCenterID = !string.IsNullOrEmpty(m_strBindedGameCenterId.Trim());
									// With a bound id: a matching local id, or no local id at all,
									// loads the bound account. A different local id opens popup 03
									// and pauses the round.
									if (haveBindedGameCenterID)
									{
										bool haveLocalGameCenterID = !string.IsNullOrEmpty(m_strGameCenterId.Trim());
										if (haveLocalGameCenterID)
										{
											// Both sides are trimmed, so ids differing only in
											// surrounding spaces count as equal.
											bool bEqualGameCenterID = (m_strGameCenterId.Trim() == m_strBindedGameCenterId.Trim());
											if (bEqualGameCenterID)
											{
												m_bLoadingBindGameCenterUserData = true;
												GameApp.GetInstance().GetGameData().DeviceID = m_strBindedGameCenterId;
												GameClient.Instance().GetUserData();
											}
											else
											{
												m_bPauseOneRoundTimer = true;
												m_startUI.ShowLoadingImage(false);
												m_startUI.m_bindNewGameCenterPopPanel03.Open(false);
												m_startUI.m_bindNewGameCenterPopPanel03.SetTitle(string.Empty);
												m_startUI.m_bindNewGameCenterPopPanel03.SetDescription(BIND_GAMECENTER_TO_DEVICE);
											}
										}
										else
										{
											m_bLoadingBindGameCenterUserData = true;
											GameApp.GetInstance().GetGameData().DeviceID = m_strBindedGameCenterId;
											GameClient.Instance().GetUserData();
										}
									}
									else
									{
										// With no bound id, a local Game Center id is tried as a
										// separate account. Without one, the device-id data goes
										// to the guild step.
										bool haveLocalGameCenterID = !string.IsNullOrEmpty(m_strGameCenterId.Trim());
										if (haveLocalGameCenterID)
										{
											m_bLoadingUserDataByLocalLoginGameCenter = true;
											GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
											GameClient.Instance().GetUserData();
										}
										else
										{
											GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
											GetGuild(m_strUserDataByDeviceID);
										}
									}
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								// Error code 2 takes the same route as the short-data case above:
								// it resets the device data, then tries the local Game Center id
								// or starts a fresh game.
								if (status == GameClient.GetServerDataStatus.Error 
								    && error_code == 2)
								{
									bool haveLocalGameCenter = !string.IsNullOrEmpty(m_strGameCenterId.Trim());
									{
										GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
										GameClient.Instance().SetUserData(0, 0, 0, false, false, false, false);
									}
									if (haveLocalGameCenter)
									{
										m_bLoadingUserDataByLocalLoginGameCenter = true;
										GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
										GameClient.Instance().GetUserData();
									}
									else
									{
										GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
										EnterGame(string.Empty);
									}
								}
								else
								{
									ShowNetworkErrorUI("Failed to access to User Data. Click OK to Retry.");
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI("Accessing to User Data timeout.Click OK to Retry.");
							}
						}
					}

					// Started by popup 03's Yes button. Each non-failing result binds the server
					// device id to the local Game Center id before continuing, and code 2 or short
					// data starts a fresh game.
					if (m_bLoadingLoginGameCenter)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingLoginGameCenter = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
									EnterGame(string.Empty);
								}
								else
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
									GetGuild(user_data);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}

					// Loads the account already bound to this device, so no bind call is made.
					// Short data or code 2 starts a fresh game under the bound id.
					if (m_bLoadingBindGameCenterUserData)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingBindGameCenterUserData = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strBindedGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strBindedGameCenterId;
									GetGuild(user_data);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strBindedGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}
					
					// Result of loading by the local Game Center id. Short data or code 2 opens
					// popup 02, offering to link this id; longer data is kept and popup 01 asks
					// whether to log in with it. Both pause the round until a button is pressed.
					if (m_bLoadingUserDataByLocalLoginGameCenter)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByLocalLoginGameCenter = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									m_bPauseOneRoundTimer = true;
									m_startUI.ShowLoadingImage(false);
									m_startUI.m_bindNewGameCenterPopPanel02.Open(false);
									m_startUI.m_bindNewGameCenterPopPanel02.SetTitle(string.Empty);
									m_startUI.m_bindNewGameCenterPopPanel02.SetDescription(BIND_GAMECENTER_TO_DEVICE);
									// DeviceID is set to the Game Center id while the popup is
									// open; the popup's No button switches it back to the server
									// id.
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
								}
								else
								{
                                    m_strLocalLoginGameCenterUserData = user_data;
									
                                    m_bPauseOneRoundTimer = true;
                                    m_startUI.ShowLoadingImage(false);
                                    m_startUI.m_bindNewGameCenterPopPanel01.Open(false);
                                    m_startUI.m_bindNewGameCenterPopPanel01.SetTitle(string.Empty);
                                    m_startUI.m_bindNewGameCenterPopPanel01.SetDescription("Do you want to login with this Game Center ID?");
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									m_bPauseOneRoundTimer = true;
									m_startUI.ShowLoadingImage(false);
									m_startUI.m_bindNewGameCenterPopPanel02.Open(false);
									m_startUI.m_bindNewGameCenterPopPanel02.SetTitle(string.Empty);
									m_startUI.m_bindNewGameCenterPopPanel02.SetDescription(BIND_GAMECENTER_TO_DEVICE);
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}

					// Started by popup 03's No button. It loads the local Game Center account
					// without binding it.
					if (m_bLoadingUserDataByLocalLoginGameCenter01)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByLocalLoginGameCenter01 = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GetGuild(user_data);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}

					// Started by OnClickUseLoginGameCenterYesButton, which already called the
					// bind. This handler binds again only when the loaded data is longer than 50
					// characters.
					if (m_bLoadingUserDataByLocalLoginGameCenter02)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByLocalLoginGameCenter02 = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GetGuild(user_data);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}


					// Started by OnClickUseLoginGameCenterNoButton. It loads the Game Center
					// account without any bind call.
					if (m_bLoadingUserDataByLocalLoginGameCenter03)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetUserDataStatus");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bLoadingUserDataByLocalLoginGameCenter03 = false;
							if (status == GameClient.GetServerDataStatus.Done)
							{
								string user_data = GameClient.Instance().sProp.GetString("UserData");
								if (string.IsNullOrEmpty(user_data) || user_data.Length <= 50)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									GetGuild(user_data);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								int error_code = GameClient.Instance().sProp.GetInt("GetUserDataCode");
								if(error_code == 2)
								{
									GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
									EnterGame(string.Empty);
								}
								else
								{
									ShowNetworkErrorUI();
								}
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI();
							}
						}
					}

					// Final step. Only response codes "0" and "noGuild" lead to EnterGame; any
					// other code with Done clears the flag and starts nothing further.
					if (m_bGetGuild)
					{
						GameClient.GetServerDataStatus status = (GameClient.GetServerDataStatus)GameClient.Instance().sProp.GetInt("GetGuild_Status");
						if (status != GameClient.GetServerDataStatus.Loading)
						{
							m_bGetGuild = false;
							string code = GameClient.Instance().sProp.GetString("GetGuildCode");
							if (status == GameClient.GetServerDataStatus.Done)
							{
								m_startUI.ShowPublicMessage(true);
								m_startUI.SetLoginProcessMessage(string.Empty);
								if (code == "0")
								{
									Guild got_guild = (Guild)GameClient.Instance().sProp.GetObject("GotGuild");
									// A null guild object under code "0" keeps the null that
									// GetGuild set, so the game starts with no guild.
									if (got_guild != null)
									{
										mGotGuild = got_guild;
									}
									EnterGame(m_strDeterminedUserData);
								}
								else if (code == "noGuild")
								{
									mGotGuild = null;
									EnterGame(m_strDeterminedUserData);
								}
							}
							else if (status == GameClient.GetServerDataStatus.Error)
							{
								ShowNetworkErrorUI("Failed to access to guild info, Click OK to Retry.");
							}
							else if (status == GameClient.GetServerDataStatus.Timeout)
							{
								ShowNetworkErrorUI("Loading Guild Info Timed out. Click OK to Retry.");
							}
						}
					}

				}
				else
				{
					ShowNetworkErrorUI();
				}
			}
		}


	}



	/// <summary>
	/// Starts or restarts a round. It clears only the device-id load and version-check flags; the
	/// other flags are cleared by their handlers when a result arrives. A round restarted during
	/// sign-in or a device-id fetch may therefore find those flags still set.
	/// </summary>
	private void StartOneRound()
	{
		m_bLoadingUserDataByDeviceID = false;
		m_bCheckingVersion = false;
		if (Utils.IsNetworkConnected())
		{
			m_fOneRoundTimer = 0.0f;
			m_bPauseOneRoundTimer = false;
			// Signs in to Game Center first when it is supported and not yet signed in. Otherwise
			// it goes straight to the version check.
			if (GameCenterPlugin.IsSupported())
			{
				if (GameCenterPlugin.IsLogin())
				{
					m_strGameCenterId = GameCenterPlugin.GetAccount();
					StartCheckVersion();
				}
				else
				{
					StartLoginGameCenter();
				}
			}
			else
			{
				StartCheckVersion();
			}
			// The loading image is shown only on the connected path; the offline path shows the
			// disconnect dialog instead.
			m_startUI.ShowLoadingImage(true);
			m_startUI.ShowPublicMessage(false);
		}
		else
		{
			m_startUI.ShowNetworkDisconnectDialog("Network Disconnected! Press OK to reconnect.");
		}
	}

	/// <summary>
	/// Login is asynchronous: Update polls LoginStatus each frame while m_bLoginGameCenter is set.
	/// </summary>
	private void StartLoginGameCenter()
	{
		GameCenterPlugin.Login();
		m_bLoginGameCenter = true;
		m_LoginGameCenterTimer = 0.0f;
		m_startUI.SetLoginProcessMessage("Signing on Game Center");
	}

	private void StartCheckVersion()
	{
		// Setting the flag before CheckVersion lets Update start waiting on m_bPassCheckVersion,
		// which CheckVersion clears.
		m_bCheckingVersion = true;
		
		CheckVersion();
		m_startUI.SetLoginProcessMessage("Detecting the Version");
	}

	public void GetInternetInfo()
	{
	}
	
	/// <summary>
	/// Always reports that no new version is available, with a fixed description.
	/// </summary>
	public Hola_UIDataCenter.NewVersionInfo GetNewVersionInfo()
	{
		Hola_UIDataCenter.NewVersionInfo ret = new Hola_UIDataCenter.NewVersionInfo();
		ret.hasNewVersion = false;
		ret.versionDesc = "An updated version is required to continue playing.";

		return ret;
	}
	
	public void OnClickStartButton()
	{
	}

	/// <summary>
	/// Does not reconnect at once: it arms the 3 s delayed check in Update.
	/// </summary>
	public void OnClickDisconnectOkButton()
	{
		m_fCheckNetworkConnectionStartTime = 0.0f;
		m_startUI.ShowLoadingImage(true);
	}

	public void OnClickOkButton()
	{
		// Opens the app update URL taken from the data config.
		string updateUrl = ConfigManager.Instance().GetDataConfig().GetAppITunesURL();
		Application.OpenURL(updateUrl);
	}

	/// <summary>
	/// Popup 01 Yes: it does not load anything yet. It keeps the round paused and asks for a second
	/// confirmation, warning that local progress will be overwritten.
	/// </summary>
	public void OnClickBindNewGameCenter01YesButton()
	{
		m_bPauseOneRoundTimer = true;
		m_startUI.ShowLoadingImage(false);
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		m_startUI.m_useLoginGameCenterPopPanel.Open(false);
		m_startUI.m_useLoginGameCenterPopPanel.SetTitle(string.Empty);
		m_startUI.m_useLoginGameCenterPopPanel.SetDescription("Syncing with Game Center will overwrite your local progress. Continue?");
	}

	/// <summary>
	/// Popup 01 No keeps the device's own account and its previously loaded data.
	/// </summary>
	public void OnClickBindNewGameCenter01NoButton()
	{
		GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
		GetGuild(m_strUserDataByDeviceID);
	}

	/// <summary>
	/// Popup 02 Yes links the device to the Game Center id, then continues with
	/// m_strUserDataByDeviceID. That field is empty unless an earlier long-data load set it, and
	/// with no data EnterGame starts the learn map.
	/// </summary>
	public void OnClickBindNewGameCenter02YesButton()
	{
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
		GetGuild(m_strUserDataByDeviceID);
	}

	public void OnClickBindNewGameCenter02NoButton()
	{
		GameApp.GetInstance().GetGameData().DeviceID = GameClient.Instance().m_ServerDeviceID;
		GetGuild(m_strUserDataByDeviceID);
	}
	
	/// <summary>
	/// Popup 03 handlers resume the round timer and start a new fetch by the local Game Center id;
	/// Yes and No differ only in whether the result is bound to the device.
	/// </summary>
	public void OnClickBindNewGameCenter03YesButton()
	{
		m_bPauseOneRoundTimer = false;
		m_startUI.ShowLoadingImage(true);
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		m_bLoadingLoginGameCenter = true;
		GameClient.Instance().GetUserData();
	}

	public void OnClickBindNewGameCenter03NoButton()
	{
		m_bPauseOneRoundTimer = false;
		m_startUI.ShowLoadingImage(true);
		m_bLoadingUserDataByLocalLoginGameCenter01 = true;
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GameClient.Instance().GetUserData();
	}

	/// <summary>
	/// Both UseLoginGameCenter01 buttons continue with the data already loaded for the Game Center
	/// id; only Yes binds it to the device.
	/// </summary>
	public void OnClickUseLoginGameCenter01YesButton()
	{
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
		GetGuild(m_strLocalLoginGameCenterUserData);
	}

	public void OnClickUseLoginGameCenter01NoButton()
	{
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GetGuild(m_strLocalLoginGameCenterUserData);
	}

	
	/// <summary>
	/// Binds first, then reloads the Game Center account under flag 02.
	/// </summary>
	public void OnClickUseLoginGameCenterYesButton()
	{
		m_bPauseOneRoundTimer = false;
        m_startUI.m_loadObjectUI.ShowLoadImage(true);
		GameClient.Instance().BindGameCenterAndDeviceId(GameClient.Instance().m_ServerDeviceID, m_strGameCenterId);
		m_bLoadingUserDataByLocalLoginGameCenter02 = true;
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GameClient.Instance().GetUserData();
	}
	
	public void OnClickUseLoginGameCenterNoButton()
	{
		m_bPauseOneRoundTimer = false;
        m_startUI.m_loadObjectUI.ShowLoadImage(true);
		m_bLoadingUserDataByLocalLoginGameCenter03 = true;
		GameApp.GetInstance().GetGameData().DeviceID = m_strGameCenterId;
		GameClient.Instance().GetUserData();
	}
	
	public void OnClickReconnectNewGameCenterOkButton()
	{
	}

	/// <summary>
	/// Retry path for every network error screen: it restarts the whole round, including the Game
	/// Center check and the version check.
	/// </summary>
	public void OnClickNetworkErrorOkButton()
	{
		m_startUI.ShowLoadingImage(true);
		
		StartOneRound();
	}
	
	/// <summary>
	/// Creates a GameObject carrying a CheckVersionScript and registers CheckVersionCallBack on it.
	/// The pass flag is then cleared so Update waits for that callback.
	/// </summary>
	public void CheckVersion()
	{
		GameObject tmpGo1 = Instantiate(new GameObject("_CheckVersion")) as GameObject;
		CheckVersionScript tmpScr = tmpGo1.AddComponent<CheckVersionScript>();
		tmpScr.SetCallBack(CheckVersionCallBack);

		m_bPassCheckVersion = false;
	}

	/// <summary>
	/// Only the final else sets the pass flag. Errors, a required update and server maintenance
	/// leave the chain stopped, with the version-check flag still set and the round timer paused.
	/// </summary>
	private void CheckVersionCallBack(CheckVersionScript.CheckVersionResult result)
	{
		if (result.Error)
		{
			m_startUI.ShowLoadingImage(false);
			
			m_startUI.ShowNetError();
			m_startUI.SetLoginProcessMessage("Failed to Detect Version. Click OK to Retry.");
		}
		else if (result.HaveNewVersion)
		{
			m_startUI.ShowLoadingImage(false);
            m_startUI.ShowNewVersion("An updated version is required to continue playing.");
			// A required update resets the launch counter that Awake increments.
			PlayerPrefs.SetInt("LoginTimes", 0);
		}
		else if (result.IsServerMaintain)
		{
			m_startUI.ShowLoadingImage(false);
			
			m_startUI.ShowLoadingImage(false);
			m_startUI.ShowServerMaintain(result.ServerMaintainContent);
			m_startUI.SetLoginProcessMessage(string.Empty);
		}
		else
		{
			m_bPassCheckVersion = true;
		}
	}

	/// <summary>
	/// Pauses the round timer so the 30 s limit does not advance while the error is shown. The
	/// empty default message clears the process text.
	/// </summary>
	public void ShowNetworkErrorUI(string errorMsg = "")
	{
		m_bPauseOneRoundTimer = true;
		m_startUI.ShowLoadingImage(false);
		m_startUI.ShowNetError();
		m_startUI.SetLoginProcessMessage(errorMsg);
		m_startUI.ShowPublicMessage(false);
	}

	/// <summary>
	/// Reads the saved Game Center id from "temp001" under Utils.SavePath: Base64 decode, then
	/// XXTEA decrypt with the game-data key, then UTF-8. It returns an empty string if the file is
	/// missing, the read throws, the file is empty, or decoding or decryption throws.
	/// </summary>
	public string GetGameCenterIdFromFile()
	{
		string retStr = string.Empty;
		string str1 = Utils.SavePath();
		string str2 = "temp001";
		string str3 = str1 + "/" + str2;
		if (File.Exists(str3))
		{
			bool bError = false;
			string str4 = string.Empty;
			StreamReader reader = null;
			try
			{
				reader = new StreamReader(str3);
				str4 = reader.ReadToEnd();
			}
			catch
			{
				bError = true;
			}
			finally
			{
				// Closing happens in finally so the file handle is released even if ReadToEnd
				// throws.
				if (reader != null)
				{
					reader.Close();
				}
			}
			if (!bError)
			{
				if (!string.IsNullOrEmpty(str4))
				{
					string encrypt_key = ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey();
					try
					{
						byte[] str5 = System.Convert.FromBase64String(str4);
						byte[] decryptData = XXTEAUtils.Decrypt(str5, System.Text.Encoding.UTF8.GetBytes(encrypt_key));
						retStr = System.Text.Encoding.UTF8.GetString(decryptData, 0, decryptData.Length);
					}
					catch (System.Exception)
					{
						bError = true;
					}
				}
				else
				{
					bError = true;
				}
			}
		}

		return retStr;
	}

	/// <summary>
	/// Overwrites (append false) the same "temp001" file with Utils.EncryptData output. Empty or
	/// null ids are ignored, so a failed sign-in never erases the last saved id.
	/// </summary>
	public void SaveGameCenterIdToFile(string gamecenter_id)
	{
		if (!string.IsNullOrEmpty(gamecenter_id))
		{
			string str1 = Utils.SavePath();
			string str2 = "temp001";
			string str3 = str1 + "/" + str2;
			string encrypt_key = ConfigManager.Instance().GetDataConfig().GetGameDataEncryptKey();
			string encodeData = Utils.EncryptData (gamecenter_id, encrypt_key);

			
			StreamWriter writer = new StreamWriter(str3, false);
	
			writer.Write(encodeData);
	
			writer.Flush();
			writer.Close();
		}
	}

	/// <summary>
	/// Callers must set GameData.DeviceID first, because the guild is requested for that id. The
	/// user data is held in m_strDeterminedUserData until the guild poll passes it to EnterGame.
	/// </summary>
	public void GetGuild(string user_data)
	{
		m_strDeterminedUserData = user_data;
		mGotGuild = null;
		m_bGetGuild = true;
		GameClient.Instance().GetGuild(GameApp.GetInstance().GetGameData().DeviceID);
		m_startUI.SetLoginProcessMessage("Loading Guild Info.");
		m_startUI.ShowPublicMessage(false);
		m_startUI.ShowLoadingImage(true);
	}
	
	/// <summary>
	/// Keeps DeviceID across GameData.Init and sets the guild before LoadData, then decides between
	/// the learn map and the main map.
	/// </summary>
	public void EnterGame(string user_data)
	{
		m_startUI.ShowLoadingImage(false);
		string device_id = GameApp.GetInstance().GetGameData().DeviceID;
		GameApp.GetInstance().GetGameData().Init();
		GameApp.GetInstance().GetGameData().DeviceID = device_id;
		GameApp.GetInstance().GetGameData().Guild = mGotGuild;
		bool bStartFromLearnModel = false;
		// Empty data always starts the learn map. Loaded data starts it only when
		// mLearnStageRecordCount is below 2 and mLearnMaxStage is 1 to 3.
		if (!string.IsNullOrEmpty(user_data))
		{
			GameApp.GetInstance().GetGameData().LoadData(user_data);
			if (GameApp.GetInstance().GetGameData().Guild != null
				&& !string.IsNullOrEmpty(GameApp.GetInstance().GetGameData().Guild.ID))
			{
				GameApp.GetInstance().GetGameData().CheckGuildRewardTimeOut();
			}

			// Example: count 1 with max stage 2 goes to the learn map. Count 1 with max stage 0 or
			// 5 sets the count to 2 and opens the map UI. A count of 2 or more skips the check and
			// opens the map UI.
			if (GameApp.GetInstance().GetGameData().mLearnStageRecordCount < 2)
			{
				if (GameApp.GetInstance().GetGameData().mLearnMaxStage > 0
				    && GameApp.GetInstance().GetGameData().mLearnMaxStage < 4)
				{
					bStartFromLearnModel = true;
				}
				else
				{
					GameApp.GetInstance().GetGameData().mLearnStageRecordCount = 2;
					bStartFromLearnModel = false;
				}
			}
		}
		else
		{
			bStartFromLearnModel = true;
		}

		if (bStartFromLearnModel)
		{
			// The learn map is played in local mode with no daily or guild task, and it loads
			// through the "Loading_NGUI" scene using LoadingUI.m_NextSceneName.
			GameApp.GetInstance().GetGameData().CurPlayMode = GamePlayMode.Local;
			GameApp.GetInstance().GetGameData().m_CurDailyTask = null;
			GameApp.GetInstance().GetGameData().CurGuildTask = null;
			GameApp.GetInstance().SetLoadMap(true);
			LoadingUI.m_NextSceneName = "BrariVex_Map_Learn";
			m_startUI.m_startFade.FadeOut("Loading_NGUI");
		}
		else
		{
			m_startUI.m_startFade.FadeOut("MapUI_NGUI");
		}
	}
}
