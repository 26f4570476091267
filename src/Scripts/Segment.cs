/*
 * Builds the road procedurally, one piece at a time. On Start, a segment may place a bolt in a
 * random lane and starts a coroutine that adds a house, grass props, an optional street prop and,
 * offline, a parked car. When the player enters the segment's trigger and no other Segment lies
 * ahead within 25 units, it spawns the next piece flush against its far end: a crossroad, river,
 * tram road or plain road. The static flags lastWasParked and lastWasCrossRoad carry state from
 * one segment to the next. In networked sessions, pieces are created with Network.Instantiate and
 * their traffic spawners are removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Segment : MonoBehaviour
{
	public static bool lastWasParked = false;
	public bool spawnAmbient;
	public float length;
	public float roadLength;
	public float riverLength;
	public float crossLength;
	public float tramLength;

	public Transform housePos;
	public Transform road;
	public Transform crossRoad;
	public Transform river;
	public Transform bolt;
	public Transform tramRoad;


	public List<Transform> ambientPos;

	public Transform[] grassAmbient;
	public Transform[] streetAmbient;
	public Transform[] streetAmbientPos;
	public Transform[] cars;

	public bool canInstantiate = true;
	public bool canSpawnParkedCars = true;
	public bool canSpawnCoin = true;

	public static bool lastWasCrossRoad;
	// Use this for initialization
	void Start ()
	{
		if (spawnAmbient) {
			StartCoroutine ("SpawnAmbient");
		}
		// There is a 1 in 6 chance of a bolt. Setting lastWasParked blocks the parked-car roll,
		// which SpawnAmbient makes some frames later.
		if (Random.Range (0, 6) == 1 && canSpawnCoin) {
			float poz = Random.Range (0, 2) == 1 ? 3.55f : -3.55f;
			Transform b = Instantiate (bolt, new Vector3 (poz, 1.6f, transform.position.z), bolt.localRotation) as Transform; 
			b.parent = transform;
			lastWasParked = true;
		}
	}

	IEnumerator SpawnAmbient ()
	{
		// The integer Random.Range excludes its upper bound, so the house index is 1 to 32.
		GameObject house = Resources.Load ("Houses/h (" + Random.Range (1, 33) + ")") as GameObject;
		yield return new WaitForEndOfFrame ();
		Transform h = Instantiate (house.transform, housePos.position, Quaternion.Euler (0f, -90f, 0f)) as Transform;
		h.transform.parent = transform;
		
		yield return new WaitForEndOfFrame ();
		// k is 2 or 3. Each used spot is removed from ambientPos so no two props share one, and
		// the loop stops early if the spots run out.
		int k = Random.Range (2, 4);
		for (int i = 0; i < k; i++) {
			if (ambientPos.Count == 0) {
				break;
			}
			int indx = Random.Range (0, ambientPos.Count);
			Transform t = Instantiate (grassAmbient [Random.Range (0, grassAmbient.Length)], ambientPos [indx].position, Quaternion.Euler (0f, -90f, 0f)) as Transform;
			ambientPos.RemoveAt (indx);
			t.transform.parent = transform;
			yield return new WaitForEndOfFrame ();
		}
		if (Random.Range (0, 2) == 1) {
			Transform st = Instantiate (streetAmbient [Random.Range (0, streetAmbient.Length)], streetAmbientPos [Random.Range (0, streetAmbientPos.Length)].position, Quaternion.identity) as Transform;
			st.parent = transform;
		}


		// Networked games end decoration here and get no parked cars.
		if (Network.isServer || Network.isClient) {
			yield break;
		}
		// A parked car has a 1 in 3 chance and never follows a parked car or bolt. Its Car script
		// is disabled so it stays still, and any ToDestroy child is removed.
		if (Random.Range (0, 3) == 1 && canSpawnParkedCars && !lastWasParked) {
			Transform c = Instantiate (cars [Random.Range (0, cars.Length)], new Vector3 (Random.Range (0, 2) == 1 ? 4.9f : -4.9f, 0f, Random.Range (transform.position.z - 3f, transform.position.z + 3f)), Quaternion.Euler (0f, Random.Range (0, 2) == 1 ? 0 : 180, 0f)) as Transform;
			c.parent = transform;
			c.GetComponent<Car> ().enabled = false;
			if (c.Find ("ToDestroy") != null) {
				Destroy (c.Find ("ToDestroy").gameObject);
			}
			lastWasParked = true;
		} else {
			lastWasParked = false;
		}
	}

	void OnTriggerEnter (Collider c)
	{
		// A remote player's car only removes the trigger and spawns nothing.
		if (c.gameObject.tag == "MultiplayerCar") {
			Destroy (GetComponent<BoxCollider> ());
			return;
		}
		// If another Segment within 25 units lies further ahead, the next piece already exists, so
		// nothing is spawned.
		GameObject[] gos = GameObject.FindGameObjectsWithTag ("Segment");
		for (int i = 0; i < gos.Length; i++) {
			if (gos [i].GetInstanceID () != this.gameObject.GetInstanceID ()) {
				if (Vector3.Distance (gos [i].transform.position, this.transform.position) < 25) {
					if (gos [i].transform.position.z > transform.position.z) {
						return;
					}
				}
			}
		}
		if (c.gameObject.tag == "Player") {
			Destroy (GetComponent<BoxCollider> ());
			Transform road2 = null;
			// The roll maps as follows: 0–1 crossroad, 2 river, 3 tram road, 4–7 plain road, which
			// is half of all rolls. After a crossroad the roll is 3–7, so a crossroad or river
			// cannot follow directly.
			int rand = Random.Range (0, 8);
			if (lastWasCrossRoad) {
				rand = Random.Range (3, 8);
				lastWasCrossRoad = false;
			}
			if (rand < 2) {
				lastWasCrossRoad = true;
			}
			if (Network.isClient || Network.isServer) {
				if (rand < 2) {
					// The piece is centered at z + length/2 + its own length/2, so the two ends
					// touch. For example, with z = 100, length 20 and crossLength 30, the center
					// is 125.
					road2 = Network.Instantiate (crossRoad, new Vector3 (0, 0, transform.position.z + length / 2 + crossLength / 2), Quaternion.identity, 0) as Transform; 
					Destroy (road2.Find ("CarSpawnLeft").gameObject);
					Destroy (road2.Find ("CarSpawnRight").gameObject);
				}
				if (rand == 3) {
					road2 = Network.Instantiate (tramRoad, new Vector3 (0, 0, transform.position.z + length / 2 + tramLength / 2), Quaternion.identity, 0) as Transform; 
					Destroy (road2.Find ("TramSpawner").gameObject);
				}
				if (rand > 3) {
					road2 = Network.Instantiate (Resources.Load ("Road"), new Vector3 (0, 0, transform.position.z + length / 2 + roadLength / 2), Quaternion.identity, 0) as Transform;
				}
				if (rand == 2) {
					road2 = Network.Instantiate (river, new Vector3 (0, 0, transform.position.z + length / 2 + riverLength / 2), Quaternion.identity, 0) as Transform;
				}
      
			} else {
				if (rand < 2) {
					Instantiate (crossRoad, new Vector3 (0, 0, transform.position.z + length / 2 + crossLength / 2), Quaternion.identity);
				}
				if (rand > 3) {
					Instantiate (Resources.Load ("Road"), new Vector3 (0, 0, transform.position.z + length / 2 + roadLength / 2), Quaternion.identity);
				}
				if (rand == 3) {
					Instantiate (tramRoad, new Vector3 (0, 0, transform.position.z + length / 2 + tramLength / 2), Quaternion.identity);
				}
				if (rand == 2) {
					Instantiate (river, new Vector3 (0, 0, transform.position.z + length / 2 + riverLength / 2), Quaternion.identity);
				}
			}
			Destroy (GetComponent<BoxCollider> ());

		}
	}
}
