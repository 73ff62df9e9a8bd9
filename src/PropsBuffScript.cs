/*
 * Base for prop buff objects; it holds the owner's network ID, which is -1 until Init is called.
 */
using UnityEngine;

public class PropsBuffScript : MonoBehaviour
{
	protected int ownerPlayerID = -1;

	public virtual void Init(int playerID)
	{
		ownerPlayerID = playerID;
	}
}
