/*
 * Loads the Game scene whenever its public Go method is called.
 */
using UnityEngine;

public class SplashScene : MonoBehaviour
{
 
	public void Go ()
	{
		Application.LoadLevel ("Game");
	}
}
