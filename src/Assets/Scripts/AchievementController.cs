/*
 * Unlocks achievements once each, adds each one's coin reward to the saved data and fills a popup
 * with its details. Prepare sets each achievement row's reward and finished markers from the saved
 * flags. The Check methods compare distances, counters or a purchase index against fixed
 * thresholds, and every unlock goes through UnlockAchievement, which sets the flag so later checks
 * skip it. Index i in the achievements array must match index i in Data.s.achievements.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour
{
    public Transform[] achievements;
    public Transform unlockedAchievement;

	public void Prepare()
    {
        // Each row in the achievements array reads the saved flag at the same index, so the array
        // must not be longer than the saved flags array.
        for(int i=0;i< achievements.Length; i++)
        {
            achievements[i].Find("AchievementRecompensa").gameObject.SetActive(!Data.s.achievements[i]);
            achievements[i].Find("FinishedAchievement").gameObject.SetActive(Data.s.achievements[i]);
        }
    }

    public void CheckDistance(float distance)
    {
        // The comparisons are strict, so a distance of exactly 100 unlocks nothing. A single call
        // with 12000 unlocks all three tiers and pays 5 + 10 + 50 = 65 coins.
        if(distance>100 && !Data.s.achievements[0])
            UnlockAchievement(0, 5);

        if (distance > 1000 && !Data.s.achievements[1])
            UnlockAchievement(1, 10);

        if (distance > 10000 && !Data.s.achievements[2])
            UnlockAchievement(2, 50);
    }

    public void CheckHit()
    {
        // Counter 5 is incremented once per call before the comparisons, so the tenth call is the
        // one that unlocks index 3.
        Data.s.achievementData[5]++;
        if (Data.s.achievementData[5] >= 10 && !Data.s.achievements[3])
            UnlockAchievement(3, 5);

        if (Data.s.achievementData[5] >= 100 && !Data.s.achievements[4])
            UnlockAchievement(4, 10);

        if (Data.s.achievementData[5] >= 1000 && !Data.s.achievements[5])
            UnlockAchievement(5, 50);
    }

    public void CheckSpecificHit()
    {
        // This method only reads counters 0 and 1 and never increments them. Indices 6 to 8 follow
        // counter 0, and indices 9 to 11 follow counter 1.
        if (Data.s.achievementData[0] >= 1 && !Data.s.achievements[6])
            UnlockAchievement(6, 5);

        if (Data.s.achievementData[0] >= 5 && !Data.s.achievements[7])
            UnlockAchievement(7, 10);

        if (Data.s.achievementData[0] >= 10 && !Data.s.achievements[8])
            UnlockAchievement(8, 50);

        if (Data.s.achievementData[1] >= 1 && !Data.s.achievements[9])
            UnlockAchievement(9, 5);

        if (Data.s.achievementData[1] >= 5 && !Data.s.achievements[10])
            UnlockAchievement(10, 10);

        if (Data.s.achievementData[1] >= 10 && !Data.s.achievements[11])
            UnlockAchievement(11, 50);
    }

    public void CheckBuy(int i)
    {
        // The purchase indices 4, 8 and 10 map to achievements 14, 13 and 12, each worth 100
        // coins. Any other value unlocks nothing.
        if (i == 4 && !Data.s.achievements[14])
            UnlockAchievement(14, 100);

        if (i == 8 && !Data.s.achievements[13])
            UnlockAchievement(13, 100);

        if (i == 10 && !Data.s.achievements[12])
            UnlockAchievement(12, 100);
    }

    private void UnlockAchievement(int i,int reward)
    {
        // Only the in-memory data changes here. It is written to disk when Data.Save runs, which
        // Controller.Lose does after its checks.
        Data.s.coins += reward;
        Data.s.achievements[i] = true;

        // Each unlock overwrites the popup's text and image, so when several unlock in one call
        // the popup shows the last one.
        unlockedAchievement.Find("Reward").GetComponent<Text>().text = reward.ToString();
        unlockedAchievement.Find("Titlu").GetComponent<Text>().text = achievements[i].transform.Find("AchievementTitul").GetComponent<Text>().text;
        unlockedAchievement.Find("Imagine").GetComponent<Image>().sprite = achievements[i].transform.Find("ImagineAchievement").GetComponent<Image>().sprite;
        unlockedAchievement.GetComponent<Animation>().Play();
    }

}
