// The host's part of the game: builds its two scenes, "MenuScene" and "Prototype", in code (the engine
// stand-in has no scene or prefab files), with blank placeholder art and sounds and the objects, components
// and values the scripts look up. Registered with the engine so that Application.LoadLevel finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the shared sprite collection Art and one builder per scene. Register hands BuildMenu and
/// BuildPrototype to Host under the names MenuScene and Prototype, and Player.Start calls Register
/// before it loads MenuScene. The builders create all their objects in code. Objects meant to be
/// copied later are passed to Host.Prefab.
/// </summary>
public static class Scenes
{
	/// <summary>One collection of named blank sprites; sprite 0 is the placeholder for unknown names.</summary>
	public static readonly tk2dSpriteCollectionData Art = new tk2dSpriteCollectionData();
	/// <summary>
	/// Resolved against the program's base directory, not the working directory, so the XML must
	/// sit in a data folder beside the built assembly. Being a public static field, it can be
	/// pointed elsewhere before LoadLevelPack runs.
	/// </summary>
	public static string LevelPackPath = Path.Combine(AppContext.BaseDirectory, "data", "LevelPack.xml");

	/// <summary>
	/// Runs once, before Scenes is first used and after Art is initialised. Defining placeholder
	/// first is what gives it id 0. Names defined here keep their 64 by 64 size, because Def
	/// returns an existing entry without resizing it: Projectile asks for Crane at 32 by 32 and
	/// still gets the 64 by 64 definition.
	/// </summary>
	static Scenes()
	{
		Def("placeholder", 32, 32);
		foreach (string name in new[] { "Etoile_on", "Etoile_off", "UI_town_valid", "UI_pack1_lock", "UI_pack2", "UI_pack2_lock", "Oeil", "Epouvantail",
			"Crane", "Estomac", "piege", "Colonne", "pattern_caisse_abime", "TutoSkull", "TutoSheriff" })
			Def(name, 64, 64);
	}

	public static void Register()
	{
		Host.Register("MenuScene", BuildMenu);
		Host.Register("Prototype", BuildPrototype);
	}

	/// <summary>
	/// Reads and parses the file on every call. File.OpenRead throws if the file is missing, and
	/// XmlSerializer throws InvalidOperationException on malformed XML. Because BuildMenu calls
	/// this, either failure stops the menu scene from being built. The using block closes the file
	/// even when deserialising throws.
	/// </summary>
	public static LevelPack LoadLevelPack()
	{
		using (var file = File.OpenRead(LevelPackPath))
			return (LevelPack)new XmlSerializer(typeof(LevelPack)).Deserialize(file);
	}

	#region Building blocks
	/// <summary>
	/// Returns the index that tk2dSprite.spriteId stores, adding a definition at the end when the
	/// name is new. Lookup is an exact-name linear scan. A repeated name ignores w and h, so the
	/// first size given for a name wins.
	/// </summary>
	static int Def(string name, float w, float h)
	{
		int id = Art.spriteDefinitions.FindIndex(d => d.name == name);
		if (id >= 0) return id;
		Art.spriteDefinitions.Add(new tk2dSpriteDefinition { name = name, size = new Vector2(w, h) });
		return Art.spriteDefinitions.Count - 1;
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are relative to the parent. With a null
	/// parent the object is a root of the scene.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Returns the object, not the sprite, so calls nest as in Box(Sprite(Obj(...)), ...).
	/// </summary>
	static GameObject Sprite(GameObject go, string sprite, float w, float h)
	{
		var s = go.AddComponent<tk2dSprite>();
		s.collection = Art;
		s.spriteId = Def(sprite, w, h);
		return go;
	}

	/// <summary>Clips as "Name" (5 frames once), "Name*" (looping) or "Name:frames", at 10 frames a second.</summary>
	static tk2dAnimatedSprite Anim(GameObject go, string sprite, float w, float h, string clips, bool autoplay = false)
	{
		// Like Sprite, but animated: each space-separated spec becomes one clip. For example,
		// Blast8:6 gives a clip Blast8 of 6 frames played once, and Burn* gives a looping clip
		// Burn of 5 frames. A non-numeric count makes int.Parse throw, and two spaces in a row
		// give a clip with an empty name.
		var a = go.AddComponent<tk2dAnimatedSprite>();
		a.collection = Art;
		a.spriteId = Def(sprite, w, h);
		a.playAutomatically = autoplay;
		foreach (string spec in clips.Split(' '))
		{
			// TrimEnd only strips a star at the very end, and looping is read from the untrimmed
			// spec. So in Name*:3 the star stays in the clip name and the clip does not loop.
			string[] part = spec.TrimEnd('*').Split(':');
			a.clips.Add(new tk2dSpriteAnimationClip { name = part[0], loop = spec.EndsWith("*"), frames = part.Length > 1 ? int.Parse(part[1]) : 5 });
		}
		return a;
	}

	/// <summary>
	/// The box is one unit deep and offset only vertically, by cy. With cy at half the height, as
	/// for the cage (96 high, cy 48), the box spans from the object's origin upward instead of
	/// being centred on it.
	/// </summary>
	static BoxCollider Box(GameObject go, float w, float h, bool trigger = false, float cy = 0)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, 1);
		box.center = new Vector3(0, cy, 0);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// A kinematic body is moved by code rather than by the physics simulation. Mass defaults to 1.
	/// </summary>
	static Rigidbody Body(GameObject go, bool kinematic, float mass = 1)
	{
		var body = go.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		body.mass = mass;
		return body;
	}

