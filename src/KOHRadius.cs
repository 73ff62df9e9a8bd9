/*
 * Holds a radius and a tower reference set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class KOHRadius : MonoBehaviour
{
    public float radius;

    public GameObject tower;

    void Start()
    {

    }

    void Update()
    {

    }
}
