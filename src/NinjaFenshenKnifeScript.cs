/*
 * Forwards each trigger contact on a clone's blade to the NinjaFenshenScript on its root, passing
 * the other collider's root object.
 */
using UnityEngine;

public class NinjaFenshenKnifeScript : MonoBehaviour
{
    private NinjaFenshenScript fenshen;

    void Awake()
    {
        fenshen = transform.root.GetComponent<NinjaFenshenScript>();
    }

    void OnTriggerEnter(Collider other)
    {
        fenshen.OnDetectCollision(other.transform.root.gameObject);
    }
}