	/// <summary>
	/// Labels sit 0.1 lower in z than their parent and take up to 200 characters. Commit applies
	/// the text set just before, as tk2dTextMesh changes take effect on Commit.
	/// </summary>
	static tk2dTextMesh Label(Transform parent, string name, float x, float y, string text)
	{
		var t = Obj(name, parent, x, y, -0.1f).AddComponent<tk2dTextMesh>();
		t.maxChars = 200;
		t.text = text;
		t.Commit();
		return t;
	}

	/// <summary>
	/// The box matches the sprite's w and h. Player.Where aims at a collider's centre, so a click
	/// presses the middle of the button. Several message names carry a second word after a space,
	/// as in ShowMenu SelectPack.
	/// </summary>
	static GameObject Button(Transform parent, string name, float x, float y, string sprite, GameObject target, string message, float w = 200, float h = 60)
	{
		var go = Sprite(Obj(name, parent, x, y, -0.2f), sprite, w, h);
		Box(go, w, h);
		var b = go.AddComponent<tk2dButton>();
		b.targetObject = target;
		b.messageName = message;
		return go;
	}

	/// <summary>Notes a prefab; Host.Prefab takes the noted ones out of the scene once all are built.</summary>
	static GameObject Keep(List<GameObject> list, GameObject go)
	{
		// Returns go so that Keep can wrap Obj(...) inline. The list is the one BuildPrototype
		// later passes entry by entry to Host.Prefab and also gives to ObjectInstantier.
		list.Add(go);
		return go;
	}
	#endregion

