/*
 * Holds an array of GameObjects that is assigned in the Unity inspector.
 */
using UnityEngine;

public class DataGroup : MonoBehaviour {

    public GameObject[] m_dataGroup;

}
