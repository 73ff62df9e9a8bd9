/*
 * Drives one seat row of the red team and behaves the same as the blue-team row script. Awake
 * starts the row greyed out. SetEmpty turns it into a clickable waiting seat, and SetParam fills
 * it with a player's name, level, avatar and flag sprites. The device id and seat index saved by
 * those calls decide what a click does: it either asks to sit here or opens the occupant's player
 * panel.
 */
using UnityEngine;
using static GameClient;

public class RoomRedTeamItemScript : MonoBehaviour {

    private string mDeviceID = string.Empty;
    public UIToggle mClickToggle = null;
    public UISprite mImgDisable = null;
    public UISprite mImgNormalMySelf = null;
    public UISprite mImgNormalOther = null;
    public UISprite mImgWaiting = null;

    public UILabel mName = null;
    public UILabel mLevel = null;
    public UISprite mAvtIcon = null;             // 玩家头像
    public UISprite mCountryIcon = null;         // 国旗

    /// <summary>
    /// Starts at -1, and while it is negative OnSelected never requests a seat change.
    /// </summary>
    private int miSeatIndex = -1;
    private Color mColorSelf = new Color(43.0f / 255.0f, 74.0f / 255.0f, 84.0f / 255);

    /// <summary>
    /// Every row begins disabled, so a seat the room never fills stays greyed out.
    /// </summary>
    void Awake() {
        Disable();
    }
    public void Disable() {
        mClickToggle.gameObject.SetActive(false);
        mImgDisable.gameObject.SetActive(true);
        mImgNormalMySelf.gameObject.SetActive(false);
        mImgNormalOther.gameObject.SetActive(false);
        mImgWaiting.gameObject.SetActive(false);
        mDeviceID = string.Empty;
        mName.text = string.Empty;
        mLevel.text = string.Empty;
        mAvtIcon.spriteName = string.Empty;
        mCountryIcon.spriteName = string.Empty;
    }

    /// <summary>
    /// Clearing the device id here is what lets a later click be treated as a request for this
    /// seat.
    /// </summary>
    public void SetEmpty(int seatIndex) {
        miSeatIndex = seatIndex;
        mClickToggle.gameObject.SetActive(true);
        mImgDisable.gameObject.SetActive(false);
        mImgNormalMySelf.gameObject.SetActive(false);
        mImgNormalOther.gameObject.SetActive(false);
        mImgWaiting.gameObject.SetActive(true);
        mDeviceID = string.Empty;
        mName.text = string.Empty;
        mLevel.text = string.Empty;
        mAvtIcon.spriteName = string.Empty;
        mCountryIcon.spriteName = string.Empty;
    }

    /// <summary>
    /// Shows the self background when the flag is true and the other-player background otherwise,
    /// and stores the seat and device id for OnSelected.
    /// </summary>
    public void SetParam(int seat_index, string device_id, bool bIsMyself, string name
                         , int level, string avtIcon, string country) {
        miSeatIndex = seat_index;
        mDeviceID = device_id;
        mClickToggle.gameObject.SetActive(true);
        mImgDisable.gameObject.SetActive(false);
        mImgWaiting.gameObject.SetActive(false);
        if (bIsMyself == true) {
            mImgNormalMySelf.gameObject.SetActive(true);
            mImgNormalOther.gameObject.SetActive(false);
        }
        else {
            mImgNormalMySelf.gameObject.SetActive(false);
            mImgNormalOther.gameObject.SetActive(true);
        }
        mName.text = name;
        mLevel.text = "LV " + level;
        mAvtIcon.spriteName = avtIcon;
        mCountryIcon.spriteName = country;
    }

    /// <summary>
    /// A free seat with a valid index publishes ChangeSeatIndex carrying that index. An occupied
    /// seat opens the occupant's profile through UIChatRoom.playerPanel instead.
    /// </summary>
    public void OnSelected() {
        if(string.IsNullOrEmpty(mDeviceID) && miSeatIndex >= 0)
        {
            EventCenter.Instance.Publish<TeamBattleEvent.ChangeSeatIndex>(this, new TeamBattleEvent.ChangeSeatIndex(miSeatIndex));
        }
        else
        {
            UIChatRoom.playerPanel.Open(mDeviceID, DataPlatform.None);
        }
    }
}
