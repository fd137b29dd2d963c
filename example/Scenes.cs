// The scenes, built in code from the game's own classes with plain inspector values: the objects
// whose scripts each scene needs, blank placeholder textures and named placeholder clips. The tests
// build their scenes through this class too.
using System;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Level0 and Level00 build the same level. A scene can be loaded only after its name is
	/// registered here.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("SplashScene", Splash);
		Engine.RegisterScene("StoryScene", Story);
		Engine.RegisterScene("TutorialScene", Tutorial);
		Engine.RegisterScene("Menu3DScene", Menu);
		Engine.RegisterScene("RateMeScene", RateMe);
		Engine.RegisterScene("Level0", Level);
		Engine.RegisterScene("Level00", Level);
	}

	/// <summary>
	/// Textures default to 64 by 64. Only their names set them apart.
	/// </summary>
	static Texture2D Tex(string name, int width = 64, int height = 64) { return new Texture2D(width, height) { name = name }; }
	static Texture2D[] Texs(params string[] names) { return Array.ConvertAll(names, n => Tex(n)); }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	/// <summary>
	/// Every style gets its own font object named "font"; only the size differs.
	/// </summary>
	static GUIStyle Style(int size) { return new GUIStyle { font = new Font { name = "font" }, fontSize = size }; }

	/// <summary>
	/// The parent is set before localPosition, so the position is relative to the parent. Without a
	/// parent the position is world space, and it defaults to the origin.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	/// <summary>An inactive object: a prefab that the scripts instantiate.</summary>
	static GameObject Template(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The setter runs right after the component is added. The component is returned so it can be
	/// wired into another one, as the particle emitter is at the Teddy's eyes.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>
	/// A null clip name leaves the source without a clip; the SoundManager's source is made this
	/// way.
	/// </summary>
	static AudioSource Audio(GameObject go, string clip = null)
	{
		return Add<AudioSource>(go, a => a.clip = clip == null ? null : Clip(clip));
	}

	static void Sounds()
	{
		GameObject sound = Obj("SoundManager");
		Add<SoundManager>(sound, s => s.audioSource = Audio(sound));
	}

	static void Music()
	{
		GameObject music = Obj("BackgroundMusic");
		Add<BackgroundMusic>(music, m => m.audioSource = Audio(music, "music"));
	}

	static void Splash()
	{
		GameObject splash = Obj("Splash");
		Add<Settings>(splash);
		// Only the splash text is wide, 512 by 128. The logo keeps the default size.
		Add<SplashScreen>(splash, s => { s.orangeLogo = Tex("orangeLogo"); s.splashText = Tex("splashText", 512, 128); s.duration = 2; s.animationSpeed = 1; });
		GameObject agent = Obj("AllJoynAgent");
		Add<DestroyingPreventer>(agent);
		Add<AllJoynAgent>(agent);
	}

	static void Story()
	{
		Add<BasicStroyControl>(Obj("Story"), s =>
		{
			s.storyTexture = Tex("story", 1280, 1440);
			s.msgTexture = Tex("skipMessage");
			s.skipMsgFreq = 2;
			// Each of the three story arrays has three entries, one for each target.
			s.posTargets = new[] { new Vector2(0, 0), new Vector2(0, -0.5f), new Vector2(0, -1) };
			s.scaleTargets = new[] { 1f, 1f, 1f };
			s.speeds = new[] { 1f, 1f, 1f };
		});
	}

	static void Tutorial()
	{
		Sounds();
		Add<TutControl>(Obj("Tutorial"), t =>
		{
			t.Tuts = Texs("tutorial1", "tutorial2", "tutorial3", "tutorial4", "tutorial5");
			t.NxtBtn = Tex("Next");
			t.PrvBtn = Tex("Prev");
			t.ExtBtn = Tex("Exit");
			t.btnClick = Clip("click");
		});
	}

	static void Menu()
	{
		Sounds();
		Music();
		GameObject menu = Obj("Menu3D");
		Add<Settings>(menu);
		Add<Menu3D>(menu, m =>
		{
			m.logo = Tex("logo"); m.bgLayer1 = Tex("bgLayer1"); m.bgLayer2 = Tex("bgLayer2");
			m.brownDot = Tex("brownDot"); m.zombiBox = Tex("zombiBox"); m.userLoginHeaderTex = Tex("userLoginHeader");
			m.buttonTex = Tex("button"); m.redButtonTex = Tex("redButton"); m.dustTex = Tex("dust");
			m.menuFont1 = Style(40); m.menuFont2 = Style(26);
			m.btnAudio = Clip("click"); m.backBtnAudio = Clip("back");
		});
		Add<DustyWindGanerator>(Obj("Dust"), d => d.dustTex = Tex("dust"));
	}

	static void RateMe()
	{
		Add<RateMeScreen>(Obj("RateMe"), r => { r.font1 = Style(30); r.font2 = Style(26); });
	}

	/// <summary>
	/// The AR level. Its content (players, enemies, waves, power-ups, controls) is a template that
	/// LevelLoader instantiates under ARIT when the player starts on the poster.
	/// </summary>
	static void Level()
	{
		// The camera stands at height 300 and 200 back, turned to look at the origin. It is tagged
		// MainCamera.
		GameObject camera = Obj("ARCamera", null, new Vector3(0, 300, -200));
		camera.tag = "MainCamera";
		camera.transform.LookAt(Vector3.zero);
		Add<Camera>(camera);
		// The twirl effect starts disabled.
		Add<TwirlEffect>(camera, t => t.enabled = false);

		GameObject arit = Obj("ARIT");
		// LevelLoader finds this object by the name "ARIT" and parents the level under it, so the
		// name must not change. The host's "poster" command goes through the TrackableBehaviour on
		// it.
		Add<TrackableBehaviour>(arit);
		Add<PosterTrackableEventHandler>(arit);
		Obj("UserDefinedTargetBuilder");

		// Each array holds a plain texture and a win texture. The same arrays are handed to both
		// SubMenuManager and UserTargetBulderMenu.
		Texture2D[] icons = Texs("popUpIcon", "winIcon"), bgs = Texs("subMenuBg", "winBg"), circles = Texs("circle", "winCircle"), dots = Texs("brownDot", "winDot");
		GameObject gui = Obj("GUI");
		Add<Settings>(gui);
		Add<SubMenuManager>(gui, s =>
		{
			s.buttonTex = Tex("button"); s.redButtonTex = Tex("redButton");
			s.popUpIConsTex = icons; s.subMenuBgTex = bgs; s.cirecleTex = circles; s.brownDotTex = dots;
			s.menuFont1 = Style(30); s.menuFont2 = Style(26);
			s.popUpSound = Clip("popUp"); s.winSound = Clip("win"); s.loseSound = Clip("lose");
		});
		Add<MainGUI>(gui, m =>
		{
			m.tankerIconTexture = Tex("tankerIcon"); m.healthBarTexture = Tex("healthBar"); m.healthBarBgTexture = Tex("healthBarBg");
			m.enemyTexHolder = Tex("enemyHolder"); m.blueDownBGTex = Tex("blueDown"); m.blueUpBGTex = Tex("blueUp");
			m.whiteTex = Tex("whiteTexture"); m.scoreBoardTex = Tex("scoreBoard"); m.dotTex = Tex("dot"); m.font1 = Style(20);
		});
		Add<ScreenEffects>(gui, e => { e.heroDamagTex = Tex("heroDamage"); e.glowingEffect = Tex("glowingPoint"); });
		Add<GunUpgradeGUI>(gui, g => { g.weaponTex = Texs("bulletsGun", "flameGun", "waterGun"); g.whiteTex = Tex("whiteTexture"); g.guiStyle = Style(20); });
		Sounds();
		Music();
		// The start pop-up destroys its own object once Start is pressed, so it stands alone;
		// it comes after SubMenuManager, whose Pause opens on the same Escape that leaves before Start.
		Add<UserTargetBulderMenu>(Obj("UserTargetBulderMenu"), u =>
		{
			u.buttonTex = Tex("button"); u.redButtonTex = Tex("redButton");
			u.popUpIConsTex = icons; u.subMenuBgTex = bgs; u.cirecleTex = circles; u.brownDotTex = dots;
			u.menuFont1 = Style(30); u.menuFont2 = Style(26);
		});

		// LevelLoader gets the inactive content template. Its startLoading makes the copy that
		// actually runs.
		Add<LevelLoader>(Obj("LevelLoader"), l => l.levelContent = LevelContent());
	}

	static GameObject Explosion() { return Template("Explosion"); }

	/// <summary>
	/// The root is an inactive template, so nothing under it runs until LevelLoader instantiates
	/// it. The shared explosion template stays outside it and is handed to the tank and both enemy
	/// types.
	/// </summary>
	static GameObject LevelContent()
	{
		GameObject content = Template("LevelContent");
		GameObject explosion = Explosion();

		GameObject spawn = Obj("SpawnPoint", content, new Vector3(0, 0, -60));
		Add<PlayersGenerator>(content, p => { p.playerPrefab = Tank(explosion); p.spawnPoint = spawn.transform; });

		Add<EnemyGenerator>(content, g => g.enenmyPrefabs = new[] { Walker(explosion), Teddy(explosion) });
		// There are two spawn areas, mirrored at x -150 and x 150 and 150 ahead, each a sphere of
		// radius 20. The same array goes to the emitter.
		GameObject[] points = { Obj("SpawnArea1", content, new Vector3(-150, 0, 150)), Obj("SpawnArea2", content, new Vector3(150, 0, 150)) };
		foreach (GameObject point in points) Add<SphereCollider>(point, c => c.radius = 20);
		GameObject emitter = Obj("EnemyEmitter", content);
		Add<EnemyEmitter>(emitter, e =>
		{
			e.initiatePoints = points;
			// Every wave array here has two entries.
			e.wavesGenerationRate = new[] { 0.5f, 0.5f };
			e.wavesMaxEnemiesValues = new[] { 10, 10 };
			e.wavesDurationTime = new[] { 3, 2 };
			e.waveGapTime = 2;
			e.enemyMinTypesPerWave = new[] { 0, 0 };
			e.enemyMaxTypesPerWave = new[] { 1, 1 };
			e.specialEnemyList = new[] { -1, 1 };
			e.specialMonsterSoundSource = Audio(emitter, "bossRoar");
			e.youSurvivedTex = Tex("youSurvived"); e.newWaveTex = Tex("newWave"); e.guiStyle1 = Style(30);
			e.nextWaveSound = Clip("nextWave");
		});

		GameObject fallingPoint = Obj("FallingPoint", content, new Vector3(0, 0, 0));
		Add<SphereCollider>(fallingPoint, c => c.radius = 10);
		// The balloon and copter templates sit outside the content. The copter carries the balloon
		// template and drops copies of it.
		GameObject balloon = Template("Balloon");
		Add<PowerUpBalloon>(balloon, b => { b.fallingSpeed = 100; b.sqrDroppingDistance = 5; });
		GameObject copter = Template("Copter");
		Add<HelpHolder>(copter, h => { h.balloonGameObject = balloon; h.copterSound = Clip("copter"); h.speed = 200; });
		Add<AdesManager>(content, a =>
		{
			a.fallingPoints = new[] { fallingPoint };
			// The copter path runs from x -300 to x 300 at height 100, under the content so it
			// moves with it.
			a.startPoint = Obj("CopterStart", content, new Vector3(-300, 100, 0)).transform;
			a.endPoint = Obj("CopterEnd", content, new Vector3(300, 100, 0)).transform;
			a.numberOfPowerUpsPerWaved = new[] { 2, 1, 0 };
			a.adesGameObjects = Gifts();
			a.waitingTimeAverage = 1;
			a.transportationsGamesObjects = new[] { copter };
		});
		Add<GUI_Controls>(content, c => { c.blueCircleTex = Tex("blueCircle"); c.redCircleTex = Tex("redCircle"); c.blueCircleTex2 = Tex("blueCircle2"); });
		return content;
	}

	/// <summary>The four gifts, registered under their Resources paths; their ids are AdesManager's.</summary>
	static GameObject[] Gifts()
	{
		// The help gift heals 30 and has id 0. The weapon gifts take ids 1 to 3.
		GameObject help = Template("HelpGIFT");
		Add<HealthAid>(help, h => { h.healthValue = 30; h.lifeTime = 15; h.id = 0; h.audioClip = Clip("heal"); });
		Add<SphereCollider>(help, c => c.radius = 10);
		// Each gun name must match a tank gun object's name, because GunSwitcher.switchGun finds
		// the gun by name. RedFire maps to Flam Emiter and Fire maps to BulletsEmitter.
		GameObject[] gifts = { help, WeaponGift("RedFireWeaponGIFT", 1, "Flam Emiter"), WeaponGift("WaterWeaponGIFT", 2, "Water Emiter"), WeaponGift("FireWeaponGIFT", 3, "BulletsEmitter") };
		string[] paths = { "Ades/HelpGIFT", "Ades/RedFireWeaponGIFT", "Ades/WaterWeaponGIFT", "Ades/FireWeaponGIFT" };
		// The paths pair with the gifts by index, so each gift can also be loaded by its Resources
		// path.
		for (int i = 0; i < gifts.Length; i++) Engine.RegisterPrefab(paths[i], gifts[i]);
		return gifts;
	}

	static GameObject WeaponGift(string name, int id, string gunName)
	{
		// Each weapon gift is built as two templates: a zone holding the gun name and charging
		// audio, and the gift that points at that zone.
		GameObject zone = Template(name + "Zone");
		Add<Renderer>(zone);
		Add<WeaponZone>(zone, z => { z.weaponZoneTexture = Tex("weaponZone"); z.color = Color.white; z.glowingSpeed = 1; });
		AudioSource charging = Audio(zone, "charging");
		Add<WeaponZoneSwitcher>(zone, s => { s.gunName = gunName; s.loadingTime = 1; s.lifeTime = 15; s.chragingAudioSource = charging; s.switchingAudioClip = Clip("switchGun"); });
		Add<SphereCollider>(zone, c => c.radius = 15);
		GameObject gift = Template(name);
		Add<WeaponAid>(gift, w => { w.weaponZone = zone; w.lifeTime = 15; w.id = id; });
		Add<SphereCollider>(gift, c => c.radius = 10);
		return gift;
	}

	static GameObject Tank(GameObject explosion)
	{
		GameObject tank = Template("Tank");
		// The tank is tagged TankerPlayer. It carries the Player, Damage and GunSwitcher that
		// drive it.
		tank.tag = "TankerPlayer";
		Add<Player>(tank);
		Add<Damage>(tank, d => { d.health = 100; d.bomingGameObject = explosion; });
		Add<BoxCollider>(tank, b => { b.center = new Vector3(0, 5, 0); b.size = new Vector3(20, 10, 20); });
		Add<Rigidbody>(tank);
		Add<PlayerTagNameScript>(tank, t => t.height = 20);
		GameObject turret = Obj("Turret", tank, new Vector3(0, 8, 0));
		Add<GunDirection>(turret);
		// The guns, shots and reload times are matched by index through GunSwitcher's currentGun.
		// Gun 0 is BulletsEmitter with a 0.2 s reload and starts active; the other two start
		// inactive.
		string[] names = { "BulletsEmitter", "Flam Emiter", "Water Emiter" };
		// All three guns sit 10 ahead of the turret, which is 8 above the tank.
		GameObject[] guns = Array.ConvertAll(names, n => Obj(n, turret, new Vector3(0, 0, 10)));
		guns[1].SetActive(false);
		guns[2].SetActive(false);
		Add<GunSwitcher>(tank, g =>
		{
			g.guns = guns;
			// The damage per second is 150 for bullets, 250 for flame and 200 for water.
			g.shots = new[] { Shot("Bullets", 150), Shot("Flame", 250), Shot("Water", 200) };
			g.reloadTimes = new[] { 0.2f, 0.3f, 0.3f };
			g.shotSpeed = 150;
		});
		return tank;
	}

	static GameObject Shot(string name, float damagePerSecond)
	{
		GameObject shot = Template(name);
		// GunSwitcher.Update sets ownerId through the WaterSplash component and sets the velocity
		// through the rigidbody. A shot needs both.
		shot.tag = "Bullet";
		Add<Renderer>(shot);
		Add<Rigidbody>(shot);
		Add<SphereCollider>(shot, c => c.radius = 8);
		Add<WaterSplash>(shot, w => { w.waterSplash = Tex("splash"); w.color = Color.white; w.damageAmount = damagePerSecond; w.lifeTime = 1.5f; });
		return shot;
	}

	static GameObject Walker(GameObject explosion)
	{
		GameObject walker = Template("LegoWalker");
		walker.tag = "Enemy";
		Add<Enemy>(walker, e => e.enemyValue = 5);
		Add<Damage>(walker, d => { d.health = 20; d.bomingGameObject = explosion; });
		Add<NavMeshAgent>(walker, a => a.stoppingDistance = 15);
		Add<SphereCollider>(walker, c => c.radius = 6);
		Add<EnemyAI>(walker, a => { a.initialSpeed = 30; a.speedRatio = 1; });
		Add<EnemyAudio>(walker, a => a.enemiesDieSounds = new[] { Clip("enemyDie") });
		Add<HealthGenerator>(walker, h => { h.middleProbability = 0.3f; h.number = 1; });
		Add<LegoBiteScript>(walker, b => { b.damageAmount = 10; b.biteAudioClip = Clip("bite"); });
		GameObject zone = Obj("EnemyZone", walker);
		Add<Renderer>(zone);
		Add<EnemyZone>(zone, z => z.enemyTexture = Tex("enemyZone"));
		GameObject bullet = Template("EnemyBullet");
		// Enemy bullets share the Bullet tag with the player's shots.
		bullet.tag = "Bullet";
		Add<SphereCollider>(bullet, c => c.radius = 2);
		Add<EnemyBullet>(bullet, b => { b.lifeTime = 3; b.speed = 100; b.damageAmount = 5; b.bomingEffect = explosion; });
		// The distance is kept squared: 150 * 150 = 22500 means a range of 150.
		Add<EnemyFireScript>(Obj("Gun", walker, new Vector3(0, 5, 0)), f => { f.bullet = bullet; f.reloadTime = 1; f.sqrShotingDistance = 150 * 150; });
		return walker;
	}

	static GameObject Teddy(GameObject explosion)
	{
		GameObject teddy = Template("Teddy");
		teddy.tag = "Enemy";
		Add<Enemy>(teddy, e => e.enemyValue = 20);
		Add<Damage>(teddy, d => { d.health = 150; d.bomingGameObject = explosion; });
		Add<NavMeshAgent>(teddy, a => a.stoppingDistance = 20);
		Add<SphereCollider>(teddy, c => c.radius = 12);
		Add<EnemyAI>(teddy, a => { a.initialSpeed = 20; a.speedRatio = 1; });
		Add<TeddyAI>(teddy, t => { t.icon = Tex("teddyIcon"); t.superAttackWaiting = 3; t.electrityChargingTime = 1; t.teddyDieSound = Clip("teddyDie"); });
		GameObject model = Obj("Model", teddy);
		// The model's Animation has a single "idle" state, 1 long.
		Add<Animation>(model, a => a.states.Add(new AnimationState { name = "idle", length = 1 }));
		Add<TeddyWalkAI>(model, w => w.icon = Tex("teddyIcon"));
		GameObject weakPoint = Obj("WeakPoint", teddy, new Vector3(0, 20, 5));
		Add<SphereCollider>(weakPoint, c => c.radius = 4);
		Add<WeakPoint>(weakPoint, w => w.damageRatio = 3);
		Add<TeddyWeakPoint>(weakPoint);
		GameObject eyes = Obj("Eyes", weakPoint);
		Add<Renderer>(eyes);
		// The emitter is kept in a variable so it can be handed straight to the
		// LightingBallController on the same object.
		ParticleEmitter particles = Add<ParticleEmitter>(eyes, p => { p.minSize = 20; p.maxSize = 40; p.minEnergy = 0.3f; p.maxEnergy = 0.4f; });
		Add<LightingBallController>(eyes, l => { l.particleEmitter = particles; l.audioSource = Audio(eyes, "electricity"); l.speed = 100; });
		GameObject gun = Obj("ElectricGun", teddy);
		Add<Renderer>(gun);
		Add<SphereCollider>(gun, c => c.radius = 40);
		Add<TeddyElectricGun>(gun, g => g.damageAmount = 20);
		return teddy;
	}
}
