/*
 * On its first start in each run, shows the gift button if the saved time has passed. It then sets
 * the next time two hours ahead. Clicking the button spawns a gift at the camera.
 */
using UnityEngine;
using System;

public class Gift : MonoBehaviour
{
    public GameObject giftBtn;
    /// <summary>
    /// Static, so the check happens once per run even if the scene loads again.
    /// </summary>
    public static bool first = true;

    public Transform giftPrafab;

    // Use this for initialization
    void Start()
    {
        if (first)
        {
            first = false;
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            if (cur_time > Data.s.gift)
            {
                giftBtn.SetActive(true);
            }
            // Reset on every first start, shown or not, so each launch restarts the 7200-second
            // wait.
            Data.s.gift = cur_time + 7200;
        }
    }

    public void GiftClick()
    {
        Controller.destroyGift = true;
        giftBtn.SetActive(false);
        Instantiate(giftPrafab, Camera.main.transform.position, Quaternion.identity);
    }

}
