/*
 * Drives a car that switches between two lanes at x = 3.55 and x = -3.55: horizontal touch swipes
 * pick the lane, holding a touch pushes the body while it is under maxSpeed, and each frame the
 * car eases sideways toward the chosen lane. In multiplayer, the owning instance sends its x and z
 * to the other peers every frame through the Misca RPC. Copies that belong to other peers skip
 * input and move toward the last coordinates they received. Start caches the components that
 * Update reads.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public float acceleration = 2200.0f;
	public float maxSpeed;
	public float lane = 3.55f;
	private float x;
	public int income;
	public string incomeMessage;
	public bool canMove;
	public TrailRenderer[] wheelTrails;

	Rigidbody body;
	NetworkView nv;
	public static bool multiplayer = false;

	public Tutorial tutorial;

	AudioSource engine;
	// Use this for initialization
	void Start ()
	{
		body = GetComponent<Rigidbody> ();
		nv = GetComponent<NetworkView> ();
		transform.position = new Vector3 (lane, 0f, transform.position.z);
		engine = GetComponent<AudioSource> ();
		if (Network.isClient || Network.isServer) {
			// A copy owned by another peer is retagged MultiplayerCar, put on layer 9 and loses
			// its audio source and listener.
			if (!nv.isMine) {
				gameObject.tag = "MultiplayerCar";
				gameObject.layer = 9;
				Destroy (GetComponent<AudioSource> ());
				Destroy (GetComponent<AudioListener> ());
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (multiplayer && !nv.isMine) {
			// MoveTowards moves the copy at most 2 units per frame toward the received
			// coordinates.
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (nx, 0, nz), 2);
			return;
		}
		if (multiplayer) {
			nv.RPC ("Misca", RPCMode.Others, transform.position.x, transform.position.z);
		}
		// Pitch rises with forward speed, so a z velocity of half maxSpeed gives a pitch of 1.5.
		engine.pitch = 1f + body.velocity.z / maxSpeed;
		if (!canMove) {
			return;
		}
		if (Input.touches.Length != 0) {
			if (Input.touches [0].phase == TouchPhase.Began) {
				x = Input.touches [0].position.x;
				if (tutorial != null) {
					tutorial.Tap ();
				}
			}
			if (Input.touches [0].phase == TouchPhase.Moved) {
				if (body.velocity.z > 1) {
					// The finger has moved more than 50 pixels to the right of the reference
					// point. Resetting x makes the next swipe count from here.
					if (x - Input.touches [0].position.x < -50) {
						x = Input.touches [0].position.x;
						// The steer animation plays only when the lane actually changes.
						if (lane != 3.55f) {
							GetComponent<Animation> ().Play ("SteerRight");
						}
						lane = 3.55f;
						if (tutorial != null) {
							tutorial.SwipeRight ();
						}
					}
					if (x - Input.touches [0].position.x > 50) {
						x = Input.touches [0].position.x;	
						if (lane != -3.55f) {
							GetComponent<Animation> ().Play ("SteerLeft");
						}
						lane = -3.55f;
						if (tutorial != null) {
							tutorial.SwipeLeft ();
						}
					}
				}
			}
			// Force is applied only while a finger is down and forward speed is below maxSpeed.
			if (body.velocity.z < maxSpeed) {
				body.AddForce (-transform.forward * acceleration);
			}
		}

		// About 4 × deltaTime of the remaining gap is closed each frame, roughly 6.7% at 60 fps.
		transform.position = Vector3.Lerp (transform.position, new Vector3 (lane, 0f, transform.position.z), 4 * Time.deltaTime);
	}



//multiplayer shit
	float nx;
	float nz;
	[RPC]
	public void Misca (float x1, float z1)
	{
		nx = x1;
		nz = z1;
	}

	void FinishTrail ()
	{
		foreach (var item in wheelTrails) {
			item.startWidth = 0;
			item.endWidth = 0;
		}
	}
}
