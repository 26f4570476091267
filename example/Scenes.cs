// The Splash and Game scenes of Crossy Car, built in code as the engine would load them, with the prefabs and
// resources that the scripts reach. Art is blank: names, sizes and places only.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// The eleven player car prefabs, index i being car i; Game builds 11 saved cars and 11 store
	/// models to match.
	/// </summary>
	static Transform[] cars = new Transform[11];
	static Transform[] traffic, grass, street;
	static Transform sscamera, gift, giftMoney, bolt, tram;
	static GameObject road;
	// two sets of crossroad, tram line and river, each set leading to the other
	static Segment[][] sets = new Segment[2][];

	/// <summary>
	/// Builds every prefab and resource once and registers the scene builders. Prefab takes each
	/// template out of Host.objects, so templates are never updated or found but can still be
	/// copied by Object.Instantiate.
	/// </summary>
	public static void Make()
	{
		for (int i = 0; i < 11; i++)
		{
			// Body gives the car a Rigidbody and a 1.2 by 1.5 by 3 box collider.
			GameObject c = Body("Car " + i, 1.2f, 3);
			c.tag = "Player";
			Player p = c.AddComponent<Player>();
			p.acceleration = 40;
			// Speed and income grow with the index: car 0 tops out at 20 and earns 0, car 10 at 30
			// and earns 10.
			p.maxSpeed = 20 + i;
			p.income = i;
			c.GetComponent<Rigidbody>().drag = 0.5f;
			c.AddComponent<AudioSource>().enabled = false;
			c.AddComponent<AudioListener>();
			c.AddComponent<NetworkView>();
			c.AddComponent<Animation>();
			cars[i] = Prefab(c);
		}
		// Traffic marks police and ambo as emergency vehicles; plain car is not.
		traffic = new[] { "car", "police", "ambo" }.Select(n => Prefab(Traffic(n, 1.2f, 3))).ToArray();
		// The tram's box is 2.5 wide and 12 long, against 1.2 by 3 for road traffic.
		tram = Prefab(Traffic("tram", 2.5f, 12));
		GameObject camera = Go("SSCamera");
		camera.AddComponent<Camera>();
		sscamera = Prefab(camera);

		GameObject money = Ui("GiftMoney", null);
		money.AddComponent<AudioSource>();
		Label("Money", money.transform, "25");
		// Three Bolt images under the GiftMoney panel, each with its own UIBolt and Animation.
		for (int i = 0; i < 3; i++)
		{
			GameObject b = Picture("Bolt", money.transform, "bolt").gameObject;
			b.AddComponent<UIBolt>();
			b.AddComponent<Animation>();
		}
		giftMoney = Prefab(money);
		GameObject box = Go("Gift");
		box.tag = "Gift";
		// Instantiate remaps only references into the object being copied, so each copied gift
		// still points at this GiftMoney prefab, not at a copy of it.
		box.AddComponent<GiftEffect>().giftMoney = giftMoney;
		gift = Prefab(box);

		GameObject coin = Go("Bolt");
		// Box centres the collider at half its height; the next line moves it back to the object's
		// origin, giving a 1 m cube around the coin.
		BoxCollider trigger = Box(coin, 1, 1, 1);
		trigger.center = Vector3.zero;
		trigger.isTrigger = true;
		coin.AddComponent<RoadBolt>();
		coin.AddComponent<MeshRenderer>();
		coin.AddComponent<AudioSource>();
		bolt = Prefab(coin);

		grass = new[] { "Tree", "Bush" }.Select(n => Prefab(Go(n))).ToArray();
		street = new[] { "Lamp", "Bench" }.Select(n => Prefab(Go(n))).ToArray();
		// Registers 32 house prefabs as resources, from "Houses/h (1)" to "Houses/h (32)".
		for (int i = 1; i <= 32; i++)
			Host.Resource("Houses/h (" + i + ")", Prefab(Go("h (" + i + ")")).gameObject);
		// The plain road is the only segment allowed to spawn parked cars; it is also stored as
		// the "Road" resource.
		Segment plain = MakeSegment("Road", true);
		road = plain.gameObject;
		Host.Resource("Road", road);
		for (int k = 0; k < 2; k++)
		{
			Segment cross = MakeSegment("CrossRoad", false);
			// Go takes x, then z: the left spawner sits at x -25, z -2.5, facing -90 degrees, and
			// the right one at x 25, z 2.5, facing 90.
			Spawner(cross, "CarSpawnLeft", -25, -2.5f, -90);
			Spawner(cross, "CarSpawnRight", 25, 2.5f, 90);
			Segment line = MakeSegment("TramRoad", false);
			// The tram spawner sits 30 m left of the line's centre, turned -90 degrees about y.
			GameObject spawner = Go("TramSpawner", line.transform, -30);
			spawner.transform.localRotation = Quaternion.Euler(0, -90, 0);
			spawner.AddComponent<TramSpawner>().tram = tram;
			Segment river = MakeSegment("River", false);
			river.canSpawnCoin = false;
			// The boat is a grandchild of the river segment, under a Pivot object at its origin.
			Go("Boat", Go("Pivot", river.transform).transform).AddComponent<Boat>();
			sets[k] = new[] { cross, line, river };
		}
		// Each segment's next-segment fields name the other set. Instantiate remaps any reference
		// into the copied object, so a segment naming its own prefab would have that field turned
		// into the live copy; with two sets, every copy still points at untouched prefabs.
		Link(plain, sets[0]);
		for (int k = 0; k < 2; k++)
			foreach (Segment s in sets[k])
			{
				Link(s, sets[1 - k]);
				Prefab(s.gameObject);
			}
		Prefab(road);

		// The builders run only when Application.LoadLevel names them, during Host's Load.
		Host.Scene("Splash", Splash);
		Host.Scene("Game", Game);
	}

	/// <summary>
	/// The Fade's black picture starts fully transparent (alpha 0), so only the logo shows at
	/// first.
	/// </summary>
	static void Splash()
	{
		Go("SplashScene").AddComponent<SplashScene>();
		Transform canvas = Ui("Canvas", null).transform;
		Picture("Logo", canvas, "Crossy Car");
		Fade fade = Go("Fade").AddComponent<Fade>();
		fade.image = Picture("Black", canvas, "black");
		fade.image.color = new Color(0, 0, 0, 0);
	}

	/// <summary>
	/// Host runs this builder with its building flag set, so Wake skips every object created here
	/// and Awake runs only after the builder returns. This lets fields be wired after AddComponent
	/// in any order.
	/// </summary>
	static void Game()
	{
		GameObject main = Go("Controller");
		// The default save prices car i at 100 times i: car 0 is free and car 10 costs 1000.
		main.AddComponent<Data>().defaultData = new Saved
		{
			sound = true,
			isFirst = true,
			cars = Enumerable.Range(0, 11).Select(i => new SavedCar { name = "Car " + i, price = 100 * i }).ToArray()
		};
		Controller c = main.AddComponent<Controller>();
		AchievementController achievements = main.AddComponent<AchievementController>();
		MenuController menu = main.AddComponent<MenuController>();
		VideoAds ads = main.AddComponent<VideoAds>();
		MultiplayerController multi = main.AddComponent<MultiplayerController>();
		main.AddComponent<NetworkView>();
		main.AddComponent<NativeShare>();
		Gift daily = main.AddComponent<Gift>();
		main.AddComponent<FPSDisplay>();
		c.buttonSound = main.AddComponent<AudioSource>();
		c.cars = cars;
		c.sscamera = sscamera;

		c.mainCam = Go("Main Camera");
		c.mainCam.tag = "MainCamera";
		c.mainCam.AddComponent<Camera>();
		c.mainCam.AddComponent<CameraFollow>();
		c.lastDistance = Go("LastDistance").AddComponent<TextMesh>();

		Transform canvas = Ui("Canvas", null).transform;
		// The main panel is also the current panel when the game opens.
		c.mainPanel = c.curretPanel = Ui("MainPanel", canvas);
		Label("Title", c.mainPanel.transform, "Crossy Car");
		// The gift button starts hidden; Picture's last argument sets whether the object is
		// active.
		daily.giftBtn = Picture("GiftButton", c.mainPanel.transform, "gift", false).gameObject;
		daily.giftPrafab = gift;
		c.money = Label("MenuMoney", canvas, "0");
		c.money.gameObject.AddComponent<Animation>();
		c.shopPanel = Ui("ShopPanel", canvas, false);
		c.losePanel = Ui("LosePanel", canvas, false);
		Label("GameOver", c.losePanel.transform, "Game over");
		// The screenshot RawImage has no texture yet, so Show lists it only once a texture is
		// assigned.
		c.img = Ui("Screenshot", c.losePanel.transform).AddComponent<RawImage>();
		ads.button = Picture("VideoButton", c.losePanel.transform, "video", false).gameObject;
		ads.giftMoney = giftMoney;
		c.tutorial = Ui("Tutorial", canvas, false);
		Tutorial tutorial = c.tutorial.AddComponent<Tutorial>();
		tutorial.tap = Picture("Tap", c.tutorial.transform, "tap").transform;
		tutorial.swipe = Picture("Swipe", c.tutorial.transform, "swipe", false).transform;
		c.roboFight = Picture("RoboFight", canvas, "Robo Fight", false).gameObject;
		c.loadEffect = Ui("LoadEffect", canvas, false).AddComponent<RawImage>();

		GameObject panel = Ui("Settings", canvas);
		Settings settings = panel.AddComponent<Settings>();
		panel.AddComponent<Animation>();
		settings.soundOn = Art("sound on");
		settings.soundOff = Art("sound off");
		settings.enter = Art("sign in");
		settings.exitSprite = Art("sign out");
		settings.s1 = Picture("Sound", panel.transform, "sound on");
		settings.servicesImage = Picture("PlayServices", panel.transform, "sign in");
		settings.username = Ui("Username", panel.transform).AddComponent<InputField>();
		// The "type" command calls this delegate after setting the field's text.
		settings.username.onEndEdit = settings.UsernameEdit;
		// Controller and MultiplayerController share one Settings component.
		c.settings = multi.settings = settings;

		menu.achievements = achievements;
		menu.achievementsPanel = Ui("AchievementsPanel", canvas, false);
		// Fifteen titles. Entry i becomes "Achievement i", with the sprite "achievement i" and its
		// index in the array.
		string[] titles = { "Drive 100 m", "Drive 1000 m", "Drive 10000 m", "10 hits", "100 hits", "1000 hits",
			"1 police car", "5 police cars", "10 police cars", "1 ambulance", "5 ambulances", "10 ambulances",
			"Buy car 10", "Buy car 8", "Buy car 4" };
		achievements.achievements = titles.Select((title, i) =>
		{
			Transform a = Ui("Achievement " + i, menu.achievementsPanel.transform).transform;
			Label("AchievementTitul", a, title);
			Picture("ImagineAchievement", a, "achievement " + i);
			Picture("AchievementRecompensa", a, "reward");
			Picture("FinishedAchievement", a, "done");
			return a;
		}).ToArray();
		achievements.unlockedAchievement = Ui("UnlockedAchievement", canvas).transform;
		achievements.unlockedAchievement.gameObject.AddComponent<Animation>();
		Label("Titlu", achievements.unlockedAchievement, "");
		Label("Reward", achievements.unlockedAchievement, "");
		// A null sprite name leaves the image without a sprite, so Show prints nothing for it.
		Picture("Imagine", achievements.unlockedAchievement, null);

		multi.controller = c;
		multi.mainPanel = c.mainPanel;
		multi.waitingPanel = Ui("WaitingPanel", canvas, false);
		Label("Waiting", multi.waitingPanel.transform, "Waiting for another player...");
		multi.panel = Ui("MultiplayerPanel", canvas, false);
		multi.message = Label("Message", multi.panel.transform, "");
		multi.you = Label("You", multi.panel.transform, "");
		multi.enemy = Label("Enemy", multi.panel.transform, "");
		multi.against = Label("Against", canvas, "");
		// The Against label is created active and then switched off, so it stays hidden until a
		// script shows it.
		multi.against.gameObject.SetActive(false);

		c.shop = Go("Shop");
		Store store = c.shop.AddComponent<Store>();
		store.container = Go("Container", c.shop.transform).transform;
		store.dist = 4;
		// Go's third argument is x, so model i sits 4*i m along x inside the container, matching
		// store.dist of 4; car 10 is at x 40.
		store.cars = Enumerable.Range(0, 11).Select(i =>
		{
			GameObject model = Go("Model " + i, store.container, 4 * i);
			model.AddComponent<MeshRenderer>();
			model.AddComponent<Animation>();
			return model.transform;
		}).ToArray();
		store.carNames = Enumerable.Range(0, 11).Select(i => "Car " + i).ToArray();
		store.grayscale = Shader.Find("Custom/Grayscale");
		store.purchaseSound = c.shop.AddComponent<AudioSource>();
		store.swipeSound = c.shop.AddComponent<AudioSource>();
		store.achievements = achievements;
		store.buyButton = Ui("BuyButton", c.shopPanel.transform);
		store.priceText = Label("Price", store.buyButton.transform, "");
		store.playButton = Picture("PlayButton", c.shopPanel.transform, "play").gameObject;
		store.carName = Label("CarName", c.shopPanel.transform, "");
		// The shop is hidden until a script turns it on.
		c.shop.SetActive(false);

		// The opening track is a plain road at z 0, the first set's crossroad at z 20 and another
		// plain road at z 40; segments are 20 long, so they meet end to end. Load wakes these root
		// copies once the builder has returned.
		Object.Instantiate(road, Vector3.zero, Quaternion.identity);
		Object.Instantiate(sets[0][0], new Vector3(0, 0, 20), Quaternion.identity);
		Object.Instantiate(road, new Vector3(0, 0, 40), Quaternion.identity);
	}

	/// <summary>
	/// Every segment gets a 12 by 6 by 20 trigger whose bottom is at the segment's origin, and all
	/// its length fields are 20.
	/// </summary>
	static Segment MakeSegment(string name, bool parked)
	{
		GameObject g = Go(name);
		g.tag = "Segment";
		Box(g, 12, 6, 20).isTrigger = true;
		Segment s = g.AddComponent<Segment>();
		s.length = s.roadLength = s.crossLength = s.riverLength = s.tramLength = 20;
		s.spawnAmbient = true;
		s.canSpawnParkedCars = parked;
		s.bolt = bolt;
		s.cars = traffic;
		s.grassAmbient = grass;
		s.streetAmbient = street;
		s.housePos = Go("HousePos", g.transform, -12).transform;
		// Four ambient spots at x ±8 and z ±6: first both x values at z -6, then both at z 6.
		s.ambientPos = new[] { -6f, 6f }.SelectMany(z => new[] { -8f, 8f }.Select(x => Go("AmbientPos", g.transform, x, z).transform)).ToList();
		// Two street spots, one on each side at x ±5.5.
		s.streetAmbientPos = new[] { -5.5f, 5.5f }.Select(x => Go("StreetPos", g.transform, x).transform).ToArray();
		// The destroyer's 1 m trigger sits at z 30, 20 m beyond the segment's far edge at z 10.
		GameObject end = Go("Destroyer", g.transform, 0, 30);
		Box(end, 12, 6, 1).isTrigger = true;
		end.AddComponent<SegmentDestroyer>();
		return s;
	}

	/// <summary>
	/// next must be ordered crossroad, tram line, river, as each entry in sets is built.
	/// </summary>
	static void Link(Segment s, Segment[] next)
	{
		s.crossRoad = next[0].transform;
		s.tramRoad = next[1].transform;
		s.river = next[2].transform;
	}

	static void Spawner(Segment s, string name, float x, float z, int angle)
	{
		CarSpawner spawner = Go(name, s.transform, x, z).AddComponent<CarSpawner>();
		spawner.cars = traffic;
		spawner.angle = angle;
	}

	/// <summary>
	/// Only police and ambo are emergency vehicles; they alone get an inactive ToDestroy child.
	/// Every traffic vehicle gets two AudioSources.
	/// </summary>
	static GameObject Traffic(string name, float width, float length)
	{
		GameObject g = Body(name, width, length);
		Car car = g.AddComponent<Car>();
		car.carName = name;
		car.emergency = name == "police" || name == "ambo";
		if (car.emergency)
			Go("ToDestroy", g.transform).SetActive(false);
		g.AddComponent<AudioSource>();
		g.AddComponent<AudioSource>();
		return g;
	}

	static GameObject Body(string name, float width, float length)
	{
		GameObject g = Go(name);
		g.AddComponent<Rigidbody>();
		Box(g, width, 1.5f, length);
		return g;
	}

	/// <summary>
	/// The centre is raised by half the height so the box rests on the object's origin: a height of
	/// 6 puts the centre at y 3.
	/// </summary>
	static BoxCollider Box(GameObject g, float width, float height, float length)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(width, height, length);
		b.center = new Vector3(0, height / 2, 0);
		return b;
	}

	/// <summary>
	/// Returns the Transform so callers can keep the template as a reference; Object.Instantiate
	/// accepts a component and copies its whole GameObject.
	/// </summary>
	static Transform Prefab(GameObject g)
	{
		Host.Prefab(g);
		return g.transform;
	}

	/// <summary>
	/// The parent is set before the position, so x and z are local to the parent; with no parent
	/// they are world coordinates.
	/// </summary>
	static GameObject Go(string name, Transform parent = null, float x = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, 0, z);
		return g;
	}

	/// <summary>
	/// SetActive calls Host.Wake, which does nothing while a scene builder is running.
	/// </summary>
	static GameObject Ui(string name, Transform parent, bool active = true)
	{
		var g = new GameObject(name, typeof(RectTransform));
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Picture(string name, Transform parent, string sprite, bool active = true)
	{
		Image i = Ui(name, parent, active).AddComponent<Image>();
		i.sprite = sprite == null ? null : Art(sprite);
		return i;
	}

	/// <summary>
	/// A sprite that carries only a name, which is all Show prints.
	/// </summary>
	static Sprite Art(string name) => new Sprite { name = name };
}
