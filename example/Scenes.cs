// The host's part of the scene files: each scene built in code with the objects the scripts meet,
// their fields wired as the inspector would, and blank placeholder art.
using System;
using System.Reflection;
using com.ralvetro.services.PushNotificationService;
using Notification;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Layer numbers for the built colliders; FindCollider searches by them, and Player's masks shift
/// them into bits, so 1 &lt;&lt; FALL_LAYER is 1 &lt;&lt; 15 = 32768, which is why each value must
/// stay below 32.
/// </summary>
public static class Scenes
{
	public const int COIN_LAYER = 11, OBSTACLE_LAYER = 12, WHEEL_PART_LAYER = 13, OBSTACLE_BODY_LAYER = 14, FALL_LAYER = 15;

	/// <summary>
	/// Created once in Register and reused by every later build of GamePlay, so PlatformManager and
	/// HalloweenManager receive the same material objects on every load.
	/// </summary>
	static Material platformMaterial, coinMaterial, otherMaterial, skullMaterial, playerMaterial;

	/// <summary>
	/// Must run before the first LoadScene, since each scene exists only as the builder delegate
	/// registered here under its Navigation.LEVEL value cast to int.
	/// </summary>
	public static void Register()
	{
		platformMaterial = new Material { name = "Platform" };
		coinMaterial = new Material { name = "Coin" };
		otherMaterial = new Material { name = "Obstacle" };
		skullMaterial = new Material { name = "Skull" };
		playerMaterial = new Material { name = "Player" };
		// Keyed by the enum value, so Navigation.LoadLevel's (int)level cast reaches the matching
		// builder.
		SceneManager.AddScene((int)Navigation.LEVEL.GAMEPLAY, "GamePlay", BuildGamePlay);
		SceneManager.AddScene((int)Navigation.LEVEL.INCENTIVE_WHEEL, "IncentiveWheel", BuildIncentiveWheel);
		SceneManager.AddScene((int)Navigation.LEVEL.LANGUAGE, "Language", BuildLanguage);
		SceneManager.AddScene((int)Navigation.LEVEL.MORE, "More", () => Page("More"));
		SceneManager.AddScene((int)Navigation.LEVEL.PURCHASE, "Purchase", BuildPurchase);
		SceneManager.AddScene((int)Navigation.LEVEL.STAT, "Stat", BuildStat);
	}

	// A collider of the given layer active in the sections, as the physics engine would report it.
	public static Collider FindCollider(int layer)
	{
		// Only sets in activePlatformSets are searched, in list order, and the first match at any
		// depth wins; GetComponentsInChildren without includeInactive skips inactive children.
		foreach (GameObject set in PlatformManager.instance.activePlatformSets)
		{
			foreach (Collider collider in set.GetComponentsInChildren<Collider>())
			{
				if (collider.gameObject.layer == layer)
				{
					return collider;
				}
			}
		}
		return null;
	}

	// A new object with the component, its unset engine fields given placeholders (see Fill).
	static T Make<T>(string name, Component parent = null) where T : Component
	{
		// Every object gets a RectTransform at creation, so UI components and plain objects go
		// through one path.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		// A Transform or RectTransform already exists on the object and cannot be added again, so
		// the existing one is cast; RectTransform derives from Transform, so the cast to either
		// succeeds.
		T component = typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? go.transform as T : go.AddComponent<T>();
		Fill(component);
		return component;
	}

	/// <summary>
	/// Fill does nothing for Transform, so the bare object carries no other components; with active
	/// false it is switched off straight after creation.
	/// </summary>
	static GameObject Make(string name, Component parent = null, bool active = true)
	{
		GameObject go = Make<Transform>(name, parent).gameObject;
		go.SetActive(active);
		return go;
	}

