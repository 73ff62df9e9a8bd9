using UnityEngine;

/// <summary>
/// A computer enemy, as the turrets and the bomb mode's box would aim at one (HP, its object); the
/// network modes make none, so those targets stay empty.
/// </summary>
public class Enemy
{
	public float HP;
	public GameObject enemyObject;

	public Transform GetTransform()
	{
		return enemyObject.transform;
	}
}
