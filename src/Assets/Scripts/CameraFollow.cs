/*
 * Each physics step, moves the camera toward a point at fixed x = 35, 49 units above and 78 behind
 * the player. The static player transform must be assigned before Start runs. Exponential
 * smoothing keeps the camera close even while the target keeps moving.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float distance;

    public static Transform player;


    Vector3 pos
    {
        get { return new Vector3(35, player.position.y + 49, player.position.z - 78); }
    }

    Vector3 pastFollowerPosition;

    Vector3 pastTargetPosition;

    // Use this for initialization
    void Start()
    {
        pastTargetPosition = pos;
        pastFollowerPosition = transform.position;
    }

    void FixedUpdate()
    {
        transform.position = SmoothApproach(pastFollowerPosition, pastTargetPosition, pos, 7f);
        pastFollowerPosition = transform.position;
        pastTargetPosition = pos;
    }

    Vector3 SmoothApproach(Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed)
    {

        // With speed 7 and a 0.02 s step, t = 0.14: the camera's offset from the moving target
        // decays by exp(-0.14) ≈ 0.87 per step, corrected by the target's velocity v.
        float t = Time.deltaTime * speed;

        Vector3 v = (targetPosition - pastTargetPosition) / t;
        Vector3 f = pastPosition - pastTargetPosition + v;
        return targetPosition - v + f * Mathf.Exp(-t);
    }
}
