/*
 * Fades an image's alpha toward target, then hides the image, first loading the Game scene when
 * the target is full opacity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
	public Image image;
	public float target;

	void Start ()
	{
	}
	
	IEnumerator Fadee ()
	{
		while (Mathf.Abs (image.color.a - target) > 0.01f) {
			// Lerp closes part of the gap each frame, so the loop stops within 0.01 instead of at
			// the exact value.
			image.color = Color.Lerp (image.color, new Color (image.color.r, image.color.g, image.color.b, target), 2f * Time.deltaTime);
			yield return new WaitForEndOfFrame ();
		}
		if (target == 1) {
			Application.LoadLevel ("Game"); 
		}
		image.gameObject.SetActive (false);
	}



	public void FaideIn ()
	{
		target = 1;
		StartCoroutine ("Fadee");
	}
}
