/*
 * Draws an editor gizmo in m_Color at the object's position. The switch draws a sphere of radius
 * 0.5 for Sphere and no shape for the other types.
 */
using UnityEngine;

public class GizmosScript : MonoBehaviour
{
    public enum Type
    {
        Sphere,
        Line,
        Cube
    }

    public Type m_Type;
    public Color m_Color = Color.white;

    void OnDrawGizmos()
    {
        Gizmos.color = m_Color;
        switch (m_Type)
        {
            case Type.Sphere:
                Gizmos.DrawSphere(this.transform.position, 0.5f);
                break;
        }
    }
}
