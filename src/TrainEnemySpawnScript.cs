/*
 * Marks a spawn point for tutorial targets; m_fWidth sets the horizontal span that bounds a target
 * spawned here, and editor gizmos draw the point and that span.
 */
using UnityEngine;

public class TrainEnemySpawnScript : MonoBehaviour 
{
	public float m_fWidth;

	public Color m_GizmosColor = Color.red;
	
	void Start () {
	
	}


	void OnDrawGizmos()
	{
		Gizmos.color = m_GizmosColor;
		Gizmos.DrawSphere(transform.position, .3f);
		
		if(m_fWidth > 0)
		{
			Vector3 p1 = transform.position + transform.right*m_fWidth/2;
			Vector3 p2 = transform.position - transform.right*m_fWidth/2;
			
			Gizmos.DrawLine(transform.position, p1);
			
			
			Gizmos.DrawLine(transform.position, p2);
		}

	}
}
