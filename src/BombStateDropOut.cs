using UnityEngine;
using BrariVex;

/// <summary>
/// The carrier died or left the room: the box drops to the ground where it was, closes, and any
/// player who touches it may take it (as in Idle). If nobody has taken it RETURN_TIME seconds after
/// the drop (by network time), the room master sends it home (Bomb.Idle, which tells the room).
/// </summary>
public class BombStateDropOut : BombState {
	public const float RETURN_TIME = 15f;

	private double dropTime;
	private bool sentHome;

	public override void Enter(Bomb bomb, double startTime, object data = null) {
		base.Enter(bomb, startTime, data);
		dropTime = startTime;
		sentHome = false;

		bomb.transform.parent = null;
		RaycastHit hitInfo;
		// Layer 9 is the ground, as for the pickup items.
		if (Physics.Raycast(bomb.transform.position, Vector3.down, out hitInfo, 100f, 1 << 9)) {
			bomb.transform.position = hitInfo.point;
		}
		bomb.CanAttack = false;
		bomb.HideName();
		bomb.DestroyGuards();
		bomb.PlayIdleAnim();
		bomb.GetComponent<Collider>().enabled = true;
	}

	public override void OnTriggerEnter(Collider collider) {
		Player player = GameApp.GetInstance().GetGameScene().GetPlayer();
		// Only the local player asks for the box; the others learn the new owner from the room.
		if (player != null && collider.transform.root.gameObject == player.PlayerObject && player.HP > 0f) {
			bomb.TryPickup(player);
		}
	}

	public override void OnUpdate(float deltaTime) {
		base.OnUpdate(deltaTime);
		if (!sentHome && TNetManager.Instance().IsConnected && Bomb.RoomOwnerIsMe &&
		    (TNetManager.Instance().Connection.TimeManager.NetworkTime - dropTime) / 1000.0 >= RETURN_TIME) {
			sentHome = true;
			bomb.Idle();
		}
	}
}
