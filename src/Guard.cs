using UnityEngine;

/// <summary>
/// The guard effect of the bomb mode's box: Bomb keeps a prefab of it and the instance it shows.
/// </summary>
public class Guard : MonoBehaviour {
}