	// Every unset field of an engine type that the inspector shows: a child object named after the
	// field for scene parts, a blank asset for art; a rigidbody goes on the object itself.
	static void Fill(Component component)
	{
		// Only types whose namespace is exactly UnityEngine return here; UnityEngine.UI types such
		// as Text and Image still go through the field loop.
		if (component.GetType().Namespace == "UnityEngine")
		{
			return;
		}
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			bool shown = field.IsPublic || field.IsDefined(typeof(SerializeField));
			object value = field.GetValue(component);
			// Skipped: fields neither public nor [SerializeField], types outside UnityEngine
			// namespaces (an int field's namespace is System), MonoBehaviour fields, fields
			// holding a live Unity object (Unity's == treats destroyed objects as null), and any
			// other non-null value, so a Color or Vector3 field, boxed and non-null, is left
			// alone.
			if (!shown || type.Namespace == null || !type.Namespace.StartsWith("UnityEngine") || type == typeof(MonoBehaviour)
				|| (value is UnityEngine.Object unityObject && unityObject != null) || (value != null && !(value is UnityEngine.Object)))
			{
				continue;
			}
			if (type == typeof(GameObject))
			{
				// The child is made through Make, so it starts active; callers switch such
				// children off where needed.
				field.SetValue(component, Make(field.Name, component));
			}
			else if (type == typeof(Transform) || type == typeof(RectTransform))
			{
				field.SetValue(component, Make(field.Name, component).transform);
			}
			else if (type == typeof(Rigidbody) || type == typeof(Rigidbody2D))
			{
				// Added to the component's own object rather than a child.
				field.SetValue(component, component.gameObject.AddComponent(type));
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				// AddComponent bypasses Make, so the new component is not filled itself; a game
				// script reached this way keeps its own fields unset.
				field.SetValue(component, Make(field.Name, component).AddComponent(type));
			}
			else if (type == typeof(Material) || type == typeof(Sprite) || type == typeof(Texture) || type == typeof(AudioClip))
			{
				// Only these four asset types get a parameterless instance named after the field;
				// arrays and other types such as Mesh fall through every branch and stay null,
				// which is why array fields are assigned by hand below.
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
				asset.name = field.Name;
				field.SetValue(component, asset);
			}
		}
	}

	// A serialized private field, as the inspector sets it.
	static void Set(object target, string field, object value)
	{
		// Only non-public instance fields of the runtime type are found; a misspelled name makes
		// GetField return null and this line throws.
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	// A label named by its Messages key.
	static Text Label(string key, Component parent)
	{
		Text text = Make<Text>(key, parent);
		// Added with AddComponent, not Make, so Fill does not run on the UILocalization; the
		// object's name carries the Messages key.
		text.gameObject.AddComponent<UILocalization>();
		return text;
	}

	// A page of its own: its panel, its Buttons and its labels.
	static Buttons Page(string name, params string[] labels)
	{
		// The labels become children of the Buttons object, so the page's panel holds them all.
		Buttons buttons = Make<Buttons>(name);
		foreach (string key in labels)
		{
			Label(key, buttons);
		}
		return buttons;
	}

	/// <summary>
	/// Runs on every load of GAMEPLAY, so the kept services and the camera rig are built again each
	/// time.
	/// </summary>
	static void BuildGamePlay()
	{
		BuildGameServices();
		CameraService rig = BuildCameraRig();

		GamePlay gamePlay = Make<GamePlay>("GamePlay");
		// Difficulty is added directly, so Fill does not touch its fields.
		gamePlay.difficulty = gamePlay.gameObject.AddComponent<Difficulty>();
		PlatformManager platformManager = Make<PlatformManager>("PlatformManager");
		platformManager.platformMaterial = platformMaterial;
		platformManager.coinMaterial = coinMaterial;
		platformManager.otherMaterial = otherMaterial;
		platformManager.skullMaterial = skullMaterial;
		platformManager.lastPosition = new Vector4(0, 0, 10, 0);
		platformManager.minDistanceToSpawn = 15;
		// Index decides a set's contents in PlatformSet: 0 to 6 get a hole, 7 a rocket, 8 to 10 a
		// circle obstacle.
		platformManager.platformSetPrefabs = new GameObject[11];
		for (int i = 0; i < 11; i++)
		{
			platformManager.platformSetPrefabs[i] = PlatformSet("PlatformSet" + i, i);
		}
		gamePlay.platformManagerObj = platformManager.gameObject;
		gamePlay.platformManager = platformManager;

		Make<GameManager>("GameManager");
		Make<ScoreManager>("ScoreManager");

		CoinEffects coinEffects = Make<CoinEffects>("CoinEffects");
		// coinPrefab is the child Fill made, which starts active.
		coinEffects.coinPrefab.SetActive(false);
		coinEffects.moveDuration = 0.5f;
		coinEffects.targetCoinPosition = new Vector3(300, 600, 0);

		Make<AdServer>("AdServer");
		Make<RubyForVideo>("RubyForVideo");
		NewUpdate newUpdate = Make<NewUpdate>("NewUpdate");
		newUpdate.parent.SetActive(false);
		Make<PushNotification>("PushNotification");
		Make<FacebookLikeAndShare>("FacebookLikeAndShare");
		// Fill gave UIGamePlayed a child Text; clearing it leaves the field unset in this scene,
		// while the stat page's Stat keeps its filled one.
		Make<Stat>("Stat").UIGamePlayed = null;

		ContextMenu menu = Make<ContextMenu>("ContextMenu");
		menu.gamePlay.SetActive(false);
		menu.resumeRubyButton.SetActive(false);
		menu.resumeVideoButton.SetActive(false);
		menu.UIBestScoreCelebrationParent.SetActive(false);
		menu.UIMoreButtonsPopUp.SetActive(false);
		menu.enabledColor = Color.white;
		// Alpha 100 on the 0..255 scale gives 100 / 255, about 0.39.
		menu.disabledColor = Colors.Alpha(Color.white, 100);
		menu.dayCameraBG = new Color(0.6f, 0.8f, 1f);
		menu.nightCameraBG = new Color(0.05f, 0.05f, 0.2f);
		// worldPositionStays false keeps each button's local position under its new parent.
		menu.resumeRubyButton.transform.SetParent(menu.menu.transform, false);
		menu.resumeVideoButton.transform.SetParent(menu.menu.transform, false);

		IncentiveService incentive = Make<IncentiveService>("IncentiveService");
		incentive.Texts = new[] { Make<Text>("OfferText", incentive) };
		incentive.characterOfferButton.SetActive(false);
		incentive.characterUnlockCelebrationButton.SetActive(false);

		HalloweenManager halloween = Make<HalloweenManager>("HalloweenManager");
		Set(halloween, "platformMaterial", platformMaterial);
		Set(halloween, "obstacleMaterial", otherMaterial);
		// Prefers the bg of the existing CameraService.Instance and falls back to the rig just
		// built when no instance is set.
		Set(halloween, "cameraBg", CameraService.Instance != null ? CameraService.Instance.bg : rig.bg);
		Set(halloween, "halloweenBgColor", new Color(0.25f, 0.1f, 0.3f));
		Set(halloween, "dayBgColor", menu.dayCameraBG);
		Set(halloween, "nightBgColor", menu.nightCameraBG);
		// The private halloweenPlatForm field was already given a child object by Fill, so it is
		// read back to become a store item; the field name must match exactly, capital F included.
		GameObject halloweenPlatform = (GameObject)halloween.GetType().GetField("halloweenPlatForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(halloween);
		StoreItem(halloweenPlatform);
		// Named platform1 to platform9; PurchaseManager.SelectItem treats any name starting with
		// platform as a platform.
		GameObject[] platforms = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			platforms[i] = StoreItem(Make("platform" + (i + 1), halloween));
		}
		Set(halloween, "platforms", platforms);

		// The PlayButton sits under the Buttons page that also holds the gameplay labels.
		Make<ButtonAnimation>("PlayButton", Page("Buttons", "best_score", "score", "tap", "tutorial", "game_over", "settings"));
	}

	// Kept: the services, the popup and the Player; a later load's copy destroys itself.
	static void BuildGameServices()
	{
		GameServices services = Make<GameServices>("GameServices");
		Make<Localize>("Localize", services);
		Make<SoundManager>("SoundManager", services);
		Make<Navigation>("Navigation", services);
		Make<IStoreEvents>("IStoreEvents", services);
		PurchaseManager purchase = Make<PurchaseManager>("PurchaseManager", services);
		// Each of char1 to char39 gets its own mesh and material because
		// PurchaseManager.PutSelectedCharacterOnPlayer copies sharedMesh and sharedMaterial from
		// the selected one and then sets renderQueue on that material.
		purchase.characters = new GameObject[39];
		for (int i = 0; i < 39; i++)
		{
			purchase.characters[i] = StoreItem(Make("char" + (i + 1), purchase));
			purchase.characters[i].AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "char" + (i + 1) };
			purchase.characters[i].AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "char" + (i + 1) };
		}
		// PurchaseManager.OnLevelWasLoaded looks these up by the names UIPurchaseBalance and
		// RemoveAdButton in each scene, and BuildPurchase makes objects with those names.
		purchase.UIBalance = null;
		purchase.removeAdButton = null;
		FBActionHandler fb = Make<FBActionHandler>("FBActionHandler", services);
		// LoadScore finds Name and Score by Transform.Find on each copy of friendItemPrefab, so
		// these child names must match.
		Make<Text>("Text", fb.connect.transform);
		Make<Text>("Name", fb.friendItemPrefab.transform);
		Make<Text>("Score", fb.friendItemPrefab.transform);
		// Switched off here; LoadScore activates each copy it makes.
		fb.friendItemPrefab.SetActive(false);
		Make<SocialService>("SocialService", services);
		Make<Permission>("Permission", services);
		Make<GameEventManager>("GameEventManager", services);
		PushNotificationHandler push = Make<PushNotificationHandler>("PushNotificationHandler", services);
		Set(push, "SCENE_TO_SHOW_PN", "GamePlay");
		Set(push, "averageScoreThreshold", 100);
		Set(push, "expertScoreThreshold", 300);
		Make<Helper>("Helper", services);
		Make<AdExpert>("AdExpert", services);
		Make<CurrencyManager>("CurrencyManager", services);
		Notify notify = Make<Notify>("Notify", services);
		// Notify.OpenPopUp and ShowProgressBar switch these on again.
		notify.popUp.SetActive(false);
		notify.progressBar.SetActive(false);

		Player player = Make<Player>("Player", services);
		player.mesh.transform.localPosition = new Vector3(0, -1.978f, 2.0f);
		player.meshRenderer.sharedMaterial = playerMaterial;
		// The hole colliders in PlatformSet sit on FALL_LAYER, and the CircleObstacle bodies on
		// OBSTACLE_BODY_LAYER.
		player.platformLayerMask = 1 << FALL_LAYER;
		player.circleObstacleBodyLayerMask = 1 << OBSTACLE_BODY_LAYER;
	}

	static CameraService BuildCameraRig()
	{
		// Camera's namespace is UnityEngine, so Fill leaves it as created.
		CameraService rig = Make<CameraService>("CameraService");
		rig.mainCamTransform = Make<Camera>("Main Camera", rig).transform;
		// The MainCamera tag lets Camera.main find this camera.
		rig.mainCamTransform.gameObject.tag = "MainCamera";
		rig.initialPosition = new Vector3(0, 1, -6);
		rig.moveDownPosition = new Vector3(0, 0, -6);
		// bg is the child Fill created under the rig; moving it under the camera makes it follow
		// the camera.
		rig.bg.transform.SetParent(rig.mainCamTransform, false);
		return rig;
	}

	// A section of the tunnel: a lane of coins, a hole in the plain ones and an obstacle in the themed ones.
	static GameObject PlatformSet(string name, int index)
	{
		PlatformObstacleSet set = Make<PlatformObstacleSet>(name);
		set.size = 10;
		CoinLane lane = Make<CoinLane>("CoinLane", set);
		lane.coins = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			lane.coins[i] = Make<BoxCollider>("Coin", lane).gameObject;
			lane.coins[i].layer = COIN_LAYER;
			// z = 2 + 3 * i places the three coins at 2, 5 and 8, inside the set's size of 10.
			lane.coins[i].transform.localPosition = new Vector3(0, -2, 2 + 3 * i);
		}
		set.coinLanes = new[] { lane };

		if (index < 7)
		{
			BoxCollider hole = Make<BoxCollider>("Hole", set);
			hole.gameObject.layer = FALL_LAYER;
			hole.transform.localPosition = new Vector3(0, 3, 5);
		}

		if (index == 7)
		{
			RocketObstacle rocket = Make<RocketObstacle>("Rocket", set);
			rocket.startPosition = new Vector3(0, -2, 60);
			// The collider on OBSTACLE_LAYER is what FindCollider(OBSTACLE_LAYER) returns for
			// index 7.
			rocket.rocketMesh.AddComponent<BoxCollider>();
			rocket.rocketMesh.layer = OBSTACLE_LAYER;
		}
		else if (index >= 8)
		{
			CircleObstacle circle = Make<CircleObstacle>("CircleObstacle", set);
			circle.transform.localPosition = new Vector3(0, -2, 5);
			// Body is on the layer of Player's circleObstacleBodyLayerMask, while Hit is on
			// OBSTACLE_LAYER for FindCollider.
			GameObject body = Make<BoxCollider>("Body", circle).gameObject;
			body.layer = OBSTACLE_BODY_LAYER;
			Make<BoxCollider>("Hit", circle).gameObject.layer = OBSTACLE_LAYER;
		}
		set.gameObject.SetActive(false);
		return set.gameObject;
	}

	// A character or platform of the store: its name is the store id.
	static GameObject StoreItem(GameObject item)
	{
		// AddComponent skips Make, so Fill is called by hand; it gives characterImage a child
		// Image and platformTexture a blank Texture, and the sprite named after the item is what
		// PurchaseManager.Picture reads.
		PlayerInfo info = item.AddComponent<PlayerInfo>();
		Fill(info);
		info.characterImage.sprite = new Sprite { name = item.name };
		return item;
	}

	static void BuildIncentiveWheel()
	{
		Buttons buttons = Page("IncentiveWheelPage", "fortune_wheel", "spin", "spin_again", "no_sufficient_vc", "you_won");
		IncentiveWheelPage page = Make<IncentiveWheelPage>("Page", buttons);
		GameObject wheel = page.incentiveWheelTransform.gameObject;
		IncentiveWheel hook = Make<IncentiveWheel>("Hook", wheel.transform);
		// The parts are parented under this body, so they turn with it; Rigidbody2D's namespace is
		// UnityEngine, so it is not filled.
		hook.rb = Make<Rigidbody2D>("Wheel", wheel.transform);
		hook.rb.angularDrag = 1f;
		hook.UIResultPanel.gameObject.SetActive(false);
		hook.insufficientMessage.transform.localPosition = new Vector3(-700, 0, 0);
		hook.selectedColor = Color.white;
		for (int i = 0; i < 8; i++)
		{
			IncentiveWheelPart part = Make<IncentiveWheelPart>("Part" + i, hook.rb);
			part.gameObject.AddComponent<BoxCollider2D>();
			part.gameObject.layer = WHEEL_PART_LAYER;
			// Part i is rotated i * 45 degrees, so the eight parts cover 0 to 315 and part 3 is
			// worth 150.
			part.value = new[] { 25, 50, 100, 150, 200, 250, 300, 500 }[i];
			part.color = new Color(1, 0.5f, 0);
			part.sprite.color = part.color;
			part.transform.localRotation = Quaternion.Euler(0, 0, i * 45);
		}
	}

	static void BuildLanguage()
	{
		Buttons buttons = Page("LanguagePage");
		LanguagePage page = Make<LanguagePage>("Languages", buttons);
		page.languageTitle = Label("language", buttons);
		// One button per Localize.Languages name, in enum order, each with a BG Image child.
		string[] names = Enum.GetNames(typeof(Localize.Languages));
		page.buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			page.buttons[i] = Make(names[i], page);
			Make<Image>("BG", page.buttons[i].transform);
		}
	}

	static void BuildPurchase()
	{
		Buttons buttons = Page("PurchasePage", "purchase");
		Make<PurchasePageToggleImage>("Toggles", buttons);
		Make<Text>("UIPurchaseBalance", buttons);
		Make("RemoveAdButton", buttons);
		for (int i = 1; i <= 39; i++)
		{
			// Kept PurchaseManager items share these names, so GameObject.Find by id may return
			// either copy.
			StoreItem(Make("char" + i, buttons));
		}
		for (int i = 1; i <= 9; i++)
		{
			StoreItem(Make("platform" + i, buttons));
		}
	}

	static void BuildStat()
	{
		Buttons buttons = Page("StatPage", "stats", "game_played", "best_score", "total_score", "avg", "time_spent");
		Make<Stat>("Stat", buttons);
	}
}
