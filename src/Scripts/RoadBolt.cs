/*
 * A spinning pickup. A Player touching it gains one coin, while a MultiplayerCar removes it
 * outright.
 */
using UnityEngine;

public class RoadBolt : MonoBehaviour
{


	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (0, 0, 2);
	}

	void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.tag == "Player") {
			Data.s.coins++;
			GameObject.Find ("MenuMoney").GetComponent<Animation> ().Play ();
			GetComponent<AudioSource> ().Play ();
			// Only the renderer and collider are removed, leaving the AudioSource alive to play.
			Destroy (GetComponent<MeshRenderer> ());
			Destroy (GetComponent<BoxCollider> ());
		}
		if (c.gameObject.tag == "MultiplayerCar") {
			Destroy (gameObject);
		}
	}
}
