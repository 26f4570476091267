/*
 * Repeatedly spawns trams here, first mirroring the point across x = 0 and turning it round on a
 * coin flip.
 */
using UnityEngine;

public class TramSpawner : MonoBehaviour
{
	public Transform tram;
	// Use this for initialization
	void Start ()
	{
		if (Random.Range (0, 2) == 0) {
			Debug.Log ("sc pozitia");
			transform.position = new Vector3 (-transform.position.x, transform.position.y, transform.position.z);
			transform.Rotate (0, 180, 0);
		}
		// The integer Range excludes its max, so the first tram comes after 1–3 s and later ones
		// every 7–11 s.
		Invoke ("SpawnTram", Random.Range (1, 4));
	}

	void SpawnTram ()
	{
		if (Network.isClient || Network.isServer) {
			Network.Instantiate (tram, transform.position, transform.rotation, 0);
		} else {
			Instantiate (tram, transform.position, transform.rotation);
		}
		Invoke ("SpawnTram", Random.Range (7, 12));
	}
}
