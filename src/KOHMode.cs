using UnityEngine;
using TNetSdk;
using BrariVex;

/// <summary>
/// King of the hill, on the *_ModeKOH maps beside KOHRadius (the hill: radius and tower) and
/// KOHRandomPositions (where it may stand). Once a second of battle the room master counts the
/// living players inside the hill's radius: a team alone there holds it (state -1 blue, 1 red,
/// 0 nobody or both) and scores SCORE_PER_PLAYER for each of its players there; every
/// MOVE_INTERVAL seconds the hill moves, and every BAG_INTERVAL seconds held it throws a KOH bag
/// that only the holders may take (none in private rooms, like the other drops). The master
/// writes state, hill index and the team scores to R_KOHInfo and ends the battle when a team
/// reaches VICTORY_SCORE. Every client applies
/// R_KOHInfo (UpdateKOHInfoEvent): the scores into GameSetup's team gold, the hill's place,
/// and ChangePositionEvent when it moved; and makes the bags that the master threw.
/// </summary>
public class KOHMode : MonoBehaviour
{
	public const int VICTORY_SCORE = 300;
	public const int SCORE_PER_PLAYER = 2;
	public const float MOVE_INTERVAL = 60f;
	public const float BAG_INTERVAL = 10f;
	private const float BagHeight = 2f;
	private const float BagMinRadius = 3f;
	private const float BagMaxRadius = 6f;

	public KOHRadius hill;
	public KOHRandomPositions positions;

	private int m_Index = -1;
	private float m_TickTimer = 0f;
	private float m_MoveTimer = 0f;
	private float m_BagTimer = 0f;

	void Awake()
	{
		if (hill == null)
		{
			hill = FindObjectOfType<KOHRadius>();
		}
		if (positions == null)
		{
			positions = FindObjectOfType<KOHRandomPositions>();
		}
		EventCenter.Instance.Register<UpdateKOHInfoEvent>(OnUpdateKOHInfo);
		EventCenter.Instance.Register<UpdateSpawnPickupItemEvent>(OnUpdateSpawnPickupItem);
	}

	void OnDestroy()
	{
		EventCenter.Instance.Unregister<UpdateKOHInfoEvent>(OnUpdateKOHInfo);
		EventCenter.Instance.Unregister<UpdateSpawnPickupItemEvent>(OnUpdateSpawnPickupItem);
	}

	void Update()
	{
		GameSetup setup = GameSetup.Instance;
		if (setup == null || !TNetManager.Instance().IsConnected || !setup.RoomOwnerIsMe || setup.m_bIsSendBattleEndMsg || setup.GetBattleTime() <= 0f)
		{
			return;
		}
		if (m_Index < 0)
		{
			positions.GetPosition();
			SendKOHInfo(0, positions.GetCurrentIndex(), setup.BlueTeamGold, setup.RedTeamGold);
		}
		m_TickTimer += Time.deltaTime;
		if (m_TickTimer < 1f)
		{
			return;
		}
		m_TickTimer -= 1f;

		int blue = 0;
		int red = 0;
		Vector3 center = hill.transform.position;
		foreach (Player player in PlayerManager.Instance.GetRecipientPlayerList())
		{
			if (player.HP <= 0f || player.GetTransform() == null)
			{
				continue;
			}
			Vector3 d = player.GetTransform().position - center;
			d.y = 0f;
			if (d.sqrMagnitude <= hill.radius * hill.radius)
			{
				if (player.m_iNGroupID == 1)
				{
					blue++;
				}
				else if (player.m_iNGroupID == 2)
				{
					red++;
				}
			}
		}
		int state = (blue > 0 && red == 0) ? -1 : ((red > 0 && blue == 0) ? 1 : 0);
		if (state == -1)
		{
			setup.BlueTeamGold = Mathf.Min(VICTORY_SCORE, setup.BlueTeamGold + SCORE_PER_PLAYER * blue);
		}
		else if (state == 1)
		{
			setup.RedTeamGold = Mathf.Min(VICTORY_SCORE, setup.RedTeamGold + SCORE_PER_PLAYER * red);
		}

		m_BagTimer = state != 0 ? m_BagTimer + 1f : 0f;
		if (m_BagTimer >= BAG_INTERVAL)
		{
			m_BagTimer = 0f;
			if (!GameApp.GetInstance().GetGameData().PrivateRoom)
			{
				ThrowBag(state == -1 ? 1 : 2);
			}
		}

		int index = m_Index;
		m_MoveTimer += 1f;
		if (m_MoveTimer >= MOVE_INTERVAL)
		{
			m_MoveTimer = 0f;
			positions.GetRandomPosition();
			index = positions.GetCurrentIndex();
		}

		SendKOHInfo(state, index, setup.BlueTeamGold, setup.RedTeamGold);
		if (setup.BlueTeamGold >= VICTORY_SCORE || setup.RedTeamGold >= VICTORY_SCORE)
		{
			setup.ReqBattleEnd();
		}
	}