	#region MenuScene
	static void BuildMenu()
	{
		// Every public AudioClip field of SoundManager is filled by reflection, so a clip field
		// added to SoundManager needs no change here. The field named music gets 120 as
		// Host.Clip's second argument; every other clip gets 0.5.
		var sound = Obj("SoundManager");
		sound.AddComponent<AudioSource>();
		var soundManager = sound.AddComponent<SoundManager>();
		foreach (FieldInfo f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(soundManager, Host.Clip(f.Name, f.Name == "music" ? 120 : 0.5f));

		// ScoringSettings and UpgradeManager are built in the scene first, then handed to
		// Host.Prefab below to become GameInstance's prefabs.
		var scoring = Obj("ScoringSettings").AddComponent<ScoringSettings>();
		scoring.directHitScore = 500; scoring.comboX2Score = 1000; scoring.comboX3Score = 2000; scoring.ultraComboScore = 3000;
		scoring.reboundX1Score = 300; scoring.reboundXnScore = 600; scoring.remainingShotsScore = 400;
		scoring.infectionQuantityScore = 200; scoring.bittenQuantityScore = 300; scoring.enemyDeathScore = 100;
		var upgrades = Obj("UpgradeManager").AddComponent<UpgradeManager>();
		// Each name in Upgradables needs public fields NameUpgradePrices and
		// NameUpgradeDescription. Otherwise GetField returns null and SetValue throws
		// NullReferenceException. Every part gets three levels, priced 1000, 2500 and 5000.
		foreach (string part in Enum.GetNames(typeof(Upgradables)))
		{
			typeof(UpgradeManager).GetField(part + "UpgradePrices").SetValue(upgrades, new[] { 1000, 2500, 5000 });
			typeof(UpgradeManager).GetField(part + "UpgradeDescription").SetValue(upgrades, new[] { part + " level 1", part + " level 2", part + " level 3" });
		}
		var game = Obj("GameInstance").AddComponent<GameInstance>();
		// The level pack is read while the menu is built, so a missing or broken file fails the
		// whole menu scene.
		game.currentLevelPack = LoadLevelPack();
		game.scoringSettingsPrefab = Host.Prefab(scoring.gameObject);
		game.upgradesPrefab = Host.Prefab(upgrades.gameObject);

		var manager = Obj("MenuManager");
		manager.AddComponent<AudioSource>();
		var menuManager = manager.AddComponent<MenuManager>();
		var cam = Obj("Main Camera");
		// The MainCamera tag is what Camera.main finds. Player relies on it to turn world points
		// into screen points and to decide what is in view. An orthographic size of 384 shows 768
		// units from bottom to top, y from -384 to 384 around a camera at the origin.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 384;
		// Each child of Menus is one menu, named by the word that follows ShowMenu in the buttons'
		// messages, such as the Credits object for ShowMenu Credits.
		var menus = Obj("Menus", null, 0, 0, 5);
		menuManager.MenusObject = menus;

		Label(Obj("Loading", menus.transform).transform, "LoadingLabel", 0, 0, "LOADING...");

		var main = Obj("MainMenu", menus.transform);
		Sprite(Obj("Title", main.transform, 0, 250), "UI_title", 600, 120);
		Button(main.transform, "PlayButton", 0, 100, "UI_play", manager, "ShowMenu SelectPack");
		Button(main.transform, "SettingsButton", 0, 20, "UI_settings", manager, "ShowMenu Settings");
		Button(main.transform, "CreditsButton", 0, -60, "UI_credits", manager, "ShowMenu Credits");
		Button(main.transform, "UpgradesButton", 0, -140, "UI_upgrades", manager, "ShowMenu Customisation");
		Button(main.transform, "ExitButton", 0, -220, "UI_exit", manager, "ExitGame");

		var select = Obj("SelectPack", menus.transform);
		select.AddComponent<SelectPack>();
		var path = select.AddComponent<PackLevelsPath>();
		path.pointPrefab = Host.Prefab(Sprite(Obj("PathPoint"), "UI_path_point", 8, 8));
		path.drawingSpeed = 0.05f;
		// Pack1 holds levels 1 and 2 and Pack2 holds level 3. These numbers become the StartLevel
		// messages of each pack's points.
		Pack(select, "Pack1", -250, 1, 2);
		Pack(select, "Pack2", 250, 3);
		Button(select.transform, "BackButton", -460, -340, "UI_back", manager, "ShowMenu MainMenu", 100, 100);

		var start = Obj("StartGame", menus.transform);
		var startMenu = start.AddComponent<StartGameMenu>();
		startMenu.levelNumberLabel = Label(start.transform, "LevelNumber", 0, 300, "");
		Label(start.transform, "BestScores", -300, 200, "BEST SCORES");
		startMenu.score1Label = Label(start.transform, "Score1", -300, 150, "-");
		startMenu.score2Label = Label(start.transform, "Score2", -300, 100, "-");
		startMenu.score3Label = Label(start.transform, "Score3", -300, 50, "-");
		var stars = Obj("Stars", start.transform, 200, 200);
		// Three stars at x -70, 0 and 70, all starting with the off sprite.
		for (int i = 0; i < 3; i++) Sprite(Obj("Star" + i, stars.transform, i * 70 - 70, 0), "Etoile_off", 64, 64);
		var kills = Obj("KillCount", start.transform, -400, -50);
		// Fifteen heads named 1 to 15, 36 units apart, running from x 0 to 504 inside KillCount.
		for (int i = 1; i <= 15; i++) Sprite(Obj("" + i, kills.transform, (i - 1) * 36, 0), "UI_zombie_head", 32, 32);
		var slots = Obj("Projectiles", start.transform, 150, -150);
		// Four slots 90 units apart, each with an empty Count label 50 units under its sprite.
		for (int i = 0; i < 4; i++) Label(Sprite(Obj("Slot" + i, slots.transform, i * 90, 0), "Crane", 64, 64).transform, "Count", 0, -50, "");
		Button(start.transform, "PlayButton", 300, -300, "UI_play", manager, "LaunchGame");
		Button(start.transform, "BackButton", -300, -300, "UI_back", manager, "ShowMenu SelectPack");

		var settings = Obj("Settings", menus.transform);
		var settingsMenu = settings.AddComponent<SettingsMenu>();
		// The button is created inside the call, and the bar becomes its child at the same spot,
		// 0.1 in front. SettingsMenu keeps the bar, not the button. These two buttons message the
		// Settings object, not MenuManager.
		settingsMenu.soundButtonBar = Sprite(Obj("SoundBar", Button(settings.transform, "SoundButton", -120, 100, "UI_sound", settings, "switchSound", 100, 100).transform, 0, 0, -0.1f), "UI_bar", 100, 100);
		settingsMenu.musicButtonBar = Sprite(Obj("MusicBar", Button(settings.transform, "MusicButton", 120, 100, "UI_music", settings, "switchMusic", 100, 100).transform, 0, 0, -0.1f), "UI_bar", 100, 100);
		Button(settings.transform, "DeleteButton", 0, -60, "UI_delete_progress", manager, "DeletePrefs");
		Button(settings.transform, "BackButton", -300, -300, "UI_back", manager, "ShowMenu MainMenu");

		var credits = Obj("Credits", menus.transform);
		var creditsMenu = credits.AddComponent<CreditsMenu>();
		creditsMenu.text = new[] { "A ZOMBIE CATAPULT GAME", "Game design", "Programming", "Art and sound", "Thanks for playing" };
		creditsMenu.speed = 2;
		// Host.Prefab gets the bare object, and the text mesh is added to what it returns. So
		// labelPrefab is the tk2dTextMesh on that returned object.
		creditsMenu.labelPrefab = Host.Prefab(Obj("CreditLabel")).AddComponent<tk2dTextMesh>();
		Button(credits.transform, "BackButton", -300, -300, "UI_back", manager, "ShowMenu MainMenu");

		var custom = Obj("Customisation", menus.transform);
		var customisation = custom.AddComponent<Customisation>();
		// Four columns 150 apart starting at x -390, each with three level buttons 100 apart. A
		// button's message is ShowUpgrade plus the column name and the level index, so the third
		// Skull button sends ShowUpgrade Skull2.
		string[] columns = { "Skull", "Stomach", "Eye", "Lanceur" };
		for (int c = 0; c < columns.Length; c++)
		{
			var column = Obj(columns[c] + "Column", custom.transform, -390 + c * 150, 150);
			for (int i = 0; i < 3; i++)
				Label(Button(column.transform, "Sprite" + i, 0, -i * 100, "UI_upgrade_" + columns[c], custom, "ShowUpgrade " + columns[c] + i, 80, 80).transform, "LevelLabel", 30, -30, "");
		}
		var bonus = Obj("BonusColumn", custom.transform, 300, 150);
		string[] bonuses = { "Colonne", "Brain", "Scarecrow", "Cage" };
		// Bonus buttons have one level each, so every message ends in 0, such as ShowUpgrade
		// Cage0.
		for (int i = 0; i < bonuses.Length; i++)
			Label(Button(bonus.transform, bonuses[i] + "Button", 0, -i * 100, "UI_upgrade_" + bonuses[i], custom, "ShowUpgrade " + bonuses[i] + "0", 80, 80).transform, "LevelLabel", 30, -30, "");
		// The popup's four labels start empty. Its CloseButton sends hidePopup to the
		// Customisation object.
		var popup = Sprite(Obj("Popup", custom.transform, 0, 0, -1), "UI_popup", 500, 300);
		customisation.upgradePopUp = popup;
		Label(popup.transform, "UpgradeTitle", 0, 100, "");
		Label(popup.transform, "UpgradeCost", 0, 40, "");
		Label(popup.transform, "UpgradeLevel", 0, -20, "");
		Label(popup.transform, "UpgradeDescription", 0, -80, "");
		Button(popup.transform, "CloseButton", 220, 120, "UI_close", custom, "hidePopup", 48, 48);
		Button(custom.transform, "BackButton", -450, -330, "UI_back", manager, "ShowMenu MainMenu", 100, 100);

		// This runs last, after every menu has its children, so SetActiveRecursively turns off
		// each menu and everything below it. When building ends, no menu is active, Loading
		// included.
		foreach (Transform menu in menus.transform) menu.gameObject.SetActiveRecursively(false);
	}

	/// <summary>A pack of the map: clicking it zooms on it; its points start their level; ZoneEnded marks it finished.</summary>
	static void Pack(GameObject select, string name, float x, params int[] levels)
	{
		// The sprite name is UI_ plus the lower-cased pack name, so Pack1 uses UI_pack1. Clicking
		// a pack sends ZoomOnPack Pack1 to SelectPack. Points are named Point1, Point2 and so on,
		// which is the path Player.Find takes as Pack1/Point2.
		var pack = Button(select.transform, name, x, 0, "UI_" + name.ToLower(), select, "ZoomOnPack " + name, 400, 400);
		// Point i sits at (i*160-80, i*160-80): the first at (-80,-80), the second at (80,80).
		// Adding Vector3.back takes its z from -0.2 to -1.2.
		for (int i = 0; i < levels.Length; i++)
			Button(pack.transform, "Point" + (i + 1), i * 160 - 80, i * 160 - 80, "UI_town", select, "StartLevel " + levels[i], 48, 48).transform.localPosition += Vector3.back;
		Sprite(Obj("ZoneEnded", pack.transform, 0, 150, -0.5f), "ZoneEnded", 200, 60);
	}
	#endregion

	#region Prototype
	static void BuildPrototype()
	{
		// This same list object, not a copy, becomes ObjectInstantier.prefabList. Entries added at
		// the end of this method are therefore in it too.
		var prefabs = new List<GameObject>();
		// Each feedback gets one autoplaying clip named like itself, 5 frames played once.
		foreach (string feedback in new[] { "ProjectileHit", "CharacterDeath", "CharacterAttack", "CharacterInfection", "ZoneEnd" })
			Anim(Keep(prefabs, Obj(feedback)), feedback, 64, 64, feedback, true);
		Anim(Keep(prefabs, Obj("ProjectileInfected")), "ProjectileInfected", 48, 48, "Infected*", true);
		var explosion = Keep(prefabs, Obj("Explosion"));
		explosion.AddComponent<AudioSource>();
		// Nine clips, Blast0 to Blast8, each played once; only Blast8 has 6 frames, the rest 5.
		// None starts by itself, and the AudioSource added above travels with the template.
		Anim(explosion, "Explosion", 256, 256, "Blast0 Blast1 Blast2 Blast3 Blast4 Blast5 Blast6 Blast7 Blast8:6");

		var fire = Keep(prefabs, Obj("Fire"));
		Anim(fire, "fire", 64, 64, "Burn*", true);
		var fireCharacter = Keep(prefabs, Obj("FireCharacter"));
		Anim(fireCharacter, "fire_character", 48, 64, "Burn*", true);
		fireCharacter.AddComponent<FireCharacter>();

		var scoreFeedback = Keep(prefabs, Obj("ScoreFeedback")).AddComponent<ScoreFeedback>();
		scoreFeedback.gameObject.AddComponent<tk2dTextMesh>().maxChars = 100;
		scoreFeedback.bonus = Label(scoreFeedback.transform, "Bonus", 0, -24, "");
		scoreFeedback.heightMax = 80;

		// Townspeople and zombies
		var peon = Person<Peon>(prefabs, "Peon");
		var lady = Person<Lady>(prefabs, "Lady");
		var sheriff = Person<Sheriff>(prefabs, "Sheriff");
		var priest = Person<Priest>(prefabs, "Priest");
		var blacksmith = Person<Blacksmith>(prefabs, "Blacksmith");
		var zombie = Person<Zombie>(prefabs, "Zombie");
		var zombieLady = Person<ZombieLady>(prefabs, "ZombieLady");
		var zombieSheriff = Person<ZombieSheriff>(prefabs, "ZombieSheriff");
		var zombiePriest = Person<Zombie>(prefabs, "ZombiePriest");
		var zombieBlacksmith = Person<Zombie>(prefabs, "ZombieBlacksmith");
		// Each townsperson and its zombie point at each other: zombiePrefab on the living one,
		// revivedPrefab on the zombie. ZombiePriest and ZombieBlacksmith use the plain Zombie
		// component.
		peon.zombiePrefab = zombie.gameObject;
		priest.zombiePrefab = zombiePriest.gameObject;
		blacksmith.zombiePrefab = zombieBlacksmith.gameObject;
		lady.zombiePrefab = zombieLady.gameObject;
		sheriff.zombiePrefab = zombieSheriff.gameObject;
		zombie.revivedPrefab = peon.gameObject;
		zombieLady.revivedPrefab = lady.gameObject;
		zombieSheriff.revivedPrefab = sheriff.gameObject;
		zombiePriest.revivedPrefab = priest.gameObject;
		zombieBlacksmith.revivedPrefab = blacksmith.gameObject;
		// Zombies move at 80 instead of the 60 that Person sets.
		foreach (Zombie z in new[] { zombie, zombieLady, zombieSheriff, zombiePriest, zombieBlacksmith }) z.speed = 80;
		foreach (Character c in new Character[] { peon, lady, sheriff, priest, blacksmith, zombie, zombieLady, zombieSheriff, zombiePriest, zombieBlacksmith }) c.fireCharacterPrefab = fireCharacter;
		// Only Lady and Sheriff get the affinity child. Its four suit clips loop but do not start
		// on their own.
		foreach (Ennemy e in new Ennemy[] { lady, sheriff })
			Anim(Obj("AffinityAnimation", e.transform, 0, 40, -0.1f), "affinity", 16, 16, "Diamond* Heart* Spade* Clove*");
		// Sheriff gets two area sprites and Priest one. Only the Sheriff's Sphere carries
		// SheriffArea.
		Sprite(Obj("Sphere", sheriff.transform, 0, 0, 0.1f), "sheriff_area", 1, 1).AddComponent<SheriffArea>();
		Sprite(Obj("Sphere2", sheriff.transform, 0, 0, 0.1f), "sheriff_area2", 16, 16);
		Sprite(Obj("Sphere", priest.transform, 0, 0, 0.1f), "priest_area", 100, 100);

		// Objects the levels place
		Keep(prefabs, Obj("WayPoint")).AddComponent<WayPoint>();
		// Crate's explosiveSensivity is 1500. Its Explosion has radius 150 and hit power 5; the
		// dynamite's has radius 200 and hit power 5.
		var crate = Keep(prefabs, Sprite(Obj("Crate"), "pattern_caisse", 64, 64));
		Box(crate, 64, 64);
		Body(crate, false, 2);
		crate.AddComponent<AudioSource>();
		crate.AddComponent<Crate>().explosiveSensivity = 1500;
		Blast(crate.AddComponent<Explosion>(), 150, 5);
		var dynamite = Keep(prefabs, Sprite(Obj("Dynamite"), "dynamite", 24, 48));
		Box(dynamite, 24, 48);
		Body(dynamite, false);
		dynamite.AddComponent<Dynamite>();
		Blast(dynamite.AddComponent<Explosion>(), 200, 5);
		var oilZone = Keep(prefabs, Sprite(Obj("OilZone"), "oil", 128, 8)).AddComponent<OilZone>();
		// The box is 8 high with its centre 4 down, so it spans from the origin to 8 units below.
		Box(oilZone.gameObject, 128, 8, false, -4);
		oilZone.lifeTime = 3;
		oilZone.propagationTime = 0.3f;
		oilZone.firePrefab = fire;
		var lampOil = Keep(prefabs, Sprite(Obj("LampOil"), "lamp_oil", 24, 32));
		Box(lampOil, 24, 32);
		Body(lampOil, false);
		// LampOil links to the OilZone template, which in turn links to Fire.
		lampOil.AddComponent<LampOil>().oilZonePrefab = oilZone.gameObject;
		var mine = Keep(prefabs, Sprite(Obj("Mine"), "mine", 48, 16));
		Box(mine, 48, 16, true);
		var mineScript = mine.AddComponent<Mine>();
		mineScript.digDepth = 6;
		mineScript.lifeTime = 20;
		var cutRope = RopePrefab<CutRope>(prefabs, "CutRope");
		var rope = RopePrefab<Rope>(prefabs, "Rope");
		// Assignment runs right to left: CutRope's ropePrefab is set to CutRope's own object, then
		// Rope's ropePrefab to that same value. Both end up pointing at the CutRope template.
		rope.ropePrefab = cutRope.ropePrefab = cutRope.gameObject;
		// The chain element is 20 high, equal to Rope2's nodeStep of 20.
		var element = Keep(prefabs, Sprite(Obj("RopeElement"), "chain", 6, 20));
		Box(element, 6, 20);
		Body(element, false, 0.5f);
		element.AddComponent<HingeJoint>();
		element.AddComponent<RopeElement>();
		var rope2 = Keep(prefabs, Sprite(Obj("Rope2"), "rope_anchor", 16, 16)).AddComponent<Rope2>();
		rope2.ropeElementPrefab = element;
		rope2.nodeStep = 20;
		// The tower's tk2dButton targets the tower itself with Open. The kinematic bridge and
		// Piece are its children and exist before DrawBridge is added.
		var drawBridge = Keep(prefabs, Sprite(Obj("DrawBridge"), "drawbridge_tower", 32, 160));
		Box(drawBridge, 32, 160);
		var open = drawBridge.AddComponent<tk2dButton>();
		open.targetObject = drawBridge;
		open.messageName = "Open";
		var bridge = Sprite(Obj("bridge", drawBridge.transform), "bridge", 64, 12);
		Box(bridge, 64, 12);
		Body(bridge, true);
		bridge.AddComponent<HingeJoint>();
		var piece = Sprite(Obj("Piece", drawBridge.transform, -90, 40), "bridge_piece", 32, 32);
		Box(piece, 32, 32);
		Body(piece, true);
		piece.AddComponent<DrawBridgePiece>();
		drawBridge.AddComponent<DrawBridge>();
		var door = Keep(prefabs, Sprite(Obj("Door"), "door", 24, 128));
		Box(door, 24, 128);
		// Like the drawbridge, the door's button targets the door itself, here with DestroyDoor.
		var destroyDoor = door.AddComponent<tk2dButton>();
		destroyDoor.targetObject = door;
		destroyDoor.messageName = "DestroyDoor";
		door.AddComponent<Door>();
		var platform = Keep(prefabs, Obj("Platform"));
		// Each part is an empty holder with a child sprite 16 units up that carries a 32 by 16
		// box. Left's holder sits 32 units to the left.
		foreach (string part in new[] { "Left", "Middle", "Right" })
			Box(Sprite(Obj(part + "Sprite", Obj(part, platform.transform, part == "Left" ? -32 : 0).transform, 16), "platform_" + part.ToLower(), 32, 16), 32, 16);
		platform.AddComponent<Platform>();
		var water = Keep(prefabs, Sprite(Obj("Water"), "water", 1, 1));
		Box(water, 1, 1, true);
		water.AddComponent<Water>();
		var relief = Keep(prefabs, Obj("Relief")).AddComponent<Relief>();
		relief.reliefSquareList = new List<ReliefSquare>();
		// Every public GameObject field of Relief gets its own tile template, named Relief plus
		// the part of the field name after reliefPrefab: a field reliefPrefabX yields ReliefX. A
		// GameObject field name shorter than 12 characters makes Substring throw
		// ArgumentOutOfRangeException.
		foreach (FieldInfo f in typeof(Relief).GetFields())
			if (f.FieldType == typeof(GameObject))
			{
				string tile = "Relief" + f.Name.Substring("reliefPrefab".Length);
				var go = Keep(prefabs, Sprite(Obj(tile), tile, 64, 54));
				// Centring the box at half the tile size puts it between the origin and (64,54),
				// so each tile is placed by its lower-left corner.
				Box(go, 64, 54).center = new Vector3(32, 27, 0);
				f.SetValue(relief, go);
			}
		// All four layers are 1024 wide; GroundTile is 52 high and the three backgrounds are 400.
		foreach (string layer in new[] { "BackgroundFar", "BackgroundNear", "BackgroundHouses", "GroundTile" })
			Keep(prefabs, Sprite(Obj(layer), layer, 1024, layer == "GroundTile" ? 52 : 400));

		// What the projectiles leave behind
		var cloud = Sprite(Obj("ContaminationCloud"), "cloud", 160, 160);
		// The cloud is tagged EffectArea like the eye and scarecrow areas, and its trigger box
		// matches its 160 by 160 sprite.
		cloud.tag = "EffectArea";
		Box(cloud, 160, 160, true);
		cloud.AddComponent<AudioSource>();
		cloud.AddComponent<ContaminationCloud>().remainingLifeTime = 4;
		var cage = Obj("Cage");
		Anim(cage, "cage", 64, 96, "Block Relaxes Close");
		// The cage's trigger box spans from the origin up to 96. The spine's box is the same shape
		// but solid.
		Box(cage, 64, 96, true, 48);
		cage.AddComponent<Cage>().lifetime = 8;
		var spine = Obj("Spine");
		Anim(spine, "spine", 32, 96, "Wait Down");
		Box(spine, 32, 96, false, 48);
		spine.AddComponent<Spine>().lifetime = 10;
		// Cloud, cage and spine are added without Keep, before the loop below, so they still go
		// through Host.Prefab.
		prefabs.AddRange(new[] { cloud, cage, spine });
		// Every entry gathered so far goes through Host.Prefab. Entries added after this line are
		// not passed here, which is why Landed and the trail point call Host.Prefab themselves.
		prefabs.ForEach(go => Host.Prefab(go));

		// The scene
		var instantier = Obj("ObjectInstantier").AddComponent<ObjectInstantier>();
		instantier.prefabList = prefabs;
		var levelInstanceObject = Obj("LevelInstance");
		var levelInstance = levelInstanceObject.AddComponent<LevelInstance>();
		levelInstanceObject.AddComponent<LevelData>();

		// The camera starts at (512,332), 100 units in front; at size 384 it shows y from -52 to
		// 716. Zoom stays between 200 and 768.
		var cam = Obj("Main Camera", null, 512, 332, -100);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 384;
		var cameraManager = cam.AddComponent<CameraManager>();
		cameraManager.minZoom = 200;
		cameraManager.maxZoom = 768;
		cameraManager.canMove = true;

		// The HUD, pause, finished, tutorial and zoom wheel objects are children of the camera, so
		// they keep their place on screen as it moves. The countdown label hangs on the camera
		// itself, not on the HUD.
		var hud = Obj("InGameMenu", cam.transform, 0, 0, 1);
		var inGameMenu = levelInstance.inGameMenu = hud.AddComponent<InGameMenu>();
		inGameMenu.levelInstance = levelInstance;
		inGameMenu.scoreLabel = Label(hud.transform, "ScoreLabel", -400, 340, "0");
		inGameMenu.aliveEnemiesLabel = Label(hud.transform, "AliveLabel", -200, 340, "");
		inGameMenu.countdownLabel = Label(cam.transform, "CountdownLabel", 0, 200, "");
		inGameMenu.scoreFeedbackPrefab = scoreFeedback;
		inGameMenu.projectileChoice = Obj("Projectiles", hud.transform, -300, -330);
		// Pause, resume, retry, quit and continue all message the LevelInstance object.
		Button(hud.transform, "PauseButton", 460, 340, "UI_pause", levelInstanceObject, "DoPause", 60, 60);

		var pause = Sprite(Obj("PauseMenu", cam.transform, 0, 0, 0.5f), "UI_panel", 400, 300);
		levelInstance.pauseMenu = pause.AddComponent<PauseMenu>();
		Button(pause.transform, "ResumeButton", 0, 80, "UI_resume", levelInstanceObject, "DoResume");
		Button(pause.transform, "RetryButton", 0, 0, "UI_retry", levelInstanceObject, "DoRetry");
		Button(pause.transform, "QuitButton", 0, -80, "UI_quit", levelInstanceObject, "DoQuit");

		var finished = Sprite(Obj("FinishedMenu", cam.transform, 0, 0, 0.5f), "UI_panel", 500, 400);
		var finishedMenu = levelInstance.finishedMenu = finished.AddComponent<FinishedMenu>();
		finishedMenu.levelNameLabel = Label(finished.transform, "LevelName", 0, 160, "");
		finishedMenu.scoreLabel = Label(finished.transform, "Score", 0, 40, "");
		finishedMenu.bestScoreLabel = Label(finished.transform, "BestScore", 0, 0, "");
		// Stats labels are left empty, and exactly three star sprites are made. Each is fetched
		// back as tk2dSprite because Sprite returns the object.
		finishedMenu.statsLabels = new tk2dTextMesh[0];
		finishedMenu.starsSprites = new tk2dSprite[3];
		for (int i = 0; i < 3; i++) finishedMenu.starsSprites[i] = Sprite(Obj("Star" + i, finished.transform, i * 70 - 70, 100, -0.1f), "Etoile_off", 64, 64).GetComponent<tk2dSprite>();
		finishedMenu.continueButton = Button(finished.transform, "ContinueButton", 0, -80, "UI_continue", levelInstanceObject, "DoContinue");
		Button(finished.transform, "RetryButton", -150, -160, "UI_retry", levelInstanceObject, "DoRetry", 120, 60);
		Button(finished.transform, "QuitButton", 150, -160, "UI_quit", levelInstanceObject, "DoQuit", 120, 60);

		// These menus are deactivated only after their buttons and labels exist, so
		// SetActiveRecursively covers those too.
		pause.SetActiveRecursively(false);
		finished.SetActiveRecursively(false);

		var tuto = levelInstance.tutoMenu = Obj("Tuto", cam.transform, 0, 100, 0.3f).AddComponent<Tuto>();
		tuto.tutoSprite = Sprite(Obj("TutoSprite", tuto.transform), "placeholder", 32, 32);
		tuto.endText = Label(tuto.transform, "EndText", 0, 0, "Mankind is an old story...");
		// Over time 0 to 1, motionIn falls from 1 to 0 and motionOut rises from 0 to 1.
		tuto.motionIn = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		tuto.motionOut = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		Sprite(Obj("ZoomWheel", cam.transform, 440, -300, 0.5f), "UI_zoom_wheel", 128, 128).AddComponent<ZoomWheel>();

		var background = Obj("Background", null, 0, 0, 5);
		cameraManager.backgroundContainer = background;
		cameraManager.parallaxLayerFar = Obj("ParallaxLayerFar", background.transform);
		cameraManager.parallaxLayerNear = Obj("ParallaxLayerNear", background.transform);
		Obj("BackgroundFrontLayer", background.transform);
		Obj("GroundScaler", null, 0, 0, 1);
		// Ground is 4500 wide and centred at x 1750, so it spans x -500 to 4000 and y -100 to 0.
		// LevelLimit is an empty marker at x 2048.
		Box(Sprite(Obj("Ground", null, 1750, -50), "ground", 4500, 100), 4500, 100);
		Obj("LevelLimit", null, 2048, 0);

		var lanceur = Sprite(Obj("Lanceur", null, 200, 120, 0.5f), "Lanceur", 64, 128);
		Sprite(Obj("elastique", lanceur.transform, -20, 0, 0.1f), "elastique", 16, 6).AddComponent<Elastique>();
		var panier = Sprite(Obj("panier", lanceur.transform, 0, 0, -0.1f), "panier", 32, 32).AddComponent<Panier>();
		panier.boxScale = 1.5f;

		var trajectory = Obj("TrajectorySimulator");
		trajectory.AddComponent<LineRenderer>();
		var simulator = trajectory.AddComponent<TrajectorySimulator>();
		simulator.basket = panier;
		simulator.delta = 0.05f;
		simulator.maxPoints = 12;

		var eye = Projectile<EyeProjo>("ProjectileEye", "Oeil");
		// Landed returns the copy left behind and, through out, its area; both are stored on the
		// thrown eye. The thrown eye's effectRadius matches the landed copy's 150.
		eye.projectile3Prefab = Landed<EyeProjo>("EyeLanded", "Oeil", "EyeArea", 150, out eye.areaEffectPrefab);
		eye.effectRadius = 150;
		var scarecrow = Projectile<ScarecrowProjo>("ProjectileScarecrow", "Epouvantail");
		scarecrow.projectile3Prefab = Landed<ScarecrowProjo>("ScarecrowLanded", "Epouvantail", "ScarecrowArea", 200, out scarecrow.areaEffectPrefab);
		scarecrow.effectRadius = 200;
		Projectile<SkullProjo>("ProjectileSkull", "Crane").hitModifier = 3;
		Projectile<StomachProjo>("ProjectileStomach", "Estomac").cloudPrefab = cloud;
		Projectile<ThoraxProjo>("ProjectileThorax", "piege").cagePrefab = cage;
		Projectile<VertebraProjo>("ProjectileVertebra", "Colonne").spinePrefab = spine;
		// The fireball gets looping Wait and Launched clips, added alongside the sprite Projectile
		// already gave it.
		Anim(Projectile<FireBallProjo>("ProjectileFireBall", "fireball").gameObject, "fireball", 32, 32, "Wait* Launched*");
		float slotX = -80;
		// Makes one button per BaseProjectile in the scene at this point, named after
		// GetProjectileType. slotX is raised before use, so buttons sit at x 0, 80, 160 and so on,
		// in the order FindObjectsOfType returns them. Each button sends ClickProjectileButton to
		// the projectile object itself.
		foreach (BaseProjectile p in UnityEngine.Object.FindObjectsOfType(typeof(BaseProjectile)))
		{
			string type = p.GetProjectileType().ToString();
			var button = Button(inGameMenu.projectileChoice.transform, type + "Button", slotX += 80, 0, "UI_button_" + type, p.gameObject, "ClickProjectileButton", 64, 64);
			// Each button's counter label starts at 0.
			Label(button.transform, "CounterMesh", 24, -24, "0");
		}

		var lanceurManager = Obj("LanceurManager").AddComponent<LanceurManager>();
		lanceurManager.trailPrefab = Host.Prefab(Sprite(Obj("TrailPoint"), "trail_point", 8, 8));
		lanceurManager.retractationSpeed = 3000;
		lanceurManager.maxDistancePanier = 120;
		lanceurManager.velocityFactor = 20;
		lanceurManager.distanceBetweenTrail = 40;
		// These were already passed to Host.Prefab when built, after the loop above. They join the
		// list so that ObjectInstantier sees them.
		prefabs.AddRange(new[] { eye.projectile3Prefab, eye.areaEffectPrefab, scarecrow.projectile3Prefab, scarecrow.areaEffectPrefab, lanceurManager.trailPrefab });
	}

	/// <summary>
	/// Every character template shares one layout: a 48 by 64 animated sprite with a fixed clip
	/// list and a CharacterController of radius 16 and height 64. It also gets an AudioSource,
	/// speed 60 and hypnotized speed 30. The object is added to prefabs directly, as Keep would do.
	/// </summary>
	static T Person<T>(List<GameObject> prefabs, string name) where T : Character
	{
		var go = Obj(name);
		Anim(go, name, 48, 64, "Idle* Walk* Attack:6 Death:6 Falling* Up:4 Victory* Hipnotized* Hipnotized2* Drowning:10 Dissolve:10 Approach Blink:3 Wait:8 Wait01:8 Wait02:8");
		var controller = go.AddComponent<CharacterController>();
		controller.radius = 16;
		controller.height = 64;
		go.AddComponent<AudioSource>();
		var character = go.AddComponent<T>();
		character.speed = 60;
		character.hypnotizedSpeed = 30;
		prefabs.Add(go);
		return character;
	}

	/// <summary>
	/// Radius and hit power vary per caller; pulsePower is 1200 for every explosion built here.
	/// </summary>
	static void Blast(Explosion explosion, float radius, float hitPower)
	{
		explosion.radius = radius;
		explosion.pulsePower = 1200;
		explosion.hitPower = hitPower;
	}

	/// <summary>
	/// A 100-high kinematic rope with kinematic pivots at its two ends, 50 above and below the
	/// centre. The rope script is added last, after the pivots exist, and is returned.
	/// </summary>
	static T RopePrefab<T>(List<GameObject> prefabs, string name) where T : Rope
	{
		var go = Sprite(Obj(name), "rope", 6, 100);
		Box(go, 6, 100);
		Body(go, true);
		Body(Obj("PivotPoint1", go.transform, 0, 50), true);
		Body(Obj("PivotPoint2", go.transform, 0, -50), true);
		prefabs.Add(go);
		return go.AddComponent<T>();
	}

	/// <summary>A projectile waiting off screen, tagged "Projectiles", frozen and without collisions until it is chosen.</summary>
	static T Projectile<T>(string name, string sprite) where T : BaseProjectile
	{
		// The box is disabled, and the body is kinematic with z frozen. The script is returned so
		// callers can set a field in one expression.
		var go = Sprite(Obj(name, null, -300, 100), sprite, 32, 32);
		go.tag = "Projectiles";
		Box(go, 32, 32).enabled = false;
		Body(go, true).constraints = RigidbodyConstraints.FreezePositionZ;
		go.AddComponent<AudioSource>();
		return go.AddComponent<T>();
	}

	/// <summary>The copy an eye or a scarecrow leaves where it stops, and the area it acts on.</summary>
	static GameObject Landed<T>(string name, string sprite, string areaName, float radius, out GameObject area) where T : EyeProjo
	{
		// T must be EyeProjo or derive from it, so ScarecrowProjo does. The landed copy gets an
		// enabled box, a kinematic body and lifetime 6. Its area is tagged EffectArea and turns at
		// speed 30. Both go through Host.Prefab here because they reach the list only after
		// BuildPrototype's Host.Prefab loop.
		var go = Sprite(Obj(name), sprite, 32, 32);
		go.tag = "Deployed Projectiles";
		Box(go, 32, 32);
		Body(go, true);
		var landed = go.AddComponent<T>();
		landed.effectRadius = radius;
		landed.lifetime = 6;
		area = Sprite(Obj(areaName), areaName, 128, 128);
		area.tag = "EffectArea";
		area.AddComponent<AudioSource>();
		area.AddComponent<EyeArea>();
		area.AddComponent<AreaRotation>().speed = 30;
		Host.Prefab(area);
		return Host.Prefab(go);
	}
	#endregion
}
