/*
 * Half the boats remove themselves on start; the rest spin their parent to a random heading.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if(Random.Range(0,2)==0)
        {
            Destroy(gameObject);
        }else
        {
            transform.parent.transform.Rotate(0,Random.Range(0, 360), 0);
        }
    }

}
