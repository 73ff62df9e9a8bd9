/*
 * Draws a colored gizmo sphere at its position in the editor, and stores the trigger and weapon
 * category passed to Init, returning that category on request.
 */
using UnityEngine;

public class TrainWeaponSpawnScript : MonoBehaviour {

	private TrainEnemyTriggerScript m_TriggerBelongTo;

	//武器的种类
	WeaponCategory m_WeaponCategory;

	public Color	m_GizmosColor = Color.yellow;

	// Use this for initialization
	void Start () {
	
	}

	void   OnDrawGizmos() 
	{
		Gizmos.color=m_GizmosColor;
		Gizmos.DrawSphere (transform.position, 0.3F);
	}

	public void Init(TrainEnemyTriggerScript triggerBelongTo, WeaponCategory category)
	{
		m_TriggerBelongTo = triggerBelongTo;

		m_WeaponCategory = category;
	}

	public WeaponCategory GetWeaponCategory()
	{
		return m_WeaponCategory;
	}

}
