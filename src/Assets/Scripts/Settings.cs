/*
 * Runs the settings panel. On start it matches the sound icon and global volume to the saved flag,
 * starts the player's audio, signs in again if sign-in was saved, fills the username field and
 * hides itself. Its buttons toggle sound and sign-in, edit the name, reset data and open or close
 * the panel.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public Sprite soundOn;
    public Sprite soundOff;
    public Sprite enter;
    public Sprite exitSprite;
    public Image s1;

    public Image servicesImage;
    public InputField username;

    public bool on;
    /// <summary>
    /// When sign-in succeeds while this is set, the leaderboard opens once and the flag clears.
    /// </summary>
    public static bool waitingForLdb=false;
    // Use this for initialization
    void Start()
    {
        if (Data.s.sound)
        {
            s1.sprite = soundOn;
        }
        else
        {
            s1.sprite = soundOff;
        }

        if (!Data.s.sound)
        {
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }

        GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>().Play();
        if (Data.s.auth)
        {
            servicesImage.sprite = exitSprite;
            Auth();
        }
        username.text = Data.s.name;
        // The panel starts hidden after setup; SettingsToggle shows it again.
        gameObject.SetActive(false);
    }

    public void Auth()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success && waitingForLdb)
            {
                waitingForLdb = false;
                Social.ShowLeaderboardUI();
            }
        });
    }

    public void ResetGame()
    {
        Data.s = GameObject.Find("Controller").GetComponent<Data>().defaultData;
    }

    public void Sound()
    {
        Data.s.sound = !Data.s.sound;

        if (!Data.s.sound)
        {
            AudioListener.volume = 0;
        }else
        {
            AudioListener.volume = 1;
        }

            // The icon follows the newly toggled state.
            if (Data.s.sound)
        {
            s1.sprite = soundOn;

        }else
        {
            s1.sprite = soundOff;
        }
    }

    public void PlayServicesToggle()
    {
        // When already signed in, only the icon and the saved flag change.
        if (Social.localUser.authenticated)
        {
            servicesImage.sprite = enter;
            Data.s.auth = false;
        }
        else
        {


            Auth();
            // Icon and flag switch at once, before the asynchronous sign-in finishes.
            servicesImage.sprite = exitSprite;
            Data.s.auth = true;
        }
    }


    public void UsernameEdit(string s)
    {
        Data.s.name = username.text;
    }

    public void SettingsToggle()
    {
        if (on)
        {
            on = false;
            GetComponent<Animation>().Play("Exit");
            // Settings are saved only when the panel closes.
            Data.Save();
        }
        else
        {
            gameObject.SetActive(true);
            GetComponent<Animation>().Play("Enter");
            on = true;
        }

    }
}
