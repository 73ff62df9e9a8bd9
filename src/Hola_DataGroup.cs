using UnityEngine;

/// <summary>
/// Holds the objects of one group so they can be handled together.
/// </summary>
public class Hola_DataGroup : TUIControl {
	//the list contains all one group data
	public GameObject[] m_dataGroup;
}
