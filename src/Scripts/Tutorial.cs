/*
 * Steps a tap-then-swipe tutorial through calls from the Player it registers with. Tap swaps the
 * prompts, a left swipe flips the swipe hint, and a later right swipe removes the tutorial.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	
	public Transform swipe;
	public Transform tap;
	bool destroy = false;

	// Use this for initialization
	void Start ()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ().tutorial = this;
	}

	public void Tap ()
	{
		tap.gameObject.SetActive (false);
		swipe.gameObject.SetActive (true);
	}

	public void SwipeLeft ()
	{
		// Only the first left swipe counts.
		if (destroy) {
			return;
		}
		swipe.transform.Rotate (0, 180, 0);
		destroy = true;
	}

	public void SwipeRight ()
	{
		if (destroy) {
			Destroy (gameObject);
		}
	}
}
