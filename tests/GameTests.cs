// Each job of ../shared/jobs.md played through the example's scenes: frames stepped, buttons pressed, touches set.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays each job through the running game, one fact at a time, and checks what the scenes, the
/// saved data and the service fakes show afterwards. Every fact runs on the same static game state,
/// so parallel runs are turned off for the whole assembly.
/// </summary>
public class GameTests
{
	/// <summary>
	/// The values of every static field in the game's assembly, taken once on the first boot and
	/// then written back at each boot. This makes a relaunch start from the same statics as the
	/// first launch. Constants and readonly fields are left out, since they are never reassigned.
	/// </summary>
	static Dictionary<FieldInfo, object> statics;
	/// <summary>
	/// A fresh folder for each fact, so no fact sees another's save file. Launching again within
	/// one fact reuses it, which is how saving and loading are checked.
	/// </summary>
	string path = Path.Combine(Path.GetTempPath(), "crossy-" + System.Guid.NewGuid());

	// a new launch on the same data folder
	void Boot()
	{
		// `??=` takes the snapshot only while it is still null. Later boots, in this fact or any
		// other, restore that first snapshot instead of taking a new one.
		statics ??= typeof(Controller).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var s in statics)
			s.Key.SetValue(null, s.Value);
		// Starts the game again on the same data folder, after the statics are back to their
		// launch values.
		Program.Start(path, 1);
	}

	/// <summary>
	/// Boots the game and skips the splash, so the given commands run in the game scene. The splash
	/// fact shows that 0.02 s after Go is already enough for the game to be there.
	/// </summary>
	void Launch(params string[] commands)
	{
		Boot();
		Do("press SplashScene.Go", "wait 0.1");
		Do(commands);
	}

	// a run under way, then a traffic car (0 plain, 1 police) crossing into the player as a spawner sends it
	void Crash(int car)
	{
		// The first touch at x 360 starts driving, and half a second puts the run under way before
		// the traffic car is placed.
		Launch("press Controller.Play", "touch Began 360", "wait 0.5");
		Object.Instantiate(Find<CarSpawner>().cars[car], Find<Controller>().player.position, Quaternion.Euler(0, -90, 0));
		// The tenth of a second gives the frames in which the collision is handled.
		Do("wait 0.1");
	}

	/// <summary>
	/// Each string is one command, such as "press Type.Method", "wait seconds", "touch Phase x",
	/// "type Field text", "opponent Name" or "leave". They run strictly in order.
	/// </summary>
	static void Do(params string[] commands)
	{
		foreach (string c in commands)
			Program.Do(c);
	}

	static T Find<T>() => Program.Find<T>();

	/// <summary>
	/// Finds an object even while it is inactive, so callers can assert on activeSelf. It returns
	/// null when no object has the name.
	/// </summary>
	static GameObject Named(string name) => Host.objects.FirstOrDefault(g => g.name == name);

	static string Label(string name) => Named(name).GetComponent<Text>().text;

	/// <summary>
	/// The save file as text, which the facts search for XML elements.
	/// </summary>
	string Saved() => File.ReadAllText(path + "/x1v0k6uerf.cf");

	[Fact]
	public void SplashGoesOnToTheGameAtOnceOrAfterFading()
	{
		Boot();
		// After the fade starts, the game scene is still absent at 1 s and present by 3 s.
		Do("press Fade.FaideIn", "wait 1");
		Assert.Null(Find<Controller>());
		Do("wait 2");
		Assert.NotNull(Find<Controller>());
		Boot();
		Do("press SplashScene.Go", "wait 0.02");
		Assert.NotNull(Find<Controller>());
	}

	[Fact]
	public void ProgressIsSavedAndLoaded()
	{
		Launch();
		// The first launch alone writes the save file.
		Assert.True(File.Exists(path + "/x1v0k6uerf.cf"));
		Data.s.coins = 7;
		Data.s.name = "";
		Data.Save();
		Launch();
		Assert.Equal(7, Data.s.coins);
		// A name saved empty loads back as "Player".
		Assert.Equal("Player", Data.s.name);
		// A save file that is not XML gives fresh data on the next launch: 0 coins and 11 cars.
		File.WriteAllText(path + "/x1v0k6uerf.cf", "not xml");
		Launch();
		Assert.Equal(0, Data.s.coins);
		Assert.Equal(11, Data.s.cars.Length);
	}

	[Fact]
	public void MenuShowsCoinsBestDistanceTheCarAndThePromotion()
	{
		Launch();
		Data.s.coins = 12;
		Data.s.best = 345;
		Data.Save();
		Do("wait 0.1");
		Assert.Equal("12", Label("MenuMoney"));
		Assert.True(Named("RoboFight").activeSelf);
		Do("press Controller.RoboFightClose");
		Assert.False(Named("RoboFight").activeSelf);
		Launch();
		Assert.Equal("345", Find<Controller>().lastDistance.text);
		// The best-distance label stands on the road at z equal to the best distance, here 345.
		Assert.Equal(345, Find<Controller>().lastDistance.transform.position.z);
		Assert.Equal("Car 0(Clone)", GameObject.FindGameObjectWithTag("Player").name);
		Assert.False(Named("RoboFight").activeSelf);
		// With this preference set, the promotion shows again on launch, although the previous
		// launch had hidden it.
		PlayerPrefs.SetInt("rf", 14);
		Launch();
		Assert.True(Named("RoboFight").activeSelf);
	}

	[Fact]
	public void PlayStartsTheRunWithTheTutorialOnTheFirstRun()
	{
		// Play closes the open settings panel with its Exit clip and clears the gift, and on the
		// first run the tutorial follows.
		Launch("press Gift.GiftClick", "press Settings.SettingsToggle", "press Controller.Play");
		Controller c = Find<Controller>();
		Assert.False(c.mainPanel.activeSelf);
		Assert.Null(GameObject.FindGameObjectWithTag("Gift"));
		Assert.Equal("Exit", Find<Settings>().GetComponent<Animation>().played);
		Assert.True(c.player.GetComponent<Player>().canMove);
		Assert.False(Data.s.isFirst);
		Do("wait 0.1", "touch Began 360", "wait 1");
		Assert.False(Named("Tap").activeSelf);
		Assert.True(Named("Swipe").activeSelf);
		// The move to 200 leaves the tutorial running; only the move to 400 ends it.
		Do("touch Moved 200", "wait 0.1");
		Assert.True(c.tutorial != null);
		Do("touch Moved 400", "wait 0.1");
		Assert.True(c.tutorial == null);
	}

	[Fact]
	public void HeldFingerDrivesUpToTopSpeedAndASwipeChangesLane()
	{
		Launch("press Controller.Play", "touch Began 360", "wait 0.02", "touch Moved 200", "wait 1.5");
		Transform car = Find<Controller>().player;
		// The first swipe puts the car in the lane at x 3.55. The second swipe puts it at -3.55
		// with the SteerLeft clip.
		Assert.Equal(3.55, car.position.x, 0.1);
		Do("touch Moved 200", "wait 1.5");
		Assert.Equal(-3.55, car.position.x, 0.1);
		Assert.Equal("SteerLeft", car.GetComponent<Animation>().played);
		float speed = car.GetComponent<Rigidbody>().velocity.z;
		Assert.InRange(speed, 19.5, 21);
		// Pitch rises with speed as 1 + speed / 20, so at about 20 m/s it is close to 2.
		Assert.Equal(1 + speed / 20, car.GetComponent<AudioSource>().pitch, 0.05);
		// The camera trails about 78 units behind the car, within 5.
		Assert.Equal(car.position.z - 78, Find<CameraFollow>().transform.position.z, 5.0);
	}

	[Fact]
	public void RoadKeepsComingOnceEachWithoutTwoCrossroadsInARow()
	{
		Launch("press Controller.Play", "touch Began 360");
		var road = new SortedDictionary<float, string>();
		// The loop drives 60 steps of 0.25 s, 15 s in all. At each step, no two segments may share
		// a z.
		for (int i = 0; i < 60; i++)
		{
			Do("wait 0.25");
			GameObject[] segments = GameObject.FindGameObjectsWithTag("Segment");
			Assert.Equal(segments.Length, segments.Select(s => s.transform.position.z).Distinct().Count());
			foreach (GameObject s in segments)
				road[s.transform.position.z] = s.name;
		}
		float z = Find<Controller>().player.position.z;
		Assert.Contains(GameObject.FindGameObjectsWithTag("Segment"), s => s.transform.position.z > z);
		// Segments stay ahead of the car, and none is left more than 40 units behind it.
		Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Segment"), s => s.transform.position.z < z - 40);
		Assert.True(road.Count > 10);
		// Skipping the first three segments, the remaining kinds must include a crossroad and
		// never two crossroads in a row.
		string[] kinds = road.Values.Skip(3).ToArray();
		Assert.Contains(kinds, k => k.StartsWith("CrossRoad"));
		Assert.DoesNotContain(kinds.Zip(kinds.Skip(1)), p => p.First.StartsWith("CrossRoad") && p.Second.StartsWith("CrossRoad"));
		// Traffic crossing sideways has a non-zero x velocity.
		Assert.Contains(Host.objects, g => g.name == "car(Clone)" && g.GetComponent<Rigidbody>().velocity.x != 0);
		Assert.Contains(Host.objects, g => g.name.StartsWith("h ("));
	}

	[Fact]
	public void BoltGivesACoin()
	{
		Launch("press Controller.Play");
		// The bolt lies in the 3.55 lane, 8 units ahead, so one second of driving reaches it.
		var bolt = (Transform)Object.Instantiate(Find<Segment>().bolt, new Vector3(3.55f, 1.6f, 8), Quaternion.identity);
		Do("touch Began 360", "wait 1");
		Assert.Equal(1, Data.s.coins);
		Assert.Equal("default", Named("MenuMoney").GetComponent<Animation>().played);
		// After it is picked up, the bolt has no collider left.
		Assert.Null(bolt.GetComponent<BoxCollider>());
	}

	[Fact]
	public void CrashEndsTheRunCountsItAndSaves()
	{
		Crash(1);
		Controller c = Find<Controller>();
		Assert.True(c.losePanel.activeSelf);
		Assert.False(c.player.GetComponent<Player>().canMove);
		// A crash this early keeps the best distance between 1 and 20.
		Assert.InRange(Data.s.best, 1, 20);
		Assert.Equal(1, Data.s.achievementData[0]);
		Assert.Equal(1, Data.s.achievementData[5]);
		Assert.Equal(5, Data.s.coins);
		Assert.True(Named("VideoButton").activeSelf);
		Assert.NotNull(c.img.texture);
		Assert.Contains("<best>" + Data.s.best + "</best>", Saved());
		Assert.Equal("1 police car", Label("Titlu"));
	}

	[Fact]
	public void RunEarnsTheCarsIncome()
	{
		Launch();
		// With car 3 selected, the same kind of crash pays 3 coins.
		Data.s.selected = 3;
		Data.Save();
		Crash(0);
		Assert.Equal(3, Data.s.coins);
	}

	[Fact]
	public void RetryStartsANewRunBehindTheCapturedPicture()
	{
		Crash(0);
		Do("press Controller.PlayWithReaload", "wait 0.1");
		Controller c = Find<Controller>();
		Assert.NotNull(c.loadEffect.texture);
		Assert.True(c.loadEffect.gameObject.activeSelf);
		Assert.False(c.mainPanel.activeSelf);
		Assert.True(c.player.GetComponent<Player>().canMove);
	}

	[Fact]
	public void ShareWritesTheScreenshot()
	{
		Crash(0);
		Do("press Controller.Share");
		// These are the first four bytes of the PNG signature that Texture2D.EncodeToPNG writes.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path + "/img.png").Take(4));
	}

	[Fact]
	public void ShopBuysWhenCoinsAreEnoughAndSpawnsTheSelectedCar()
	{
		Launch("press Controller.ShowShop", "wait 0.1");
		Store store = Find<Store>();
		// A car not yet bought is drawn with the grayscale shader. Buying it switches it to
		// Mobile/Diffuse.
		Assert.Equal("Custom/Grayscale", store.cars[1].GetComponent<Renderer>().material.shader.name);
		Data.s.coins = 250;
		// A swipe from 400 to 300 moves to car 1, priced 100. Buying it with 250 coins leaves 150.
		Do("touch Began 400", "wait 0.02", "touch Moved 300", "wait 0.1");
		Assert.Equal("Car 1", store.carName.text);
		Assert.Equal("100", store.priceText.text);
		Do("press Store.Buy");
		Assert.Equal(150, Data.s.coins);
		Assert.Equal(1, Data.s.selected);
		Assert.Equal("Mobile/Diffuse", store.cars[1].GetComponent<Renderer>().material.shader.name);
		// Car 2 costs 200, more than the 150 left, so Buy changes nothing and the buy button
		// stays.
		Do("touch Moved 200", "wait 0.1", "press Store.Buy");
		Assert.Equal(150, Data.s.coins);
		Assert.Equal(200, Data.s.cars[2].price);
		Assert.True(store.buyButton.activeSelf);
		Do("touch Moved 400", "wait 0.1", "press Controller.CloseShop");
		Assert.Equal("Car 1(Clone)", Find<Controller>().player.name);
	}

	[Fact]
	public void AchievementsPanelShowsWhichAreDone()
	{
		Crash(1);
		Do("press MenuController.ShowAchievements");
		Transform[] a = Find<AchievementController>().achievements;
		// After one police crash, achievement 6 shows as finished with its reward hidden, while
		// achievement 7 is not finished.
		Assert.True(a[6].Find("FinishedAchievement").gameObject.activeSelf);
		Assert.False(a[6].Find("AchievementRecompensa").gameObject.activeSelf);
		Assert.False(a[7].Find("FinishedAchievement").gameObject.activeSelf);
		Do("press MenuController.Close AchievementsPanel");
		Assert.False(Named("AchievementsPanel").activeSelf);
	}

	[Fact]
	public void AchievementsUnlockOnceAtTheirThresholdsWithTheirRewards()
	{
		Launch();
		AchievementController a = Find<AchievementController>();
		a.CheckDistance(100);
		Assert.Equal(0, Data.s.coins);
		// The distance 10001 pays 65 coins in all. Calling again pays nothing more, so each
		// achievement pays once.
		a.CheckDistance(10001);
		a.CheckDistance(10001);
		Assert.Equal(65, Data.s.coins);
		// Starting from 98, one more hit leaves achievement 4 locked. The second hit unlocks
		// achievements 3 and 4 but not 5.
		Data.s.achievementData[5] = 98;
		a.CheckHit();
		Assert.False(Data.s.achievements[4]);
		a.CheckHit();
		Assert.True(Data.s.achievements[3] && Data.s.achievements[4] && !Data.s.achievements[5]);
		Data.s.achievementData[1] = 5;
		a.CheckSpecificHit();
		Assert.True(Data.s.achievements[9] && Data.s.achievements[10] && !Data.s.achievements[11] && !Data.s.achievements[6]);
		a.CheckBuy(8);
		Assert.True(Data.s.achievements[13]);
		// Worked total: 65 for distance, 15 and 15 for the hit achievements, and 100 for buying
		// car 8, 195 coins.
		Assert.Equal(65 + 15 + 15 + 100, Data.s.coins);
		Assert.Equal("Buy car 8", Label("Titlu"));
	}

	[Fact]
	public void SettingsSlideSoundNameAndReset()
	{
		Launch();
		Data.s.coins = 40;
		Data.Save();
		// The 40 coins saved first are what the reset later brings back to 0.
		Launch("press Settings.SettingsToggle", "press Settings.Sound", "type Username Bob");
		Settings settings = Find<Settings>();
		Assert.Equal("Enter", settings.GetComponent<Animation>().played);
		// Turning sound off sets the listener volume to 0 and swaps the sprite. Closing the panel
		// saves the name and the sound setting.
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("sound off", settings.s1.sprite.name);
		Do("press Settings.SettingsToggle");
		Assert.Equal("Exit", settings.GetComponent<Animation>().played);
		Assert.Contains("<name>Bob</name>", Saved());
		Assert.Contains("<sound>false</sound>", Saved());
		Do("press Settings.ResetGame");
		Assert.Equal(0, Data.s.coins);
		Assert.True(Data.s.sound);
	}

	[Fact]
	public void SignInIsRememberedAndTheLeaderboardShowsAndGetsTheBest()
	{
		// The leaderboard prints to the console, so output is captured in order to count how often
		// it was shown.
		var output = new StringWriter();
		System.Console.SetOut(output);
		Launch("press Controller.ShowLdrb");
		Assert.True(Social.localUser.authenticated);
		Assert.False(Settings.waitingForLdb);
		Do("press Controller.ShowLdrb");
		// Each press shows the board once, and the first press also signs in.
		Assert.Equal(2, output.ToString().Split("Leaderboard").Length - 1);
		Launch("press Settings.PlayServicesToggle", "press Settings.SettingsToggle", "press Settings.SettingsToggle");
		Assert.Equal("sign out", Find<Settings>().servicesImage.sprite.name);
		Crash(0);
		Assert.True(Social.localUser.authenticated);
		// After the crash, the board holds the run's best distance.
		Assert.Equal(Data.s.best, Social.boards["CrossyCarBestDistance"]);
		Do("press Settings.PlayServicesToggle");
		Assert.False(Data.s.auth);
	}

	[Fact]
	public void DailyGiftOnceTwoHoursHavePassed()
	{
		Launch();
		Assert.True(Named("GiftButton").activeSelf);
		Do("press Gift.GiftClick", "wait 0.1");
		Assert.False(Named("GiftButton").activeSelf);
		Assert.Equal(25, Data.s.coins);
		Assert.Equal("Canvas", Named("GiftMoney(Clone)").transform.parent.name);
		Launch();
		Assert.False(Named("GiftButton").activeSelf);
		// Moving the gift time back 7201 s, one second past two hours, makes the button show again
		// on the next launch.
		Data.s.gift -= 7201;
		Data.Save();
		Launch();
		Assert.True(Named("GiftButton").activeSelf);
	}

	[Fact]
	public void FinishedVideoGivesTwentyCoinsASkippedOrFailedOneNothing()
	{
		Crash(0);
		int coins = Data.s.coins;
		// A skipped video and a failed one each leave the coins unchanged. Only a finished one
		// pays 20 and hides the button.
		Advertisement.result = ShowResult.Skipped;
		Do("press VideoAds.ShowVideo");
		Advertisement.result = ShowResult.Failed;
		Do("press VideoAds.ShowVideo");
		Assert.Equal(coins, Data.s.coins);
		Advertisement.result = ShowResult.Finished;
		Do("press VideoAds.ShowVideo");
		Assert.Equal(coins + 20, Data.s.coins);
		Assert.False(Named("VideoButton").activeSelf);
		Assert.Equal("20", Named("GiftMoney(Clone)").transform.Find("Money").GetComponent<Text>().text);
	}

	[Fact]
	public void HostedRaceIsWonWhenTrafficHitsTheOtherCarAndTheLeaverIsRemoved()
	{
		// ReloadPlay with no game to find hosts one and waits. The opponent then joins into the
		// -3.55 lane.
		Launch("press MultiplayerController.ReloadPlay", "wait 0.1");
		Assert.True(Named("WaitingPanel").activeSelf);
		Assert.True(Network.isServer);
		Do("opponent Bob", "wait 0.1");
		Assert.False(Named("WaitingPanel").activeSelf);
		Assert.Equal("Playing against Bob", Label("Against"));
		GameObject other = GameObject.FindGameObjectWithTag("MultiplayerCar");
		Assert.Equal(-3.55, other.transform.position.x, 0.1);
		// Traffic is spawned onto the other car, which makes this phone the winner.
		Network.Instantiate(Find<CarSpawner>().cars[0], other.transform.position, Quaternion.Euler(0, -90, 0), 0);
		Do("wait 0.1");
		Assert.Equal("Winner!", Label("Message"));
		Assert.StartsWith("Bob ", Label("Enemy"));
		// The opponent leaving removes its car. LeaveMulti then disconnects and closes the
		// multiplayer panel.
		Do("leave", "wait 0.1");
		Assert.Null(GameObject.FindGameObjectWithTag("MultiplayerCar"));
		Do("press MultiplayerController.LeaveMulti", "wait 0.1");
		Assert.False(Network.isServer);
		Assert.False(Named("MultiplayerPanel").activeSelf);
	}

	[Fact]
	public void JoinedRaceIsLostWhenTrafficHitsYou()
	{
		// Ann is named before ReloadPlay, so her game is listed to be found. ReloadPlay then joins
		// it as a client, with the player's own car in the -3.55 lane.
		Launch("opponent Ann", "press MultiplayerController.ReloadPlay", "wait 0.1");
		Assert.True(Network.isClient);
		Assert.Equal("Playing against Ann", Label("Against"));
		Transform me = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.Equal(-3.55, me.position.x, 0.1);
		Network.Instantiate(Find<CarSpawner>().cars[0], me.position, Quaternion.Euler(0, -90, 0), 0);
		Do("wait 0.1");
		Assert.Equal("Loser!", Label("Message"));
		Assert.StartsWith("Player ", Label("You"));
	}

	[Fact]
	public void FrameTimeShowsInTheCorner()
	{
		Launch("wait 2");
		// Frames are stepped at 20 ms, and the corner label reads them as 1000 / 20 = 50 fps.
		Assert.Equal("20.0 ms (50 fps)", GUI.label);
	}

	[Fact]
	public void ButtonSoundFollowsTheSettingAndPopUpCoinsFlyAway()
	{
		Launch("press Controller.PlaySound");
		AudioSource click = Find<Controller>().buttonSound;
		Assert.True(click.isPlaying);
		click.Stop();
		// With sound off, the click no longer starts. The gift still sends three coins flying, and
		// they are all gone by 5.2 s.
		Do("press Settings.Sound", "press Controller.PlaySound", "press Gift.GiftClick", "wait 0.1");
		Assert.False(click.isPlaying);
		Assert.Equal(3, Host.objects.Count(g => g.GetComponent<UIBolt>() != null));
		Do("wait 5.2");
		Assert.Equal(0, Host.objects.Count(g => g.GetComponent<UIBolt>() != null));
		// The gift pop-up still starts its own audio source while sound is off.
		Assert.True(Named("GiftMoney(Clone)").GetComponent<AudioSource>().isPlaying);
	}
}
