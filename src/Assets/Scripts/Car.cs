/*
 * Runs a traffic vehicle. On start it gets one backward push, and it may switch on its ToDestroy
 * child or schedule a horn. Once off screen it removes itself. A collision slows it down. Hitting
 * the player updates the achievement counters and ends the round through the multiplayer or
 * single-player controller.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public float speed;
    public bool emergency;
    public string carName;
    // Use this for initialization
    void Start()
    {
        GetComponent<Rigidbody>().AddForce(-transform.forward * 700f);

        // Only emergency vehicles get this one-in-seven chance.
        if(emergency && Random.Range(0,7)==1)
        {
            transform.Find("ToDestroy").gameObject.SetActive(true);
        }

        if(Random.Range(0,4)==1)
        {
            // Integer Random.Range excludes 3, so one car in four honks after 1 or 2 seconds.
            Invoke("Beep", Random.Range(1, 3));
        }
    }

    void OnBecameInvisible()
    {
        if (emergency)
        {
            // Emergency vehicles stay for 8 seconds after leaving view.
            Destroy(gameObject,8);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision c)
    {
        // Higher drag slows the car once it has hit anything.
        GetComponent<Rigidbody>().drag = 2f;

        if (c.gameObject.tag == "Player")
        {

            if(carName == "police")
                Data.s.achievementData[0]++;
            if(carName == "ambo")
                Data.s.achievementData[1]++;

            // In a network session, the player's loss goes to the multiplayer controller as a
            // false result.
            if (Network.isClient||Network.isServer)
            {
                GameObject.Find("Controller").GetComponent<MultiplayerController>().MultiplayerEnd(false);
                c.gameObject.GetComponent<Player>().canMove = false;
            }
            else
            {
                GameObject.Find("Controller").GetComponent<Controller>().Lose();
                c.gameObject.GetComponent<Player>().canMove = false;
            }
        }
        if (c.gameObject.tag == "MultiplayerCar")
        {
            GameObject.Find("Controller").GetComponent<MultiplayerController>().MultiplayerEnd(true);
        }
        if(!Controller.storeOpened)
            GetComponent<AudioSource>().Play();
        enabled = false;
    }

    void Beep()
    {
        // The second AudioSource is the horn; the first plays on collision.
        GetComponents<AudioSource>()[1].Play();
    }
}
