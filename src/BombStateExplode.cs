using UnityEngine;

/// <summary>
/// The carrier brought the box into the other team's stronghold and its team scored (Bomb.Explode).
/// The box closes where it is; SHOW_TIME seconds after the explosion (by network time) the room
/// master sends it home, shielded for IDLE_WAIT_TIME seconds (Bomb.Idle, which tells the room).
/// </summary>
public class BombStateExplode : BombState {
	public const float SHOW_TIME = 3f;
	public const float IDLE_WAIT_TIME = 10f;

	private double explodeTime;
	private bool sentHome;

	public override void Enter(Bomb bomb, double startTime, object data = null) {
		base.Enter(bomb, startTime, data);
		explodeTime = startTime;
		sentHome = false;

		bomb.transform.parent = null;
		bomb.CanAttack = false;
		bomb.HideName();
		bomb.HideEffect();
		bomb.HideBeam();
		bomb.DestroyGuards();
	}

	public override void OnUpdate(float deltaTime) {
		base.OnUpdate(deltaTime);
		if (!sentHome && TNetManager.Instance().IsConnected && Bomb.RoomOwnerIsMe &&
		    (TNetManager.Instance().Connection.TimeManager.NetworkTime - explodeTime) / 1000.0 >= SHOW_TIME) {
			sentHome = true;
			bomb.Idle(IDLE_WAIT_TIME);
		}
	}
}
