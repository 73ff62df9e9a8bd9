/*
 * Makes an object's material pulse between two colors.
 */
using UnityEngine;

public class SceneObjectBlinkScript : MonoBehaviour
{
    public Color m_BlinkStartColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public Color m_BlinkEndColor = new Color(150.0f / 255.0f, 150.0f / 255.0f, 150.0f / 255.0f, 1.0f);
    public Color m_CurColor;

    void Start()
    {
   
    }

    void Update()
    {

        // Sin(t)/2 + 0.5 swings from 0 to 1 about every 6.28 s: 0 gives the end color, 1 the start
        // color.
        m_CurColor = m_BlinkEndColor + (m_BlinkStartColor - m_BlinkEndColor) * (Mathf.Sin(Time.time) / 2 + 0.5f);
        GetComponent<Renderer>().sharedMaterial.SetColor("_Color", m_CurColor);
    }

}
