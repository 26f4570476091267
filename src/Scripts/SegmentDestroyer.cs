/*
 * Destroys the parent road segment when the Player enters this trigger.
 */
using UnityEngine;

public class SegmentDestroyer : MonoBehaviour
{

	void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.tag != "Player") {
			return;
		}
		Destroy (transform.parent.gameObject);
	}
}
