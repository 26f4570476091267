/*
 * Runs the main game scene. It spawns the selected car, swaps between the main, shop and lose
 * panels, starts runs and closes them out in Lose. Lose runs the achievement checks, records the
 * best distance and income, reports the score when the user is signed in, renders the screenshot
 * camera and saves. The static flags survive a scene reload. PlayWithReaload captures the current
 * frame and reloads, and Start then shows that image and calls Play at once. multiplayerReload
 * makes Start begin multiplayer matchmaking the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
    public Transform[] cars;
    public Vector3 spawnPoint;
    public Transform sscamera;

    public GameObject shop;
    public GameObject mainPanel;
    public GameObject shopPanel;
    public GameObject mainCam;
    public GameObject losePanel;
    /// <summary>
    /// Holds the panel that is shown now. ShowPanel hides it before showing the next one.
    /// </summary>
    public GameObject curretPanel;
    public GameObject tutorial;
    public GameObject newVersion;

    public GameObject roboFight;
    

    public RawImage img;
    public RawImage loadEffect;

    public AudioSource buttonSound;

    public TextMesh lastDistance;
    
    public Text money;
    public Text specialIncome;
    public Text specialMessage;
    public Text countMoney;


    /// <summary>
    /// Stops Lose from running twice in one run. It also makes CloseShop return to the lose panel
    /// instead of spawning a new car. MultiplayerController sets it too.
    /// </summary>
    public bool looseCalled = false;

    public Settings settings;

    /// <summary>
    /// Static so the value survives Application.LoadLevel, which creates a new Controller. Start
    /// reads the flag and clears it.
    /// </summary>
    public static bool playWithReaload = false;
    public static bool multiplayerReload = false;
    public static bool storeOpened;
    public static bool destroyGift;

    [HideInInspector]
    public Camera sscam;

    public Transform player;
    /// <summary>
    /// Static so the frame captured before a reload can be shown by the next scene's loadEffect.
    /// </summary>
    static Texture loseImage;
    RenderTexture rt;
    Texture2D shot;

    // Use this for initialization
    void Start()
    {
        money.text = Data.s.coins.ToString();

        SpawnPlayer();
        storeOpened = false;

        // A best of 0 means there was no earlier run. The marker is placed at z = best because
        // distance is measured along z.
        if (Data.s.best != 0)
        {
            lastDistance.text = Data.s.best.ToString();
            lastDistance.transform.position = new Vector3(0, 0, Data.s.best);
        }
        else
        {
            Destroy(lastDistance.gameObject);
        }

        if (playWithReaload)
        {
            playWithReaload = false;
            loadEffect.gameObject.SetActive(true);
            loadEffect.texture = loseImage;
            Play();
        }

        if (multiplayerReload)
        {
            multiplayerReload = false;
            GetComponent<MultiplayerController>().Play();
        }
        // The counter is set to 1 on first launch and then incremented on every Start, so the
        // panel shows on the first launch and again when the value is a multiple of 15. For
        // example, the fourteenth Start raises it to 15.
        if (!PlayerPrefs.HasKey("rf"))
        {
            roboFight.gameObject.SetActive(true);
            PlayerPrefs.SetInt("rf",1);
        }
        PlayerPrefs.SetInt("rf", PlayerPrefs.GetInt("rf") + 1);
        if (PlayerPrefs.GetInt("rf") % 15 == 0)
        {
            roboFight.gameObject.SetActive(true);
        }
    }

    void ShowPanel(GameObject p)
    {
        // If p is already the current panel it ends up shown, because it is hidden and then
        // activated again.
        curretPanel.SetActive(false);
        p.SetActive(true);
        curretPanel = p;
    }


    public void RoboFightClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ZalmeVan.PlaceThemAll");
    }

    public void RoboFightClose()
    {
        roboFight.gameObject.SetActive(false);
    }

    public void PlaySound()
    {
        if (Data.s.sound)
        {
            buttonSound.Play();
        }
    }

    void Update()
    {
        money.text = Data.s.coins.ToString();
    }

    public void SpawnPlayer()
    {

        // Any existing car is removed first, so there is one Player-tagged car at a time.
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Player"));
        }

        // Data.s.selected must be a valid index into cars. The car is turned 180 degrees around y.
        player = Instantiate(cars[Data.s.selected], spawnPoint, Quaternion.Euler(0, 180, 0)) as Transform;

        CameraFollow.player = player;

        if (Data.s.sound)
        {
            player.GetComponent<AudioSource>().enabled = true;
        }

        // The screenshot camera is parented to the car so it follows it. It stays inactive and is
        // only drawn by the manual Render in CaptureScreenShot.
        Transform c = Instantiate(sscamera, new Vector3(24.5f, 13.2f, 13.4f), Quaternion.Euler(24, 236, 2.3f)) as Transform;
        c.parent = player;
        sscam = c.GetComponent<Camera>();
        c.gameObject.SetActive(false);
    }


    public void Play()
    {
        if (settings.on)
        {
            settings.gameObject.GetComponent<Animation>().Play("Exit");
        }
        

        Destroy(GameObject.FindGameObjectWithTag("Gift"));
        Destroy(GameObject.Find("GiftMoney(Clone)"));

        // CloseShop spawns a fresh car here because looseCalled is false at the start of a run, so
        // canMove below is set on the new car.
        if (shop.activeSelf)
        {
            CloseShop();
        }

        mainPanel.SetActive(false);
        player.GetComponent<Player>().canMove = true;

        // The tutorial shows only on the first play. The cleared isFirst flag reaches disk at the
        // next Data.Save.
        if(Data.s.isFirst)
        {
            tutorial.SetActive(true);
            Data.s.isFirst = false;
        }else
        {
            Destroy(tutorial);
        }


    }

    public void PlayWithReaload()
    {
        playWithReaload = true;

        shop.SetActive(false);
        GameObject.Find("Canvas").SetActive(false);

        // The main camera is rendered into an offscreen texture. That texture must be made active
        // before ReadPixels, which copies from the active render texture into shot. The copy is
        // kept in the static loseImage across the reload.
        rt = new RenderTexture(Screen.width, Screen.height,24);
        shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        Camera.main.targetTexture = null;
        RenderTexture.active = rt;
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        shot.Apply();
        byte[] bytes = shot.EncodeToPNG();
        RenderTexture.active = null;
        loseImage = shot;


        Application.LoadLevel("Game");
    }


    public void ShowLdrb()
    {
        if (!Social.localUser.authenticated)
        {
            // When the user is not signed in, the flag is set on Settings and then authentication
            // starts, instead of opening the leaderboard.
            Settings.waitingForLdb = true;
            settings.Auth();
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    public void ShowShop()
    {
        Destroy(GameObject.FindGameObjectWithTag("Gift"));
        Destroy(GameObject.Find("GiftMoney(Clone)"));

        // The shop is moved to the camera's current position so it appears where the player is
        // looking.
        shop.transform.position = Camera.main.transform.position;
        shop.SetActive(true);
        ShowPanel(shopPanel);
        storeOpened = true;
    }

    public void CloseShop()
    {
        // Outside the lose state the car is rebuilt from Data.s.selected. After a loss the lose
        // panel is restored instead.
        if (!looseCalled)
        {
            SpawnPlayer();
        }

        if (looseCalled)
        {
            ShowPanel(losePanel);
        }
        else
        {
            ShowPanel(mainPanel);
        }
        shop.gameObject.SetActive(false);

        storeOpened = false;
    }


    public void Lose()
    {
        if (looseCalled)
            return;

        // The achievement checks run before Data.Save at the end, so unlocks and their coins are
        // saved with this run.
        GetComponent<AchievementController>().CheckHit();
        GetComponent<AchievementController>().CheckSpecificHit();
        GetComponent<AchievementController>().CheckDistance(player.position.z);
        GetComponent<VideoAds>().Check();

        looseCalled = true;
        ShowPanel(losePanel);
        // The best distance is an int, so z is truncated. For example, 123.9 becomes 123.
        if (Data.s.best < (int)player.position.z)
        {
            Data.s.best = (int)player.position.z;
        }
        

        Player p = player.GetComponent<Player>();

        
        if (p.income!=0)
        {
            Data.s.coins += p.income;
        }

        if (Social.localUser.authenticated)
        {
            Social.ReportScore(Data.s.best, "CrossyCarBestDistance", OnSubmitScore);
        }
        
        // The coroutine is started by name, so the string must match the method CaptureScreenShot.
        StartCoroutine("CaptureScreenShot");

        Data.Save();
    }


    public void OnSubmitScore(bool result)
    {
        Debug.Log("GPGUI: OnSubmitScore: " + result);
    }

    IEnumerator CaptureScreenShot()
    {
        rt = new RenderTexture(Screen.width, Screen.height, 24);
        // shot is 60% of the screen height to hold the band that Share cuts out of rt.
        shot = new Texture2D(Screen.width, (int)(Screen.height * 0.6f), TextureFormat.RGB24, false);
        sscam.targetTexture = rt;
        sscam.Render();
        img.texture = rt;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// This needs CaptureScreenShot to have run first so that rt and shot exist. It reads the
    /// middle band of the render. With a height of 1000, the rectangle starts at y 200 and is 600
    /// high, which matches shot's height.
    /// </summary>
    public void Share()
    {
        RenderTexture.active = rt;
        shot.ReadPixels(new Rect(0, Screen.height * 0.2f, Screen.width, (Screen.height * 0.6f)), 0, 0, false);
        shot.Apply();
        byte[] bytes = shot.EncodeToPNG();
        RenderTexture.active = null;
        // FileMode.Create overwrites the previous image each time.
        FileStream fs = File.Open(Application.persistentDataPath + "/img.png", FileMode.Create);
        BinaryWriter w = new BinaryWriter(fs);
        w.Write(bytes);
        fs.Close();
        GetComponent<NativeShare>().Share("Can you beat me in Crossy Car? Try here https://play.google.com/store/apps/details?id=com.RalsaRen.CrossyCar", Application.persistentDataPath + "/img.png", "https://play.google.com/store/apps/details?id=com.RalsaRen.CrossyCar", string.Empty);
    }

}
