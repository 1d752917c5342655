// The engine's part: builds the scenes MainMenu and GamePlay as an inspector would, loads the main
// menu and turns typed commands into touches, clicks, key presses, contacts and time.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Static host that registers the two scene builders with Engine and then drives it. Main and the
/// tests share it through Start and Run. All its state lives in Engine's static lists, so each call
/// sees the scene that the previous call left.
/// </summary>
public static class Program
{
	/// <summary>
	/// Each Run ends with one frame of this length, so a command takes one thirtieth of a second of
	/// game time before Time.timeScale scales it.
	/// </summary>
	const float FrameTime = 1 / 30f;

	public static void Main()
	{
		// The scene must be loaded before the first command, or the first command would meet an
		// empty scene.
		Start();
		string line;
		// ReadLine returns null at the end of the input, which ends the loop.
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	/// <summary>
	/// LoadLevel only records a pending index. The first Frame removes every object not kept by
	/// DontDestroyOnLoad and then runs BuildMainMenu. The second Frame gives the new behaviours
	/// their Start and first Update.
	/// </summary>
	public static void Start()
	{
		// AddScene drops any entry of the same name before appending. Calling Start again, as
		// every test does, therefore restores the order MainMenu = 0, GamePlay = 1.
		Engine.AddScene("MainMenu", BuildMainMenu);
		Engine.AddScene("GamePlay", BuildGamePlay);
		Application.LoadLevel("MainMenu");
		Engine.Frame(FrameTime);
		Engine.Frame(FrameTime);
	}

	/// <summary>
	/// Applies one command, then always advances one frame and clears the pressed keys. A key is
	/// therefore held for exactly one frame's Update, and even an unknown command costs one frame.
	/// </summary>
	public static void Run(string line)
	{
		// Empty entries are dropped, so repeated spaces are harmless, and a blank line returns
		// before any frame runs.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		string argument = words.Length > 1 ? words[1] : null;
		// Inactive objects are skipped, so while the walker is deactivated this is null and the
		// touch, untouch, enter and leave commands do nothing.
		var player = Find<ControllsShift>()?.gameObject;
		switch (words[0])
		{
		case "click":
			// The lookup takes the first script on an active object that declares a public
			// parameterless instance method of that name; DeclaredOnly keeps inherited methods
			// from matching. The message then goes to that whole object, so every behaviour on it
			// with such a method runs. For example, "click Play" reaches MainMenuUI.
			var script = Engine.scene.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>())
				.FirstOrDefault(b => b.GetType().GetMethod(argument, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) != null);
			script?.gameObject.SendMessage(argument, null, SendMessageOptions.DontRequireReceiver);
			break;
		case "touch":
		case "untouch":
			// The Collision carries the first active object with the given tag. If no object has
			// that tag, it carries a null gameObject.
			player?.SendMessage(words[0] == "touch" ? "OnCollisionEnter" : "OnCollisionExit", new Collision { gameObject = Tagged(argument) }, SendMessageOptions.DontRequireReceiver);
			break;
		case "enter":
		case "leave":
			// Entering is sent as OnTriggerStay, once per command. A tag with no active object
			// passes a null collider.
			player?.SendMessage(words[0] == "enter" ? "OnTriggerStay" : "OnTriggerExit", Tagged(argument)?.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
			break;
		case "stick":
			// Usage is "stick angle force", with the angle in degrees. For example, "stick 90 1"
			// sets about 1.571 rad and force 1. Each line looks up the joystick separately.
			Find<JoystickCircle>()?.outputAngleRad = Number(argument) * Mathf.Deg2Rad;
			Find<JoystickCircle>()?.outputForce = Number(words[2]);
			break;
		case "fire":
			// Goes to the first active component implementing the handler, whatever object it sits
			// on.
			Find<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
			break;
		case "release":
			Find<IPointerUpHandler>()?.OnPointerUp(new PointerEventData());
			break;
		case "hit":
			// Only a tagged object with an enabled collider is taken, so a soldier whose collider
			// has been turned off is skipped and the next one is hit.
			var target = GameObject.FindGameObjectsWithTag(argument).FirstOrDefault(o => o.GetComponent<Collider>()?.enabled == true);
			// Objects are appended on creation, so the last "Bullet(Clone)" is the newest player
			// bullet. The scene list also includes inactive objects.
			Engine.scene.LastOrDefault(o => o.name == "Bullet(Clone)")?.SendMessage("OnCollisionEnter", new Collision { gameObject = target }, SendMessageOptions.DontRequireReceiver);
			break;
		case "key":
			// Only names defined in KeyCode parse; any other name makes Enum.Parse throw.
			Engine.keys.Add(Enum.Parse<KeyCode>(argument));
			break;
		case "wait":
			// Runs round(seconds / FrameTime) − 1 frames, because the frame at the end of Run
			// makes up the last one. "wait 1" gives 29 + 1 = 30 frames; "wait 0.1" gives 2 + 1 =
			// 3. Anything under 1.5 frames still costs the single closing frame.
			for (int i = 1; i < Math.Round(Number(argument) / FrameTime); i++)
				Engine.Frame(FrameTime);
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
		Engine.Frame(FrameTime);
		// Cleared after the frame, so Input.GetKey saw the key during exactly that frame.
		Engine.keys.Clear();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on machines whose locale uses a decimal
	/// comma.
	/// </summary>
	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Scans the scene in creation order and skips inactive objects but not disabled components.
	/// GetComponent matches by OfType, so an interface such as IPointerDownHandler works. Returns
	/// null when nothing matches.
	/// </summary>
	public static T Find<T>()
	{
		return Engine.scene.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	static GameObject Tagged(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	static void Show()
	{
		// The first active Text is the win panel's. It is null while that panel is hidden, which
		// skips the last line.
		var win = Find<Text>();
		Console.WriteLine("scene {0}, Level {1}, LevelUnlock {2}, CarrerMode {3}, timeScale {4}, audio paused {5}", Application.loadedLevelName,
			Preferences.Instance.Level, Preferences.Instance.LevelUnlock, Preferences.Instance.CarrerMode, Time.timeScale, AudioListener.pause);
		Console.WriteLine("active: " + string.Join(", ", Engine.scene.Where(o => o.activeSelf).Select(o => o.name)));
		// Prints only the movers whose objects are active. "Facing" is the local forward (0, 0, 1)
		// turned by the object's rotation.
		foreach (var mover in new Behaviour[] { Find<ControllsShift>(), Find<CarUserControl>() }.Where(c => c != null))
			Console.WriteLine("{0} at {1}, facing {2}, enabled {3}", mover.gameObject.name, mover.transform.position, mover.transform.TransformDirection(new Vector3(0, 0, 1)), mover.enabled);
		var camera = Find<SmoothFollow>();
		if (camera != null)
			Console.WriteLine("camera on {0}, distance {1}, height {2}", camera.target.gameObject.name, camera.distance, camera.height);
		if (win != null)
			Console.WriteLine("win text: " + win.text);
	}

	/// <summary>
	/// The GameObject constructor registers the object with Engine. An inactive object stays in the
	/// scene but is skipped by Find, Find&lt;T&gt; and Update.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged", bool active = true)
	{
		return new GameObject(name) { tag = tag, activeSelf = active };
	}

	/// <summary>
	/// Puts the object on the ground plane y = 0 and uses turn as the yaw in degrees. For example,
	/// a turn of 90 points the forward axis along +x.
	/// </summary>
	static GameObject Place(GameObject gameObject, float x, float z, float turn = 0)
	{
		gameObject.transform.position = new Vector3(x, 0, z);
		gameObject.transform.rotation = Quaternion.Euler(0, turn, 0);
		return gameObject;
	}

	static void BuildMainMenu()
	{
		// ConsoliAds survives scene loads through DontDestroyOnLoad. This check stops a rebuilt
		// menu from adding a second instance.
		if (ConsoliAds.Instance == null)
		{
			var ads = Make("ConsoliAds").AddComponent<ConsoliAds>();
			ads.rateUsURL = "market://details?id=com.example.carchase";
			ads.moreFunURL = "market://search?q=pub:Example";
			UnityEngine.Object.DontDestroyOnLoad(ads.gameObject);
		}
		// The three dialogs are created active. The tests expect GameObject.Find to no longer see
		// them once the menu has started.
		var menu = Make("MainMenuUI").AddComponent<MainMenuUI>();
		menu.exitDial = Make("exitDial");
		menu.rateUsDial = Make("rateUsDial");
		menu.loading = Make("loading");
	}

	/// <summary>
	/// Creation order matters, because Find&lt;T&gt; and Tagged return the first match. For
	/// example, winTextPanel holds the scene's only Text.
	/// </summary>
	static void BuildGamePlay()
	{
		var manager = Make("GameManager");
		var game = manager.AddComponent<GameManager>();
		var levels = manager.AddComponent<LevelManager>();
		// While disabled, the LevelManager gets no Start or Update from Engine. The mission tests
		// expect MissionButton to enable it.
		levels.enabled = false;
		manager.AddComponent<LevelSelection>();

		var camera = Make("Main Camera").AddComponent<SmoothFollow>();
		game.playerPosition = Make("playerPosition").transform;
		// On foot the camera follows playerCamTarget at distance 1.5 and height 0.3. The car test
		// expects these values back after leaving the car.
		game.playerCamTarget = camera.target = Make("playerCamTarget").transform;
		game.playerCarCamTarget = Make("playerCarCamTarget").transform;
		camera.distance = 1.5f;
		camera.height = 0.3f;

		// The walker keeps the default tag "Untagged", so "touch Player" finds PlayerCar, which
		// carries the Player tag.
		var player = game.player = Make("Player");
		player.AddComponent<ControllsShift>();
		var walk = player.AddComponent<PlayerControll>();
		player.AddComponent<CharacterController>();
		player.AddComponent<Animator>();
		player.AddComponent<SkinnedMeshRenderer>();
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Rigidbody>();
		walk.joystickCircle = Make("Joystick").AddComponent<JoystickCircle>();
		walk.backPivot = Place(Make("backPivot"), 0, -1).transform;

		game.playerCar = Place(Make("PlayerCar", "Player"), 5, 0);
		game.playerCar.AddComponent<CarUserControl>();
		game.fireButton = Make("fireButton");
		game.fireButton.AddComponent<FireButtonUI>();
		// Both guns stand at (0, 0, 1). Their clones are named "Bullet(Clone)" and
		// "RobberBullet(Clone)", the first of which the hit command looks for.
		Gun("PlayerGun", FirePlayer.UserPlayer, "Bullet");
		Gun("RobberGun", FirePlayer.RobberPlayer, "RobberBullet");
		for (int i = 1; i <= 2; i++)
		{
			// Places Soldier1 at (10, 0, 20) and Soldier2 at (20, 0, 20), each with 30 health and
			// all four clips set.
			var soldier = Place(Make("Soldier" + i, "Soldier"), 10 * i, 20);
			var behaviour = soldier.AddComponent<SoldierBahaviour>();
			behaviour.health = 30;
			behaviour.clipIdle = new AnimationClip();
			behaviour.clipWalk = new AnimationClip();
			behaviour.clipDead = new AnimationClip();
			behaviour.clipGetHit = new AnimationClip();
			soldier.AddComponent<Animation>();
			soldier.AddComponent<CapsuleCollider>();
		}
		// Each of these tags is the argument of a touch, enter or hit command. The found car faces
		// +x.
		Place(Make("Car", "inCar"), 10, 5, 90);
		Place(Make("ShootCar", "carshoot"), -10, 5);
		levels.RobberCar = Place(Make("RobberCar", "RobberCar"), 0, 40).transform;
		Place(Make("Robber", "Robber"), 0, 45);
		// The zones get a plain Collider so that enter and leave have a collider to pass.
		Make("BombZone", "bomb").AddComponent<Collider>();
		Make("SaveZone", "save").AddComponent<Collider>();
		// The mission test expects the robber car to be moved onto one of these three points.
		levels.spownRobber = new[] { Place(Make("spawn1"), 30, 30).transform, Place(Make("spawn2"), -30, 30).transform, Place(Make("spawn3"), 0, 60).transform };
		levels.storyBoard = new GameObject[4];
		// Level1 to Level4 and storyBoard1 to storyBoard4 start inactive. storyBoard[i − 1] holds
		// storyBoard i.
		for (int i = 1; i <= 4; i++)
		{
			levels.Levels.Add(Make("Level" + i, active: false));
			levels.storyBoard[i - 1] = Make("storyBoard" + i, active: false);
		}

		game.nxtBtn = Make("nxtBtn");
		game.controllChangeButton = Make("controllChangeButton");
		game.missionBoard = Make("missionBoard");
		game.LevelCompleteDial = Make("LevelCompleteDial");
		game.pausedDial = Make("pausedDial");
		game.GameOverDial = Make("GameOverDial");
		game.winTextPanel = Make("winTextPanel");
		game.winText = game.winTextPanel.AddComponent<Text>();
		game.BombInHand = Make("BombInHand");
		game.Bomb = Make("Bomb", active: false);
		game.BombButton = Make("BombButton", active: false);
		game.BombInCar = Make("BombInCar", active: false);
		game.BlostPrefab = Make("Blost", active: false);
		game.fireParticle1 = Make("fireParticle1");
		game.fireParticle2 = Make("fireParticle2");
		game.fireParticle3 = Make("fireParticle3");
		game.fireParticle4 = Make("fireParticle4");
		game.weaponButton = Make("weaponButton", active: false);
		game.helpButton = Make("helpButton");
	}

	/// <summary>
	/// The bullet template is created inactive, so it gets no Start or Update and GameObject.Find
	/// cannot see it.
	/// </summary>
	static void Gun(string name, FirePlayer firePlayer, string bulletName)
	{
		var gun = Place(Make(name), 0, 1).AddComponent<Firing>();
		gun.firePlayer = firePlayer;
		gun.bullet = Make(bulletName, active: false);
		gun.bullet.AddComponent<Bullet>();
		gun.bullet.AddComponent<Rigidbody>();
	}
}
