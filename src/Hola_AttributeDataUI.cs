/*
 * Holds the name, value and middle labels of an attribute row; its lifecycle methods are empty.
 */
using UnityEngine;

public class Hola_AttributeDataUI : TUIControl
{
    public TUILabel m_nameText;
    public TUILabel m_valueText;
    public TUILabel m_middleText;

    void Awake()
    {

    }

    void Start()
    {

    }

   
    void Update()
    {
      
    }
}
