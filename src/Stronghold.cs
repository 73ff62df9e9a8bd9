using UnityEngine;

/// <summary>
/// A team's base in the bomb mode: a trigger on the "Stronghold" layer. A box carried into the
/// stronghold of another group than its carrier's explodes (BombStatePickup).
/// </summary>
public class Stronghold : MonoBehaviour {
	public int groupId;
}
