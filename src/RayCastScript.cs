/*
 * Draws debug visuals: a white line from beginPos to endPos and a yellow ray along beginPtDir each
 * frame, and a gizmo line from the object named Begin to the one named End when a ray toward End
 * hits something.
 */
using UnityEngine;

public class RayCastScript : MonoBehaviour
{
    public float life;
    public Vector3 beginPos;
    public Vector3 endPos;
    public Vector3 beginPtDir;
    
    void Start()
    {
    }

    void Update()
    {
        Debug.DrawLine(this.beginPos, this.endPos, Color.white);
        Debug.DrawRay(this.beginPos, this.beginPtDir, Color.yellow);
    }
    
    void OnDrawGizmos()
    {
        GameObject origin = GameObject.Find("Begin");
        GameObject target = GameObject.Find("End");
        
        Ray ray = new Ray(origin.transform.position, target.transform.position - origin.transform.position);
        RaycastHit hit;
        
        // Only bit 10 is set, so the raycast tests colliders on layer 10 alone, up to 100 units.
        LayerMask mask = (1<<10);
        
        if (Physics.Raycast(ray, out hit, 100, mask))
        {
            Gizmos.DrawLine(origin.transform.position, target.transform.position);
        }
        
    }

}
