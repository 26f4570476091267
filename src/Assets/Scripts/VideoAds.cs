/*
 * Offers a rewarded video through Unity Ads. Check shows the button only while an ad is ready, and
 * ShowVideo plays it. A finished view credits and saves 20 coins, then spawns a gift popup on the
 * Canvas.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAds : MonoBehaviour
{
	public GameObject button;
	public Transform giftMoney;
	// Use this for initialization
	void Start ()
	{
		Advertisement.Initialize ("YOUR_GAME_ID", false);
	}

	public void Check ()
	{
		button.SetActive (Advertisement.IsReady ());
	}

	public void ShowVideo ()
	{
		ShowOptions so = new ShowOptions ();
		// Show returns before the ad ends, so the reward is handled later in this callback.
		so.resultCallback = AdCallbackhandler;
		Advertisement.Show (null, so);
	}

	void AdCallbackhandler (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			{
				Data.s.coins += 20;
				// Hiding the button stops a second view until Check runs again.
				button.SetActive (false);
				Data.Save ();
				RectTransform r = Instantiate (giftMoney, Vector2.zero, Quaternion.identity) as RectTransform;
				r.transform.parent = GameObject.Find ("Canvas").transform;
				r.transform.localScale = new Vector2 (1, 1);
				r.anchoredPosition = Vector2.zero;
				r.Find ("Money").GetComponent<UnityEngine.UI.Text> ().text = "20";
				GameObject.Find ("MenuMoney").GetComponent<Animation> ().Play ();
				break;
			}
		case ShowResult.Skipped:
			{
				Debug.Log ("Ad skipped. Son, I am dissapointed in you");
				break;
			}
		case ShowResult.Failed:
			{
				Debug.Log ("I swear this has never happened to me before");
				break;
			}
		}
	}
}
