/*
 * Defines the state objects that Bomb swaps in on each transition. BombState.Enter stores the
 * bomb, the start network time and optional data, then publishes a BombStateChangeEvent; the
 * subclasses call it first and then adjust the bomb. The idle state waits out a delay behind a
 * shield with the collider off and lets the local player request a pickup. The pickup state
 * carries the bomb beside its owner, drives its attacks and explodes it at an enemy stronghold.
 */
using UnityEngine;
using BrariVex;

//为了实现网络同步逻辑统一而添加的父实现类
public class BombState {
	public Bomb bomb;
	private double startTime;

	//不同盒子状态下需要的数据
	private object data;

	public bool Precondition() {
		throw new System.Exception("The method or operation is not implemented.");
	}
	public virtual void Enter(Bomb bomb, double startTime, object data = null) {
		this.bomb = bomb;
		this.startTime = startTime;
		this.data = data;

		EventCenter.Instance.Publish<BombStateChangeEvent>(null, new BombStateChangeEvent(this));
	}

	public virtual void Exectue() {

	}

	public virtual void Exit() {

	}

	public virtual void OnTriggerEnter(Collider collider) {

	}

	public virtual void OnUpdate(float deltaTime) {

	}
}

//闲置状态
public class BombStateIdle : BombState {
	private float timer;
	private bool needWait;
	public override void Enter(Bomb bomb, double startTime, object data = null) {
		base.Enter(bomb, startTime, data);

		bomb.ToBornPosition();
		bomb.PlayIdleAnim();
		bomb.HideName();
		bomb.CanAttack = false;

		float time = 0f;
		if (data != null) {
			time = (float)data;
		}

		needWait = time > 0f;
		if (needWait) {
			bomb.CreateShield();
			// startTime minus now is read as milliseconds, so network delay shortens the wait:
			// with a 10 s wait broadcast 2000 ms ago, timer is 10 - 2 = 8. A start time ahead of
			// the local clock is clamped to 10.
			timer = Mathf.Min(time + (float)(startTime - TNetManager.Instance().Connection.TimeManager.NetworkTime) / 1000f, time);
			bomb.GetComponent<Collider>().enabled = false;
			EventCenter.Instance.Publish<ShowBombIdleWaittingTimeEvent>(this, new ShowBombIdleWaittingTimeEvent(timer));
		} else {
			bomb.DestroyShield();
		}
		
		bomb.DestroyGuards();
	}
	
	public override void OnTriggerEnter(Collider collider) {
		Player player = GameApp.GetInstance().GetGameScene().GetPlayer();
		// Only the local player's own collider triggers a request; other clients pick up through
		// their own triggers.
		if (collider.transform.root.gameObject == player.PlayerObject) {
			bomb.TryPickup(player);
		}
	}
	
	public override void OnUpdate(float deltaTime) {
		base.OnUpdate(deltaTime);
		if (needWait) {
			timer -= deltaTime;
			if (timer <= 0f) {
				bomb.DestroyShield();
				bomb.GetComponent<Collider>().enabled = true;
				needWait = false;
			}
		} 
	}
}


//激活并被拾取状态
public class BombStatePickup : BombState {
	//在锁定状态下会寻找敌人，攻击
	public override void Enter(Bomb bomb, double startTime, object data = null) {
		base.Enter(bomb, startTime, data);

		bomb.CreateGuards();
		bomb.DestroyShield();
		bomb.PlayOpenAnim();
	}

	
	public override void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.layer == LayerMask.NameToLayer("Stronghold")) {
			Stronghold sh = collider.GetComponent<Stronghold>();
			//如果不是自家的领地
			if (bomb.Owner.m_iNGroupID != sh.groupId && GameApp.GetInstance().GetGameScene().IsMaster(bomb.Owner)) {
				bomb.Explode();
			}
		}
	}
	
	public override void OnUpdate(float deltaTime) {
		base.OnUpdate(deltaTime);
		if (bomb.Owner != null) {
			// The offset is in the owner's local space, so the bomb follows the owner's turns.
			bomb.transform.position = bomb.Owner.GetTransform().TransformPoint(new Vector3(1.6f, 1.4f, -2.1f));
			bomb.BombAttackUpdate();
		}
	}
}
