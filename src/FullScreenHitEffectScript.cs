/*
 * Lays out the four corner pieces of a full-screen hit effect relative to the screen size and
 * plays their animations. Start places the pieces and then calls Init; SceneHitParticleManager
 * also calls Init right after instantiating the effect.
 */
using UnityEngine;

public class FullScreenHitEffectScript : MonoBehaviour
{
    public GameObject m_ChildLeftTopObj;
    public GameObject m_ChildRightTopObj;
    public GameObject m_ChildLeftBottomObj;
    public GameObject m_ChildRightBottomObj;
    /// <summary>
    /// The inset of each corner piece from the quarter-screen point, in the same units as the
    /// localPosition offsets below.
    /// </summary>
    public Vector2 m_DeltaSize = new Vector2(80, 80);
    
    void Start()
    {
        // This matches the position SceneHitParticleManager spawns the effect at, with the corners
        // at local z 1.
        gameObject.transform.position = new Vector3(0, 0, 200);
        if (m_ChildLeftTopObj != null)
        {
            // Each corner sits a quarter of the screen size away from the centre, moved inward by
            // m_DeltaSize. On a 960x640 screen, the left-top piece goes to (-160, 80, 1).
            m_ChildLeftTopObj.transform.localPosition = new Vector3(-Screen.width / 4f + m_DeltaSize.x, Screen.height / 4f - m_DeltaSize.y, 1);
        }
        if (m_ChildRightTopObj != null)
        {
            m_ChildRightTopObj.transform.localPosition = new Vector3(Screen.width / 4f - m_DeltaSize.x, Screen.height / 4f - m_DeltaSize.y, 1);
        }
        if (m_ChildLeftBottomObj != null)
        {
            m_ChildLeftBottomObj.transform.localPosition = new Vector3(-Screen.width / 4f + m_DeltaSize.x, -Screen.height / 4f + m_DeltaSize.y, 1);
        }
        if (m_ChildRightBottomObj != null)
        {
            m_ChildRightBottomObj.transform.localPosition = new Vector3(Screen.width / 4f - m_DeltaSize.x, -Screen.height / 4f + m_DeltaSize.y, 1);
        }

        Init();
    }

    void Update()
    {

    }

    /// <summary>
    /// Plays the default clip of each assigned child's Animation; children without one are skipped.
    /// </summary>
    public void Init()
    {
        if (m_ChildLeftTopObj != null && m_ChildLeftTopObj.GetComponent<Animation>() != null)
        {
            m_ChildLeftTopObj.GetComponent<Animation>().Play();
        }
        if (m_ChildRightTopObj != null && m_ChildRightTopObj.GetComponent<Animation>() != null)
        {
            m_ChildRightTopObj.GetComponent<Animation>().Play();
        }
        if (m_ChildLeftBottomObj != null && m_ChildLeftBottomObj.GetComponent<Animation>() != null)
        {
            m_ChildLeftBottomObj.GetComponent<Animation>().Play();
        }
        if (m_ChildRightBottomObj != null && m_ChildRightBottomObj.GetComponent<Animation>() != null)
        {
            m_ChildRightBottomObj.GetComponent<Animation>().Play();
        }
    }
}
