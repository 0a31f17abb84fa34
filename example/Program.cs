// The start: does the engine's part. Builds the prefabs and the two scenes in code from the game's
// classes (placeholder art is blank), loads scene 0, then reads commands and runs frames between them.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Prefabs built once by Boot and reused by BuildMenu and BuildGame each time their scene is
/// loaded; Boot rebuilds all of them after each Engine.Reset.
/// </summary>
public static class Program
{
	static GameObject playerPrefab, killfeedItem;
	static WeaponPickUp[] weaponPickups;
	static GameObject ammoPickup;
	static ParticleSystem[] impactEffects;
	static PhysicMaterial[] materials;

	public static void Main()
	{
		Boot();
		string line;
		// Ends at end of input, when ReadLine gives null, or on a line that trims to "quit"; a
		// blank line still goes through Do and runs a frame.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// A failing command is reported and the loop goes on. The inner exception is preferred
			// because Invoke's MethodInfo.Invoke wraps the called method's exception in a
			// TargetInvocationException.
			try { Do(line); }
			catch (Exception e) { Console.WriteLine("Exception: " + (e.InnerException ?? e).Message); }
		}
	}

	/// <summary>A new world: prefabs built, scenes registered, scene 0 loaded.</summary>
	public static void Boot()
	{
		Engine.Reset();
		materials = new[] { new PhysicMaterial("Concrete"), new PhysicMaterial("Flesh") };
		// impactEffects[i] is built from materials[i].name, so the two arrays line up by index: 0
		// is "ConcreteImpact", 1 is "FleshImpact".
		impactEffects = materials.Select(m => Effect(m.name + "Impact")).ToArray();
		// Three weapon pickups, "HandGunPickUp", "MachineGunPickUp" and "SniperPickUp", each with
		// its gun's id and 30 ammo. The order matters: BuildGame places weaponPickups[1], the
		// machine gun.
		weaponPickups = new[] { "HandGun", "MachineGun", "Sniper" }.Select(id => Pickup(id + "PickUp", typeof(WeaponPickUp), id, 30).GetComponent<WeaponPickUp>()).ToArray();
		ammoPickup = Pickup("HandGunAmmo", typeof(AmmoPickup), "HandGun", 12);
		killfeedItem = GameObject.Prefab("KillfeedItem");
		// The Text added here is the one KillfeedItem.Setup writes to.
		killfeedItem.AddComponent<KillfeedItem>().text = killfeedItem.AddComponent<Text>();
		// Built after materials and weaponPickups because BuildPlayer reads both.
		playerPrefab = BuildPlayer();
		// The builder methods are the scenes by index, 0 the menu and 1 the game; clearing first
		// keeps a second Boot from appending a second copy of each.
		SceneManager.scenes.Clear();
		SceneManager.scenes.Add(BuildMenu);
		SceneManager.scenes.Add(BuildGame);
		SceneManager.LoadScene(0);
	}

	//==============================================================================================
	// Commands

	/// <summary>Runs one typed command, then a frame (a press gets one more, to show its result).</summary>
	public static void Do(string line)
	{
		// Splits into at most three parts, so the last keeps its spaces: "remote Bob
		// PlayerScript.ShowLatency" gives "remote", "Bob" and "PlayerScript.ShowLatency".
		string[] words = line.Trim().Split(new[] { ' ' }, 3);
		string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
		switch (words[0])
		{
			// click takes the first active component of the named type, whatever object it sits
			// on.
			case "click": Invoke(arg, c => true, rest); break;
			// Sets the field's text directly; First throws when no active object has that name.
			case "type": Engine.All().First(g => g.activeInHierarchy && g.name == arg).GetComponent<InputField>().text = rest; break;
			case "press": ControlFreak2.CF2Input.Press(arg); Engine.Frame(); break;
			case "hold": ControlFreak2.CF2Input.Hold(arg); break;
			case "release": ControlFreak2.CF2Input.Release(arg); break;
			// The value is the last word and the axis name is everything before it, so names with
			// spaces work: "axis Mouse X 0.5" joins to "Mouse X 0.5", is cut at the last space and
			// sets "Mouse X" to 0.5.
			case "axis":
				string axis = arg + " " + rest;
				int cut = axis.LastIndexOf(' ');
				ControlFreak2.CF2Input.SetAxis(axis.Substring(0, cut), float.Parse(axis.Substring(cut + 1)));
				break;
			case "wait": Engine.Run(float.Parse(arg)); break;
			case "screen": Console.Write(ScreenText()); break;
			case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
			case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
			// "match Arena 4 2" lists a match named Arena of size 4 with 2 players, hosted at
			// "Arena-host"; a missing number throws.
			case "match": string[] m = rest.Split(' '); NetworkMatch.AddMatch(arg, int.Parse(m[0]), int.Parse(m[1]), arg + "-host"); break;
			case "join": Join(arg); break;
			case "remote":
				string[] call = rest.Split(new[] { ' ' }, 2);
				// The type name is tested first, so which runs only on components of that type,
				// and those must sit on an object with a PlayerScript; the one whose playerName
				// equals arg is picked.
				Invoke(call[0], c => c.GetComponent<PlayerScript>().playerName == arg, call.Length > 1 ? call[1] : "");
				break;
			// Stands for losing the host: the manager's disconnect handler gets the local client's
			// connection, so a client must already have been started.
			case "hostlost": NetworkManager.singleton.OnClientDisconnect(NetworkManager.singleton.client.connection); break;
			case "": break;
			default: Console.WriteLine("Unknown command: " + words[0]); break;
		}
		// Every command ends with one frame, including unknown ones and blank lines.
		Engine.Frame();
	}

	// A UI event or a remote client's command, "Type.Method" on the first active component that which
	// picks: the words are its arguments, the extra ones joined into the first (so "Player 1 10" gives
	// "Player 1" and 10).
	static void Invoke(string typeAndMethod, Func<Component, bool> which, string text)
	{
		// The type part is matched by its short class name, without namespace, and anything after
		// a second dot is ignored.
		string[] names = typeAndMethod.Split('.');
		// Searches active objects in Engine.All order and takes the first match; First throws if
		// there is none.
		Component target = Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>())
			.First(c => c.GetType().Name == names[0] && which(c));
		// Public and non-public instance methods both qualify; an overloaded name makes GetMethod
		// throw AmbiguousMatchException.
		MethodInfo method = target.GetType().GetMethod(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		ParameterInfo[] parameters = method.GetParameters();
		string[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int extra = Math.Max(0, words.Length - parameters.Length);
		// extra counts the surplus words, which all go into the first argument; the others follow
		// one to one. With two parameters and the words "Player", "1", "10", extra is 1: argument
		// 0 is "Player 1" and argument 1 is words[2], "10", converted to its parameter type. Too
		// few words make words[i + extra] throw. One parameter and no words gives "".
		object[] args = parameters.Select((p, i) => Convert.ChangeType(i == 0 ? string.Join(" ", words.Take(extra + 1)) : words[i + extra], p.ParameterType)).ToArray();
		method.Invoke(target, args);
	}

	// A remote player joins the hosted match.
	static void Join(string name)
	{
		// connectionId is the list position, so after StartHost's one connection the first joiner
		// gets 1. The address is just the player's name.
		NetworkConnection conn = new NetworkConnection { connectionId = NetworkServer.connections.Count, address = name };
		NetworkServer.connections.Add(conn);
		// The connection is listed before the manager's connect handler and AddPlayer run. The
		// name travels as a StringMessage in the reader handed to OnServerAddPlayer.
		NetworkManager.singleton.OnServerConnect(conn);
		ClientScene.AddPlayer(conn, 0, new StringMessage(name));
	}

	/// <summary>What a player sees: the active panels (objects with an Image) and texts.</summary>
	public static string ScreenText()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject g in Engine.All().Where(g => g.activeInHierarchy))
		{
			// Objects with an Image print as "[name]" headings. Inactive objects are filtered out
			// above, so hidden panels never appear.
			if (g.GetComponent<Image>() != null)
				screen.AppendLine("[" + g.name + "]");
			// A Text wins over an InputField on the same object.
			string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
			if (!string.IsNullOrEmpty(text))
				screen.AppendLine("  " + g.name + ": " + text.Replace("\n", " | "));
		}
		return screen.ToString();
	}

	//==============================================================================================
	// Building helpers, in place of Unity's scene and prefab files

	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		// A root object is built with the GameObject constructor, a child with GameObject.Prefab
		// and then put under its parent's transform. Components are added in the order given.
		GameObject g = parent == null ? new GameObject(name) : GameObject.Prefab(name);
		if (parent != null)
			g.transform.SetParent(parent.transform);
		foreach (Type t in components)
			g.AddComponent(t);
		return g;
	}

	/// <summary>
	/// Gives back the component of type T that Make just added.
	/// </summary>
	static T Make<T>(string name, GameObject parent) where T : Component { return Make(name, parent, typeof(T)).GetComponent<T>(); }

	static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Make<Text>(name, parent);
		label.text = text;
		return label;
	}

	static GameObject Panel(string name, GameObject parent, bool active = true)
	{
		GameObject panel = Make(name, parent, typeof(Image));
		panel.SetActive(active);
		return panel;
	}

	// A serialized field, private ones too, as Unity's inspector sets it.
	static void Set(object target, string field, object value)
	{
		// Looks the field up by name at run time, so renaming it in the game class makes First
		// throw during Boot or a scene build.
		Engine.Fields(target.GetType(), typeof(object)).First(f => f.Name == field).SetValue(target, value);
	}

	static ParticleSystem Effect(string name)
	{
		GameObject effect = GameObject.Prefab(name);
		effect.AddComponent<CameraFacingBillBoard>();
		return effect.AddComponent<ParticleSystem>();
	}

	static GameObject Pickup(string name, Type type, string gunId, int ammos)
	{
		GameObject pickup = GameObject.Prefab(name);
		// The pickup goes on layer "PickUps" with a collider. gunId and ammos are set through Set,
		// so the given script type must have fields with those exact names.
		pickup.layer = LayerMask.NameToLayer("PickUps");
		pickup.AddComponent<Collider>();
		Component script = pickup.AddComponent(type);
		Set(script, "gunId", gunId);
		Set(script, "ammos", ammos);
		return pickup;
	}

	//==============================================================================================
	// Player prefab

	static GameObject BuildPlayer()
	{
		GameObject player = GameObject.Prefab("Player");
		player.tag = Statics.player;
		Collider body = player.AddComponent<Collider>();
		// The body collider is a box from the feet at y 0 up to y 2, one unit wide, using
		// materials[1], "Flesh".
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(1, 2, 1);
		body.sharedMaterial = materials[1];
		Animator animator = player.AddComponent<Animator>();
		PlayerScript script = player.AddComponent<PlayerScript>();
		Set(player.AddComponent<Health>(), "startingHealth", 100f);
		WeaponHandler handler = player.AddComponent<WeaponHandler>();
		PlayerFire fire = player.AddComponent<PlayerFire>();
		ThirdPersonViewer viewer = player.AddComponent<ThirdPersonViewer>();

		GameObject model = Make("Model", player);
		string[] ids = Enum.GetNames(typeof(WeaponType));
		// One inactive third-person weapon per WeaponType, under Model. Enum.GetNames lists names
		// by value, so TpsWeapons[i] belongs to the type whose int is i.
		viewer.TpsWeapons = ids.Select(id =>
		{
			GameObject gun = Make("Tps" + id, model);
			gun.SetActive(false);
			ThirdPersonWeapon tps = gun.AddComponent<ThirdPersonWeapon>();
			tps.id = id;
			tps.fireSound = new AudioClip { name = id + "Shot" };
			tps.muzzleFlash = Make<ParticleSystem>("MuzzleFlash", gun);
			// tpsAudio is assigned by name through Set.
			Set(tps, "tpsAudio", gun.AddComponent<AudioSource>());
			return tps;
		}).ToArray();
		Set(viewer, "anim", animator);
		Set(fire, "activeModel", model);
		script.nameTag = Label("NameTag", player);

		// The first-person rig sits at eye height 1.6 and holds the camera and the latency text.
		// PlayerScript turns it off for players that are not local.
		GameObject rig = Make("Shaker", player, typeof(Shaker));
		rig.transform.localPosition = new Vector3(0, 1.6f, 0);
		Shaker shaker = rig.GetComponent<Shaker>();
		shaker.shakeDuration = 0.2f;
		shaker.shakeSpeed = 2;
		shaker.shakeAmount = 0.05f;
		script.fpsRig = rig;
		Camera cam = Make<Camera>("Camera", rig);
		// Tagged "MainCamera", the tag Camera.main looks for.
		cam.tag = Statics.playerCam;
		fire.fpsCam = cam;
		viewer.fpsCam = cam.transform;
		script.latencyText = Label("Latency", rig);
		// The first-person guns are built under this sway object.
		WeaponSway sway = Make<WeaponSway>("WeaponSway", cam.gameObject);
		sway.amount = 0.02f;
		sway.maxAmount = 0.06f;
		sway.smoothAmount = 6;

		// Same order as WeaponType, so weapons[i].type is (WeaponType)i and the cast below relies
		// on index 2 being the Sniper. The numbers are magazine, reserve, power, fire rate and
		// auto fire.
		handler.weapons = new[]
		{
			Gun(sway.gameObject, typeof(HandGun), 12, 36, 25, 0.3f, false),
			Gun(sway.gameObject, typeof(MachineGun), 30, 60, 10, 0.1f, true),
			Gun(sway.gameObject, typeof(Sniper), 5, 10, 100, 1.2f, false),
			Gun(sway.gameObject, typeof(EmptyHand), 0, 0, 0, 1, false)
		};
		((Sniper)handler.weapons[2]).hasScope = true;
		// The player starts with only the hand gun and the empty hand. The empty hand can't shoot,
		// and initialWeaponID matches the hand gun's gunID.
		handler.weapons[0].hasWeapon = handler.weapons[3].hasWeapon = true;
		handler.weapons[3].shootable = false;
		handler.initialWeaponID = "HandGun";
		handler.weaponPickups = weaponPickups;
		return player;
	}

	static Weapon Gun(GameObject sway, Type type, int magazine, int reserve, float power, float fireRate, bool auto)
	{
		// Each gun object is named after its class and starts inactive.
		GameObject gun = Make(type.Name, sway, typeof(Animator), typeof(AudioSource));
		gun.SetActive(false);
		Weapon w = (Weapon)gun.AddComponent(type);
		w.gunID = type.Name;
		// The class name must match a WeaponType member, or Enum.Parse throws.
		w.type = (WeaponType)Enum.Parse(typeof(WeaponType), type.Name);
		w.gunIcon = new Sprite { name = type.Name + "Icon" };
		// A gun starts with a full magazine, and its reserve may grow to twice its starting size:
		// the sniper's 10 gives a cap of 20.
		w.currentBullets = w.bulletsPerMagezine = magazine;
		w.bulletsLeft = reserve;
		w.maxBullets = reserve * 2;
		w.gunPower = power;
		w.fireRate = fireRate;
		w.auto = auto;
		w.range = 100;
		w.aimingPosition = new Vector3(0, -0.05f, 0.2f);
		// The tilt rises from 0 to 1 at 0.2 and falls back to 0 at 1.
		w.shootTilt = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(1, 0));
		w.fireSound = new AudioClip { name = type.Name + "Shot" };
		w.drawSound = new AudioClip { name = type.Name + "Draw" };
		w.muzzleFlash = Make<ParticleSystem>("MuzzleFlash", gun);
		Make("Light", w.muzzleFlash.gameObject, typeof(WFX_LightFlicker));
		Make("Model", gun, typeof(Renderer));
		return w;
	}

	//==============================================================================================
	// Scene 0: Menu

	static void BuildMenu()
	{
		// Only the menu builds the network and account managers. BuildGame makes neither, so the
		// game scene uses these only if they outlive the scene load.
		Make("NetworkManager", null, typeof(MyNetworkManager), typeof(HostMigration)).GetComponent<MyNetworkManager>().playerPrefab = playerPrefab;
		Make("UserAccountManager", null, typeof(UserAccountManager));
		Make("MainMenu", null, typeof(MainMenu));
		LoginMenu login = Lobby("LoginForm");
		login.usernameField = Make<InputField>("Username", login.loginParent);
		login.passwordField = Make<InputField>("Password", login.loginParent);
		// Only a label: the login is triggered with "click LoginMenu.LoginButton".
		Label("LoginButton", login.loginParent, "Login");
		Make("JoinGameAuto", null, typeof(JoinGameAuto));
		InternetReachablityCheck check = Make<InternetReachablityCheck>("InternetReachablityCheck", null);
		// The no-connection panel starts hidden.
		check.internetCheckPanel = Panel("InternetCheckPanel", null, false);
		Label("Message", check.internetCheckPanel, "No Internet Connection");
	}

	// The LoginMenu of a scene: its form or lobby panel, loading panel and error text.
	static LoginMenu Lobby(string formName)
	{
		// The loading panel starts hidden and the error text empty, so neither appears in
		// ScreenText until used.
		LoginMenu login = Make<LoginMenu>("LoginMenu", null);
		login.loginParent = Panel(formName, null);
		login.loadingParent = Panel("Loading", null, false);
		Label("Message", login.loadingParent, "Loading...");
		login.Login_ErrorText = Label("ErrorText", null);
		return login;
	}

	//==============================================================================================
	// Scene 1: Game

	static void BuildGame()
	{
		// The game scene has its own LoginMenu, which becomes LoginMenu.Instance when it wakes.
		// HostGame then shows and hides the same lobby and loading panels.
		LoginMenu lobby = Lobby("Lobby");
		Label("FindMatch", lobby.loginParent, "Find Match");
		Make("JoinGameAuto", null, typeof(JoinGameAuto));
		HostGame host = Make<HostGame>("HostGame", null);
		host.modules = lobby.loginParent;
		host.loading = lobby.loadingParent;

		Make<GameManager>("GameManager", null).matchSettings = new MatchSettings();
		NetworkedTimer timer = Make<NetworkedTimer>("NetworkedTimer", null);
		timer.gameMode = Make<GameMode>("GameMode", null);
		Make<GameOver>("GameOver", null).gameOverText = Label("GameOverText", null);

		PlayerCanvas hud = Make<PlayerCanvas>("PlayerCanvas", null);
		// Starts at "100", the player prefab's startingHealth.
		hud.healthText = Label("Health", hud.gameObject, "100");
		hud.bulletText = Label("Bullets", hud.gameObject);
		hud.gunImage = Make<Image>("GunImage", hud.gameObject);
		hud.timeText = Label("Time", hud.gameObject);
		hud.crossHair = Panel("CrossHair", hud.gameObject);
		hud.sniperScope = Panel("SniperScope", hud.gameObject, false);
		hud.pickupButton = Panel("PickupButton", hud.gameObject, false);
		hud.pausePanel = Panel("PausePanel", hud.gameObject, false);
		hud.scoreBoard = Panel("ScoreBoard", hud.gameObject, false);
		hud.scoreText = Label("Scores", hud.scoreBoard);
		// Only one indicator is built, so PlayCanvas.PlayDamage works only with index 0.
		hud.damageIndicators = new[] { Panel("DamageIndicator", hud.gameObject, false) };
		hud.hitText = Label("Hit", hud.gameObject);
		hud.logText = Label("Log", hud.gameObject);

		Set(Make<Killfeed>("Killfeed", null), "killfeedItem", killfeedItem);
		EffectsManager effects = Make<EffectsManager>("EffectsManager", null);
		effects.materials = new GlobalPhysicsMaterials { phMatreials = materials };
		// A copy, so changes to this scene's array don't reach the array used by later loads.
		effects.bulletImpactEffects = (ParticleSystem[])impactEffects.Clone();

		Make("StartPosition1", null, typeof(NetworkStartPosition));
		GameObject second = Make("StartPosition2", null, typeof(NetworkStartPosition));
		// StartPosition1 stays at the origin facing +z; StartPosition2 is 10 units ahead, turned
		// round to face it.
		second.transform.position = new Vector3(0, 0, 10);
		second.transform.rotation = Quaternion.Euler(0, 180, 0);
		// Only the machine gun pickup and the hand gun ammo are placed, 2 and 3 units along z at
		// height 1.6.
		Spawner(weaponPickups[1].gameObject, new Vector3(0, 1.6f, 2));
		Spawner(ammoPickup, new Vector3(0, 1.6f, 3));
	}

	static void Spawner(GameObject pickup, Vector3 position)
	{
		// The spawner is named after the prefab, e.g. "SpawnerMachineGunPickUp".
		NewtworkSpawnPickup spawner = Make<NewtworkSpawnPickup>("Spawner" + pickup.name, null);
		spawner.spawnObject = pickup;
		spawner.transform.position = position;
	}
}