	private void SendKOHInfo(int state, int index, int blue, int red)
	{
		SFSObject info = new SFSObject();
		info.PutInt("state", state);
		info.PutInt("index", index);
		info.PutInt("blue", blue);
		info.PutInt("red", red);
		TNetManager.Instance().SetRoomVariable(TNetRoomVarType.R_KOHInfo, info);
		Apply(index, blue, red);
	}

	private void OnUpdateKOHInfo(object sender, UpdateKOHInfoEvent evt)
	{
		Apply(evt.Index, evt.BlueTeamGold, evt.RedTeamGold);
	}

	private void Apply(int index, int blue, int red)
	{
		if (GameSetup.Instance != null)
		{
			GameSetup.Instance.BlueTeamGold = blue;
			GameSetup.Instance.RedTeamGold = red;
		}
		if (index >= 0 && index != m_Index)
		{
			m_Index = index;
			positions.SetCurrent(index);
			hill.transform.position = positions.GetPosition();
			if (hill.tower != null)
			{
				hill.tower.transform.position = hill.transform.position;
			}
			EventCenter.Instance.Publish<ChangePositionEvent>(this, new ChangePositionEvent());
		}
	}

	/// <summary>
	/// The master makes the bag, lets it fly from above the hill and tells the room (R_PickupItem).
	/// </summary>
	private void ThrowBag(int groupId)
	{
		PickupItemScript bag = MakeBag(GameApp.GetInstance().GetGameScene().GetSpawnItemIndex(TNetManager.Instance().Connection.Myself.SitIndex), groupId);
		bag.SetKOHBagFly(bag.transform.position, BagMinRadius, BagMaxRadius, BagHeight);
		GameSetup.Instance.UpdateSpawnPickupItems(groupId);
	}

	/// <summary>
	/// Another client's bag: R_PickupItem carries its fly speed in place of a position.
	/// </summary>
	private void OnUpdateSpawnPickupItem(object sender, UpdateSpawnPickupItemEvent evt)
	{
		PickupItemScript bag = MakeBag(evt.Id, evt.Owner);
		bag.SetKOHBagFly(bag.transform.position, evt.SpawnPos);
	}

	private PickupItemScript MakeBag(int id, int groupId)
	{
		Vector3 start = hill.transform.position + Vector3.up * BagHeight;
		GameObject prefab = PrefabCache.Load<GameObject>("Misc/Pickup_" + PickupItemScript.enItemType.KOHBag.ToString());
		GameObject go = Object.Instantiate(prefab, start, Quaternion.Euler(-90.0f, 0.0f, 0.0f)) as GameObject;
		PickupItemScript bag = go.GetComponent<PickupItemScript>();
		bag.ID = id;
		bag.Type = PickupItemScript.enItemType.KOHBag;
		bag.owner = groupId;
		GameApp.GetInstance().GetGameScene().Items.Add(bag);
		return bag;
	}
}
