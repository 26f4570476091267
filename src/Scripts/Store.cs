/*
 * Runs a car-selection screen. The cars sit side by side in container, which slides so the
 * selected car is centered, and a horizontal swipe of more than 35 pixels moves the selection one
 * car. PrepareCar updates the animations, the name and either the play or the buy button. A price
 * of 0 in Data.s means the car is owned, and an owned selection becomes Data.s.selected. Buy
 * spends coins, marks the car owned, saves and restores a normal shader. At Start, unowned cars
 * are drawn with the grayscale shader.
 */
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
	public Transform container;
	public Transform[] cars;
	public float dist;
	public float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;
	float x;
	int selected;
	int lastSelected;
	public GameObject buyButton;
	public GameObject playButton;
	public Text priceText;
	public Text carName;
	public string[] carNames;
	public Shader grayscale;
	public AudioSource purchaseSound;
	public AudioSource swipeSound;

	public AchievementController achievements;
	// Use this for initialization
	public void Start ()
	{
		selected = lastSelected = Data.s.selected;
		// Data.s.cars is indexed in the same order as cars.
		for (int i = 0; i < cars.Length; i++) {
			if (Data.s.cars [i].price != 0) {
				cars [i].GetComponent<Renderer> ().material.shader = grayscale;
			}
		}
		PrepareCar ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// The target x is -dist × selected. For example, with dist 5 and selected 2, the container
		// moves to -10.
		container.localPosition = Vector3.SmoothDamp (container.localPosition, new Vector3 (-dist * selected, 0f, 0f), ref velocity, dampTime);
		if (Input.touches.Length != 0) {
			if (Input.touches [0].phase == TouchPhase.Began) {
				x = Input.touches [0].position.x;
			}
			if (Input.touches [0].phase == TouchPhase.Moved) {
				// A finger moving left advances to the next car, and the selection stops at the
				// last one.
				if (x - Input.touches [0].position.x > 35) {
					x = Input.touches [0].position.x;
					if (selected < cars.Length - 1) {
						selected++;
						if (Data.s.sound) {
							swipeSound.volume = 0;
							swipeSound.Stop ();
							swipeSound.Play ();
							swipeSound.volume = 1;
						}
						PrepareCar ();
					}
				}
				if (x - Input.touches [0].position.x < -35) {
					x = Input.touches [0].position.x;
					if (selected > 0) {
						selected--;
						swipeSound.Play ();
						PrepareCar ();
					}
				}

			}
		}
	}

	public void PrepareCar ()
	{
		// lastSelected records which car to shrink before the new one is enlarged.
		cars [lastSelected].GetComponent<Animation> ().Play ("Small");
		cars [selected].GetComponent<Animation> ().Play ("Big");
		lastSelected = selected;
		carName.text = carNames [selected];
		if (Data.s.cars [selected].price == 0) {
			playButton.SetActive (true);
			buyButton.SetActive (false);
			Data.s.selected = selected;
		} else {
			playButton.SetActive (false);
			buyButton.SetActive (true);
			priceText.text = Data.s.cars [selected].price.ToString ();
			// The price shifts 17 pixels per extra digit: "50" gives -63 and "1500" gives -29.
			float priceX = 17 * (priceText.text.Length - 1) - 80;
			priceText.rectTransform.anchoredPosition = new Vector2 (priceX, 4);
		}
	}

	public void Buy ()
	{
		// If the player has too few coins, nothing happens.
		if (Data.s.coins >= Data.s.cars [selected].price) {
			Data.s.coins -= Data.s.cars [selected].price;
			// A price of 0 marks the car as owned, and Start and PrepareCar both test for that.
			Data.s.cars [selected].price = 0;
			achievements.CheckBuy (selected);
			playButton.SetActive (true);
			buyButton.SetActive (false);
			Data.s.selected = selected;
			Data.Save ();
			cars [selected].GetComponent<Renderer> ().material.shader = Shader.Find ("Mobile/Diffuse");
			cars [selected].GetComponent<Animation> ().Play ("OnBuy");
			purchaseSound.Play ();
			Data.Save ();
		}
	}
}
