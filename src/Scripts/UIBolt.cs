/*
 * Each bolt waits a random 0.5–3 s, plays its parent's sound and its own animation, and is
 * destroyed 2 s later.
 */
using UnityEngine;

public class UIBolt : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Invoke ("Kill", Random.Range (0.5f, 3));
	}

	void Kill ()
	{
		transform.parent.GetComponent<AudioSource> ().Play ();
		GetComponent<Animation> ().Play ();
		Destroy (gameObject, 2);
	}
}
