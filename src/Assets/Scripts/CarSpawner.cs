/*
 * Spawns a random car prefab, turned by the set angle, over the network in a session. It repeats
 * every 1.2 to 5 seconds after a first delay of under a second.
 */
using UnityEngine;

public class CarSpawner : MonoBehaviour
{

    public Transform[] cars;

    public int angle;

    // Use this for initialization
    void Start()
    {
        Invoke("SpawnCar", Random.Range(0.1f, 1f));
    }

    void SpawnCar()
    {
        if (Network.isClient || Network.isServer)
        {
            Network.Instantiate(cars[Random.Range(0, cars.Length)], transform.position, Quaternion.Euler(0, angle, 0), 0);
        }
        else
        {
            Instantiate(cars[Random.Range(0, cars.Length)], transform.position, Quaternion.Euler(0, angle, 0));
        }

        Invoke("SpawnCar", Random.Range(1.2f, 5f));

    }
}
