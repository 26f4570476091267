/*
 * On start, spawns a gift-money popup centred on the Canvas and credits and saves 25 coins.
 */
using UnityEngine;

public class GiftEffect : MonoBehaviour
{

	public Transform giftMoney;
	// Use this for initialization
	void Start ()
	{
		RectTransform r = Instantiate (giftMoney, Vector2.zero, Quaternion.identity) as RectTransform;
		r.transform.parent = GameObject.Find ("Canvas").transform;
		r.transform.localScale = new Vector2 (1, 1);
		r.anchoredPosition = Vector2.zero;
		Data.s.coins += 25;
		Data.Save ();
	}
}
