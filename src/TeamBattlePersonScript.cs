/*
 * Opens a fresh team-battle connection to a room the player was invited to, with the same flow as
 * the guild variant. Init drops any live connection, subscribes the connect, login and join-room
 * handlers, stores the room id and enter type on TeamBattleLoginScript's static state, and calls
 * Connect. A successful join loads TeamBattleUI, and any failure opens the common popup.
 */
using UnityEngine;

public class TeamBattlePersonScript : MonoBehaviour
{

    /// <summary>
    /// Created lazily as a child object by the first Init and kept for later calls.
    /// </summary>
    TeamBattleLoginScript mLoginScript;

    public GameObject mLoadingUI;
    public GameCommonPopPanel mNetworkErrorPopPanel;

    public void Init(int roomId)
    {
        if (mLoginScript == null)
        {
            GameObject teamBattleLoginTemp = new GameObject("TeamBattleLogin");
            teamBattleLoginTemp.transform.parent = this.transform;
            mLoginScript = teamBattleLoginTemp.AddComponent<TeamBattleLoginScript>();
        }

        // Disconnecting first means a connection that is still open from earlier play cannot carry
        // this attempt.
        if (TNetManager.Instance().IsConnected)
        {
            TNetManager.Instance().DisConnect();
        }

        // Subscribed on every Init and removed when the object is disabled or destroyed. They are
        // in place before Connect can report results.
        EventCenter.Instance.Register<TeamBattleEvent.NetworkConnectResult>(ConnectResult);
        EventCenter.Instance.Register<TeamBattleEvent.NetworkLoginResult>(LoginResult);
        EventCenter.Instance.Register<TeamBattleEvent.JoinRoomEvent>(JoinRoomResult);

        // Marks this entry as coming from a personal invite, and the room id is set statically
        // before Connect.
        TeamBattleLoginScript.SetRoomEnterType(TeamBattleLoginScript.enTeamBattleRoomEnterType.EnterType_InvitePerson);
        TeamBattleLoginScript.siRoomID = roomId;
        mLoginScript.Connect();

        mLoadingUI.gameObject.SetActive(true);
        mNetworkErrorPopPanel.Close();
    }	

    void Awake()
    {
        // Binds the popup's OK button by method name to OnClickNetworkErrorOK.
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
    /// Unlike the join failure path, a connect failure does not hide the loading overlay. For
    /// example, code -1 or 0 opens "Network Error!" over the still-visible overlay, which stays
    /// until OK is clicked. A positive code leaves the flow waiting.
    /// </summary>
    void ConnectResult(object sender, TeamBattleEvent.NetworkConnectResult evt)
    {
        int iResult = evt.miResultCode;

        // Failed
        if (iResult < 0)
        {
            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
            
            return;
        }

        // Except
        if (iResult == 0)
        {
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
    /// Handles codes the same way as ConnectResult: zero or less shows the generic error with the
    /// overlay left on, and a positive code waits for the join event.
    /// </summary>
    void LoginResult(object sender, TeamBattleEvent.NetworkLoginResult evt)
    {
        int iResult = evt.miResultCode;

        // Failed
        if (iResult < 0)
        {
            mNetworkErrorPopPanel.Open();
            mNetworkErrorPopPanel.SetTitle(string.Empty);
            mNetworkErrorPopPanel.SetDescription("Network Error!");
            return;
        }

        // Except
        if (iResult == 0)
        {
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
    /// Only this path decides between the scene load and the server's error text, and its failure
    /// branch hides the overlay itself.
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
    /// Deactivating the object triggers OnDisable, so no handler stays subscribed after OK.
    /// </summary>
    void OnClickNetworkErrorOK()
    {
        mNetworkErrorPopPanel.Close();
        mLoadingUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
