/*
 * Menu button handlers: hide a given panel, or fill the achievements before opening their panel.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class MenuController : MonoBehaviour
{
    public AchievementController achievements;
    public GameObject achievementsPanel;

    void Start()
    {
        
    }

    public void Close(GameObject g)
    {
        g.SetActive(false);
    }

    public void ShowAchievements()
    {
        achievements.Prepare();
        achievementsPanel.gameObject.SetActive(true);
    }
}
