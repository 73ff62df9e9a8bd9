/*
 * Draws the two-team waiting-room screen and passes its button presses to Hola_RoomUI_ForUser,
 * which owns the network side. After each room event, Hola_RoomUI_ForUser rebuilds a list of
 * RoomData and hands it to ShowFirstRoomData and ShowSecondRoomData. Those fill group 0 with
 * Blue-team seats and group 1 with Red-team seats. Update runs the start countdown begun by
 * StartCountdown and re-enables the back button two seconds after Start. Both team views size
 * their loops by the static Hola_UIDataCenter.COUNTPERROWINROOM, which Hola_RoomUI_ForUser.Awake
 * sets from the play mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hola_RoomUI : MonoBehaviour
{
    public Hola_CommonPopPanel m_commonPopPanel = null;
    
    public TUILabel m_playModeText = null;
    public TUILabel m_roomStatusText = null;
    public Hola_TopGeneralUI m_topGeneral = null;
    public Hola_DataGroup[] m_roomDataGroup = null;

    public Halo_LoadObjectUI m_loadUI = null;

    public Hola_RoomUI_ForUser m_roomForUser = null;

    /// <summary>
    /// Last list handed in by either Show method; the caller's list reference is kept, so both team
    /// views read the same list.
    /// </summary>
    List<Hola_UIDataCenter.RoomData> m_roomDataList = null;

    /// <summary>
    /// Time.time at Start; Update sets it to -1 once the back button has been re-enabled, so that
    /// enable happens only once.
    /// </summary>
    private float m_enterTime = 0;

    /// <summary>
    /// m_iCountDown is the countdown length in seconds; m_fCountDown is the seconds remaining, and
    /// any value at or below zero means no countdown is running.
    /// </summary>
    private int m_iCountDown = 3;
    private float m_fCountDown = -1;

    // Use this for initialization
    void Awake()
    {
        // The popup starts hidden, and the load object is shown with its image off;
        // Hola_RoomUI_ForUser.Start turns the image on.
        m_commonPopPanel.Close();
        m_topGeneral.m_bankButton.Activate(false);
        m_topGeneral.m_optionButton.Activate(false);

        CommonModule_TUIMisc.ShowGameObjectRecursively(m_loadUI.gameObject, true);
        m_loadUI.ShowLoadImage(false);

        // Handlers are named by string together with this component's type name, so renaming any
        // Click_ method must be matched here.
        m_commonPopPanel.m_yesButton.AddInvokeEvent(gameObject, GetType().Name, "Click_YesButton", null);
        m_commonPopPanel.m_noButton.AddInvokeEvent(gameObject, GetType().Name, "Click_NoButton", null);
        m_commonPopPanel.m_okButton.AddInvokeEvent(gameObject, GetType().Name, "Click_OKButton", null);

        m_topGeneral.m_backButton.AddInvokeEvent(gameObject, GetType().Name, "Click_BackButton", null);
    }

    // Use this for initialization
    void Start()
    {
        m_enterTime = Time.time;
        // Back is blocked on entry; Update lifts this block two seconds later.
        m_topGeneral.m_backButton.Disable(true);
    }

    // Update is called once per frame
    void Update()
    {
        // A running countdown takes precedence, and while it stays above zero the back-button
        // timer is not checked.
        if (m_fCountDown > 0)
        {
            // Example: starting at 3 with a 0.02 s frame, 2.98 rounds to "Start in 3 seconds", and
            // 2.4 shows 2. Once the value falls to zero or below, the label is no longer written
            // and keeps its last text.
            m_fCountDown -= Time.deltaTime;
            m_roomStatusText.Text = "Start in " + Mathf.RoundToInt(m_fCountDown) + " seconds";
        }
        else
        {
            if (m_enterTime > 0)
            {
                // One-shot: after more than 2 seconds since Start, the back button is re-enabled
                // and m_enterTime is set to -1 so this branch never repeats.
                if ((Time.time - m_enterTime) > 2)
                {
                    m_enterTime = -1;
                    m_topGeneral.m_backButton.Disable(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the first COUNTPERROWINROOM slot objects in every group, so each group's
    /// m_dataGroup must hold at least that many entries.
    /// </summary>
    private void ShowRoomData(bool show)
    {
        for (int i = 0; i < m_roomDataGroup.Length; i++)
        {
            for (int j = 0; j < Hola_UIDataCenter.COUNTPERROWINROOM; j++)
            {

                CommonModule_TUIMisc.ShowGameObjectRecursively(m_roomDataGroup[i].m_dataGroup[j].gameObject, show);
            }
        }


    }

    /// <summary>
    /// Fills group 0 slot by slot. For each slot i it scans the list for a Blue-team entry whose
    /// seat maps to i, then draws that player or a "Waiting..." placeholder.
    /// </summary>
    public void ShowFirstRoomData(System.Collections.Generic.List<Hola_UIDataCenter.RoomData> listData)
    {
        m_roomDataList = listData;

        for (int i = 0; i < Hola_UIDataCenter.COUNTPERROWINROOM; i++)
        {
            bool foundUser = false;
            int realIndex = i;
            int j = 0;
            // After this loop, j is the matching index when it broke early, or Count when nothing
            // matched; m_roomDataList[j] is read below only in the found case.
            for (j = 0; j < m_roomDataList.Count; j++)
            {
                BrariVex.MiscData.enTeam team = GameSetup.GetTeamGroupOfSeat(m_roomDataList[j].seatIndex);
                if (team == BrariVex.MiscData.enTeam.Blue)
                {
                    // The room comment is re-parsed for every Blue entry, and with no current room
                    // no entry can match, so every slot shows as waiting.
                    TNetSdk.TNetRoom room = TNetManager.Instance().Connection.CurRoom;
                    if (room != null)
                    {
                        RoomComment roomComment = new RoomComment();
                        roomComment.ParseComment(room.Commnet);

                        // Seat-to-slot rule: a private room matches nothing, and a non-private
                        // room with the property uses the seat number itself. A room without the
                        // property uses seat/2, so seat 5 gives 5/2 = 2 and lands in slot 2.
                        if (roomComment.HavePrivateProperty())
                        {
                            if (roomComment.IsPrivate())
                            {
                                //4v4私密
                            }
                            else
                            {
                                //0-3
                                if (m_roomDataList[j].seatIndex == realIndex)
                                {
                                    foundUser = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            //公开
                            if(m_roomDataList[j].seatIndex/2 == realIndex)
                            {
                                foundUser = true;
                                break;
                            }

                        }

                    }
                    

                }
            }

            Hola_RoomDataUI dataUI = m_roomDataGroup[0].m_dataGroup[i].GetComponent<Hola_RoomDataUI>();

            if (foundUser)
            {
                dataUI.SetRoomData(m_roomDataList[j].iconName,
                    m_roomDataList[j].realName,
                    m_roomDataList[j].desc,
                      m_roomDataList[j].isYourSelf ? "L1" : "L2",
                      string.Empty, 
                      m_roomDataList[j].country);
                // The local player's entry gets its own name and description colours, while other
                // players share one colour for both.
                if (m_roomDataList[j].isYourSelf)
                {
                    dataUI.m_descText.Color = new Color(0.0000f, 0.1294f, 0.1882f, 1.0000f);
                    dataUI.m_nameText.Color = new Color(0.3961f, 0.6824f, 0.9922f, 1.0000f);
                }
                else {

                    dataUI.m_descText.Color = new Color(0.1686f, 0.2902f, 0.3294f, 1.0000f);
                    dataUI.m_nameText.Color = new Color(0.1686f, 0.2902f, 0.3294f, 1.0000f);
                }
                
                // Only entries with an icon get a click handler; the seat index travels as the
                // handler's data argument and is unboxed in Click_FirstTeamItemButton.
                if (string.IsNullOrEmpty(m_roomDataList[j].iconName) == false)
                {
                    int seatIndex = m_roomDataList[j].seatIndex;
                    dataUI.m_itemButton.AddInvokeEvent(gameObject, GetType().Name, "Click_FirstTeamItemButton", seatIndex);
                }
            }
            else
            {
                // An unmatched slot has its button disabled and is drawn empty with "Waiting...".
                dataUI.m_itemButton.Disable(true);
                dataUI.SetRoomData(string.Empty, string.Empty, string.Empty, "L2", "Waiting...", string.Empty);
            }

            // The wait-text colour is set for every slot, filled or not.
            dataUI.m_waitText.Color = new Color(0.0000f, 0.1294f, 0.1882f, 1.0000f);
        }


    }

    public void SetPlayModeText(string text)
    {
        m_playModeText.Text = text;
    }

    public void ShowLoadingUI(bool bShow)
    {
        m_loadUI.ShowLoadImage(bShow); ;
    }

    /// <summary>
    /// Restarts the countdown from m_iCountDown (3) and blocks the back button while it runs;
    /// Hola_RoomUI_ForUser calls this when a room is ready to start.
    /// </summary>
    public void StartCountdown()
    {
        m_fCountDown = m_iCountDown;
        m_topGeneral.m_backButton.Disable(true);
    }


    /// <summary>
    /// Same scan as ShowFirstRoomData but for Red-team entries into group 1. In a non-private room
    /// with the property, slot i matches seat i + COUNTPERROWINROOM, so with 4 per row, seat 6
    /// lands in slot 2.
    /// </summary>
    public void ShowSecondRoomData(System.Collections.Generic.List<Hola_UIDataCenter.RoomData> listData)
    {
        m_roomDataList = listData;

        for (int i = 0; i < Hola_UIDataCenter.COUNTPERROWINROOM; i++)
        {
            bool foundUser = false;
            int tempI = i;
            int j = 0;
            for (j = 0; j < m_roomDataList.Count; j++)
            {
                BrariVex.MiscData.enTeam team = GameSetup.GetTeamGroupOfSeat(m_roomDataList[j].seatIndex);
                if (team == BrariVex.MiscData.enTeam.Red)
                {
                    TNetSdk.TNetRoom room = TNetManager.Instance().Connection.CurRoom;
                    if (room != null)
                    {
                        RoomComment roomComment = new RoomComment();
                        roomComment.ParseComment(room.Commnet);

                        if (roomComment.HavePrivateProperty())
                        {
                            if (roomComment.IsPrivate())
                            {
                                //有特殊属性，4v4私密
                            }
                            else
                            {
                                if (m_roomDataList[j].seatIndex == tempI + Hola_UIDataCenter.COUNTPERROWINROOM)
                                {
                                    foundUser = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (m_roomDataList[j].seatIndex / 2 == tempI)
                            {
                                foundUser = true;
                                break;
                            }

                        }

                    }
                   
                }
            }

            // Group 1 is the Red side; the local player gets "H1" and the colours below, mirroring
            // the Blue side's "L1" styling.
            Hola_RoomDataUI dataUI = m_roomDataGroup[1].m_dataGroup[i].GetComponent<Hola_RoomDataUI>();
            if (foundUser)
            {
                dataUI.SetRoomData(m_roomDataList[j].iconName,
                    m_roomDataList[j].realName,
                    m_roomDataList[j].desc,
                      m_roomDataList[j].isYourSelf ? "H1" : "H2",
                      string.Empty,
                      m_roomDataList[j].country);

                if (m_roomDataList[j].isYourSelf)
                {
                    dataUI.m_descText.Color = new Color(0.2f, 0.0f, 0.0f, 1.0f);  //330000
                    dataUI.m_nameText.Color = new Color(0.7490f, 0.0039f, 0.0039f, 1.0000f);
                }
                else
                {
                    dataUI.m_descText.Color = new Color(0.4039f, 0.0118f, 0.0118f, 1.0000f);
                    dataUI.m_nameText.Color = new Color(0.4039f, 0.0118f, 0.0118f, 1.0000f);
                }

                if (string.IsNullOrEmpty(m_roomDataList[j].iconName) == false)
                {
                    int seatIndex = m_roomDataList[j].seatIndex;
                    dataUI.m_itemButton.AddInvokeEvent(gameObject, GetType().Name, "Click_SecondTeamItemButton", seatIndex);
                }
            }
            else
            {
                dataUI.m_itemButton.Disable(true);
                dataUI.SetRoomData(string.Empty, string.Empty, string.Empty, "H2", "Waiting...", string.Empty);
            }

            dataUI.m_waitText.Color = new Color(0.4039f, 0.0118f, 0.0118f, 1.0000f);


        }


    }


    /// <summary>
    /// Only event type 3 is acted on; data is the boxed seat index registered in ShowFirstRoomData.
    /// </summary>
    void Click_FirstTeamItemButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            int seatIndex = (int)data;
            m_roomForUser.OnClickFirstTeamItemButton(seatIndex);
        }
    }

    /// <summary>
    /// Same as the first-team handler, with the seat index registered in ShowSecondRoomData.
    /// </summary>
    void Click_SecondTeamItemButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            int seatIndex = (int)data;
            m_roomForUser.OnClickSecondTeamItemButton(seatIndex);
        }
    }

    /// <summary>
    /// Leaves the room via Hola_RoomUI_ForUser.OnClickBackButton, which disconnects and loads the
    /// map scene.
    /// </summary>
    void Click_BackButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_roomForUser.OnClickBackButton();
        }
    }

    /// <summary>
    /// Yes and No only close the popup.
    /// </summary>
    void Click_YesButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
        }
    }


    void Click_NoButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
        }

    }

    /// <summary>
    /// OK closes the popup, then Hola_RoomUI_ForUser.OnClickOKButton leaves the room, so an error
    /// popup's OK returns the player to the map scene.
    /// </summary>
    void Click_OKButton(TUIControl control, int eventType, float wparam, float lparam, object data)
    {
        if (eventType == 3)
        {
            m_commonPopPanel.Close();
            this.m_roomForUser.OnClickOKButton();
        }

    }

}
