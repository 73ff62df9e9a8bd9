/*
 * Flies a spawned object toward a point two units above a target along the target's up axis,
 * steering part of the way each frame, and destroys the object once it is within one unit of that
 * point or the target is gone.
 */
using UnityEngine;
public class DeathSickAbsorbScript : MonoBehaviour
{
    Transform targetTransform;
    float speed;
    Transform selfTransform;

    public void Init(Transform target)
    {
        speed = 10.0f;
        targetTransform = target;
        selfTransform = transform;
        selfTransform.rotation = Quaternion.LookRotation(targetTransform.up);
    }

    void Update()
    {
        // Also false when Init was never called, so an uninitialised object removes itself on its
        // first Update.
        if (targetTransform != null)
        {
            Vector3 targetPos = targetTransform.position + targetTransform.up * 2.0f;
            if (Vector3.Distance(selfTransform.position, targetPos) < 1.0f)
            {
                Destroy(gameObject);
            }
            else
            {
                selfTransform.Translate(selfTransform.forward * speed * Time.deltaTime, Space.World);
                Vector3 dir = Vector3.Normalize(targetPos - selfTransform.position);
                Vector3 axis = Vector3.Cross(selfTransform.forward, dir);
                // The clamp stops float error in the dot product from pushing Acos outside its
                // domain. Turning by half the angle gives a curved path: 60 degrees off course
                // turns 30 this frame.
                float angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(selfTransform.forward, dir), -1.0f, 1.0f)) * Mathf.Rad2Deg;
                selfTransform.Rotate(axis, angle * 0.5f, Space.World);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
