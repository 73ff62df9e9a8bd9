using UnityEngine;

/// <summary>
/// Added to a player's object so the player, which is no script itself, can run coroutines there;
/// they stop when the object is destroyed.
/// </summary>
public class UpdateManager : MonoBehaviour
{
}
