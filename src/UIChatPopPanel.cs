/*
 * Shows a singleton popup near a chat entry that offers player and guild lookups. Open places it,
 * stores the ids and hooks GameClient's response callbacks. The show methods send a request and
 * record the requested id. Each callback drops responses whose id differs, then closes the popup
 * and passes the data to the chat room's player or guild panel. Close unhooks the callbacks and
 * clears all ids.
 */
using System;
using UnityEngine;

public class UIChatPopPanel : MonoBehaviour {

	private static UIChatPopPanel instance;

	[SerializeField]
	private UIImageButton playerInfoButton;

	[SerializeField]
	private UIImageButton guildInfoButton;

	private string userId = string.Empty;
	private string guildId = string.Empty;
	private string currentId = string.Empty;

	private static ListItemCallbackBridge.Callback_Toggle gameAction;

	public static UIChatPopPanel Instance {
		get { return UIChatPopPanel.instance; }
	}

	private void Awake() {
		UIChatPopPanel.instance = this;
	}

	private void Start() {
		this.Close();
	}

	public void Open(Vector2 worldPos, Vector2 offset, string userId, string guildId) {
		// Converts the world point into the parent's local space by adding the panel's own local
		// position.
		Vector3 localPos = this.transform.InverseTransformPoint(worldPos) + this.transform.localPosition;
		this.gameObject.SetActive(true);
		this.transform.localPosition = new Vector3(localPos.x + offset.x, localPos.y + offset.y, this.transform.localPosition.z);
		this.userId = userId;
		this.guildId = guildId;
		this.currentId = string.Empty;
		// With a null or empty guild id there is no guild to request.
		this.guildInfoButton.isEnabled = !string.IsNullOrEmpty(guildId);

		// Assignment replaces any handler already set on the client.
		GameClient.Instance().getUserDataOtherCallback = this.GetUserDataOtherCallback;
		GameClient.Instance().getGuildInfoCallback = this.GetGuildInfoCallback;
	}

	public void Close() {
		GameClient.Instance().getUserDataOtherCallback = null;
		GameClient.Instance().getGuildInfoCallback = null;
		this.gameObject.SetActive(false);
		this.userId = string.Empty;
		this.guildId = string.Empty;
		this.currentId = string.Empty;
	}

	public void ShowPlayerInfo() {
		GameClient.Instance().GetUserDataOther(this.userId, GameClient.DataPlatform.None);
		this.currentId = this.userId;
	}

	public void ShowGuildInfo() {
		GameClient.Instance().GetGuildInfo(this.guildId);
		this.currentId = this.guildId;
	}

	private void GetUserDataOtherCallback(BrariVex.GameData gameData) {
		// Drops responses for other ids, and any response while currentId is empty.
		if (!this.currentId.Equals(gameData.DeviceID)) {
			return;
		}

		this.Close();
		UIChatRoom.playerPanel.Open(gameData);
	}

	private void GetGuildInfoCallback(BrariVex.Guild guild) {
		if (!this.currentId.Equals(guild.ID)) {
			return;
		}

		this.Close();
		// The callback opens the player panel for uid only when remove is true.
		UIChatRoom.guildPanel.Show(guild, true, (bool remove, int index, string uid) => {
			if (remove) {
				UIChatRoom.playerPanel.Open(uid, GameClient.DataPlatform.None);
			}
		}, null, null);
	}

	public void OnBlockPressed() {
	}
}
