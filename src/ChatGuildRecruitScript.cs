/*
 * Shows a loading overlay while it opens a fresh team-battle connection to a room reached from a
 * guild message, then either loads the TeamBattleUI scene or reports the failure in a common
 * popup. Init starts the sequence, and the connect, login and join-room handlers respond as
 * EventCenter raises each result. Clicking OK deactivates this object, and its OnDisable drops the
 * subscriptions.
 */
using UnityEngine;

public class ChatGuildRecruitScript : MonoBehaviour {

    /// <summary>
    /// Created under this transform on the first Init and reused on later calls.
    /// </summary>
    TeamBattleLoginScript mLoginScript;

    public GameObject mLoadingUI;
    public GameCommonPopPanel mNetworkErrorPopPanel;

    public void Init(int roomId)
    {
        if(mLoginScript == null)
        {
            GameObject teamBattleLoginTemp = new GameObject("TeamBattleLogin");
            teamBattleLoginTemp.transform.parent = this.transform;
            mLoginScript = teamBattleLoginTemp.AddComponent<TeamBattleLoginScript>();
        }

        // Any live connection is dropped first, so every Init starts a new connect, login and join
        // sequence for roomId.
        if(TNetManager.Instance().IsConnected)
        {
            TNetManager.Instance().DisConnect();
        }

        // Init subscribes the handlers each time it is called, and they are removed in OnDisable
        // and OnDestroy. They are added before Connect so they are in place when its results
        // arrive.
        EventCenter.Instance.Register<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Register<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Register<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);

        // The enter type and room id are static fields on TeamBattleLoginScript, and they are set
        // before Connect starts the sequence.
        TeamBattleLoginScript.SetRoomEnterType(TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_GuildMsg);
        TeamBattleLoginScript.siRoomID = roomId;
        mLoginScript.Connect();

        // The overlay stays up until a failure or the OK button hides it. Any popup left over from
        // an earlier attempt is closed.
        mLoadingUI.gameObject.SetActive(true);
        mNetworkErrorPopPanel.Close();
    }	
	
    void Awake()
    {
        // Links the popup's OK button to OnClickNetworkErrorOK by method name, so that method must
        // keep its name.
        GuildUI.SetCommonPopPanelCallback(this, mNetworkErrorPopPanel, "OnClickNetworkErrorOK");
    }
    void OnDisable()
    {
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);
    }
    void OnDestroy()
    {
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Unregister<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);
    }
    /// <summary>
    /// A code below 0 and a code of exactly 0 both hide the overlay and show "Network Error!". A
    /// positive code does nothing here, and the flow waits for the login and join-room events.
    /// </summary>
    void ConnectResult(object sender, TeamBattleEvent.NetworkConnectResult evt)
    {
        int iResult = evt.miResultCode;

        // Failed
        if (iResult < 0)
        {
            mLoadingUI.gameObject.SetActive(false);

            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");

            return;
		}

        // Except
        if (iResult == 0)
        {
            mLoadingUI.gameObject.SetActive(false);

            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
            return;
        }


        // OK
        if (iResult > 0)
        {

        }
    }

    void LoginResult(object sender, TeamBattleEvent.NetworkLoginResult evt)
    {
        int iResult = evt.miResultCode;

        // Failed
        if (iResult < 0)
        {
            mLoadingUI.gameObject.SetActive(false);
            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
            return;
        }

        // Except
        if (iResult == 0)
        {
            mLoadingUI.gameObject.SetActive(false);
            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
            return;
        }


        // OK
        if (iResult > 0)
        {

        }
    }

    /// <summary>
    /// On success the TeamBattleUI scene replaces the current one. On failure the overlay is hidden
    /// and the event's own error text is shown.
    /// </summary>
    void JoinRoomResult(object sender, TeamBattleEvent.JoinRoomEvent evt)
    {
        
        if (evt.mbEnterRoomSuccess)
        {
            Application.LoadLevel("TeamBattleUI");
        }
        else
        {
            mLoadingUI.gameObject.SetActive(false);
            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription(evt.mStrErrorMsg);
        }
    }

    /// <summary>
    /// Ends the attempt: the popup and overlay close, and deactivating this object runs OnDisable,
    /// which unsubscribes all three handlers.
    /// </summary>
    void OnClickNetworkErrorOK()
    {
        mNetworkErrorPopPanel.Close();
        mLoadingUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
