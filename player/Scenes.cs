// The player's scene list and one builder a scene. The scenes are engine data and are not written
// here: each builder creates only the objects, components, tags, positions and field values that
// the scripts of that scene read, with blank placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using ThinksquirrelSoftware.Thinkscroller;
using ThinksquirrelSoftware.Thinkscroller.Examples;
using UnityEngine;
using static Build;

static class Scenes
{
	/// <summary>
	/// The list has 8 menu scenes, then the 60 levels "Act 1 1" to "Act 3 20", then 3 demo scenes,
	/// 71 names in all. Its first entry, Splash, is the default scene in Player.Run.
	/// </summary>
	internal static readonly string[] List = new[] { "Splash", "Headphones", "MainMenu", "Tutorial", "LevSelect", "Credits", "Settings", "EndScreen" }
		.Concat(Enumerable.Range(1, 3).SelectMany(a => Enumerable.Range(1, 20).Select(l => "Act " + a + " " + l)))
		.Concat(new[] { "RateMe", "tk2dDemo", "Thinkscroller" }).ToArray();

	/// <summary>
	/// Levels have no entry here; Load builds any other listed name from the act and level numbers
	/// in it.
	/// </summary>
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> {
		{ "Splash", Splash }, { "Headphones", Headphones }, { "MainMenu", MainMenu }, { "Tutorial", Tutorial },
		{ "LevSelect", LevSelect }, { "Credits", Credits }, { "Settings", Settings }, { "EndScreen", EndScreen },
		{ "RateMe", RateMe }, { "tk2dDemo", Tk2dDemo }, { "Thinkscroller", Thinkscroller },
	};

	internal static void Load(string name) {
		// The name set is cleared for each scene, and the kept objects register their names first,
		// so the scene's own objects get suffixed names if they clash with them.
		Begin();
		KeptObjects();
		// "Act 2 7" splits into ["Act","2","7"] and builds Level(2, 7). An unlisted name prints an
		// error and leaves only the kept objects.
		string[] act = name.Split(' ');
		if (builders.ContainsKey(name)) builders[name]();
		else if (List.Contains(name)) Level(int.Parse(act[1]), int.Parse(act[2]));
		else Engine.Output("error no scene " + name);
	}

	// The GS object with DontDestroy and the GameStuff pool, and the music with its ambience.
	static void KeptObjects() {
		// Kept finds the object by tag and reserves its name. GS is made here only when no earlier
		// scene left one, together with the GameStuff pool.
		if (Kept("GS", "GS") == null) {
			GameObject gs = Obj("GS", null, 0f, 0f, 0f, "GS");
			gs.AddComponent<DontDestroy>();
			gs.AddComponent<SpawnPool>().poolName = "GameStuff";
		}
		if (Kept("bgm", "bgm") == null) {
			GameObject go = Obj("bgm", null, 0f, 0f, 0f, "bgm");
			go.AddComponent<AudioSource>();
			BGM bgm = go.AddComponent<BGM>();
			bgm.audPaused = go.AddComponent<AudioPaused>();
			bgm.ambience = Obj("ambience", go.transform, 0f, 0f, 0f, "bgmC").AddComponent<AudioSource>();
			// The ambience starts silent, with its own clip on a child tagged bgmC.
			bgm.ambience.volume = 0f;
			bgm.ambience.clip = Clip("ambience");
			// Fill runs after audPaused and ambience are set, so only the BGM fields still empty
			// get blank values.
			Fill(bgm);
		}
		// Reserves the ambience name even when bgm came from an earlier scene and its child was
		// not made here.
		Kept("bgmC", "ambience");
	}

	static Camera Cam(float size) {
		// The MainCamera tag lets Player's click step find this camera through Camera.main. The
		// camera sits at z -20, and only the orthographic size differs between scenes.
		GameObject go = Obj("camera", null, 0f, 0f, -20f, "MainCamera");
		go.AddComponent<AudioSource>();
		Camera c = go.AddComponent<Camera>();
		c.orthographicSize = size;
		return c;
	}

	static Transform Button(string name, float x, float y, string tag = null, Transform parent = null) {
		// Every button has a 0.6 scale and a non-trigger collider for raycasts to hit.
		GameObject go = Obj(name, parent, x, y, 0f, tag, 0.6f);
		Hit(go);
		return go.transform;
	}

	/// <summary>
	/// Runs a setup action inside an expression and hands back the same component, so a configured
	/// component can be passed straight to Fill or Prefab.
	/// </summary>
	static T With<T>(T c, Action<T> set) {
		set(c);
		return c;
	}

	static void Splash() {
		Fill(Cam(50f).gameObject.AddComponent<global::Splash>());
	}

	static void Headphones() {
		Cam(3f);
		Fill(Obj("headphones").AddComponent<global::Headphones>());
	}

	static void MainMenu() {
		global::MainMenu m = Cam(3f).gameObject.AddComponent<global::MainMenu>();
		m.play = Button("play", 0f, 0.6f, "p");
		m.tut = Button("tut", 0f, -0.2f, "sP");
		m.music = Button("music", -1f, -1f);
		// The script's collider fields share the button colliders made above rather than getting
		// separate objects.
		m.gameMusic = m.music.collider;
		m.musicText = Obj("musicText", m.music).AddComponent<TextMesh>();
		m.credits = Button("credits", 1f, -1f);
		m.creditsCol = m.credits.collider;
		m.moreGames = Button("moreGames", 0f, -1.8f).collider;
		Fill(m);
		Obj("rate").AddComponent<RateAppCheck>().isMenu = true;
		// The three letters sit at x -0.5, 0 and 0.5 along y 2.3.
		for (int i = 1; i <= 3; i++) Obj("letter" + i, null, i * 0.5f - 1f, 2.3f).AddComponent<MenuLetters>();
		// _lurch and target are skipped, so Fill makes no child objects for them and they stay
		// null.
		Fill(With(Obj("eyes", null, -1.2f, 1.6f).AddComponent<Eyes>(), e => e.isMainMenu = true), "_lurch", "target");
		PortalObj("portal", null, 1.2f, 1.6f, null).isMainMenu = true;
		Sucker("bloodsucker", null, 1.4f, -2.3f).mainMenu = true;
		// A tag g object at depth 5 with a body and a collider, but no script.
		GameObject hanging = Obj("hanging", null, -1.4f, -2.3f, 5f, "g", 0.4f);
		hanging.AddComponent<Rigidbody>();
		Hit(hanging);
		Clouds(2f);
		LeafDrop leaves = Obj("leafDrop", null, 0f, 3.2f, 1f).AddComponent<LeafDrop>();
		// Fields l1 to l4 all point at the same leaf prefab.
		Set(leaves, "l", 1, 4, Leaf());
	}

	static void Settings() {
		global::Settings s = Cam(3f).gameObject.AddComponent<global::Settings>();
		s.gameMusic = Button("gameMusic", -0.8f, 0.5f).collider;
		s.iap = Button("iap", 0.8f, 0.5f).collider;
		s.menuT = Button("menuT", 0f, -1.5f, "p");
		Fill(s);
	}

	static void Credits() {
		global::Credits c = Cam(3f).gameObject.AddComponent<global::Credits>();
		// The menu collider sits two levels down, under menuButton and menuInner, rather than on a
		// top-level button.
		Transform inner = Obj("menuInner", Obj("menuButton", null, 0f, -1.5f).transform).transform;
		c._menuCollider = Button("_menuCollider", 0f, 0f, null, inner).collider;
		c._websiteCollider = Button("_websiteCollider", 0f, 0.5f).collider;
		c._moreGamesCollider = Button("_moreGamesCollider", 0f, -0.5f).collider;
		Fill(c);
	}

	static void LevSelect() {
		LevelSelector ls = Cam(3f).gameObject.AddComponent<LevelSelector>();
		// worlds and buttons are the same transform.
		ls.worlds = ls.buttons = Obj("worlds").transform;
		// The values are negated for the world x positions, so world1 sits at -3.48 and world4 at
		// 6.219.
		float[] points = { 3.48f, 0.149f, -3.017f, -6.219f };
		for (int w = 1; w <= 4; w++) {
			Transform world = Obj("world" + w, ls.worlds, -points[w - 1]).transform;
			Transform web = Obj("web" + w, world, 0f, 2.78f, 1f).transform;
			// Each web is set on the field web1 to web4 by name through reflection.
			ls.GetType().GetField("web" + w).SetValue(ls, web);
			LevelSelectorButton next = null;
			// Buttons are made from 20 down to 1, so each button's nextLevel is the button one
			// level higher, already built; level 20 gets null. World 4 gets no buttons. In the
			// four-column grid 0.7 apart, level 1 sits at (-1.05, 1.6), level 6 at (-0.35, 0.9)
			// and level 20 at (1.05, -1.2).
			for (int l = 20; l >= 1 && w <= 3; l--) {
				GameObject go = Obj("act" + w + "-" + l, world, (l - 1) % 4 * 0.7f - 1.05f, 1.6f - (l - 1) / 4 * 0.7f, 0f, "b", 0.5f);
				Hit(go);
				LevelSelectorButton b = go.AddComponent<LevelSelectorButton>();
				b.world = "Act " + w;
				b.levelNum = Obj("levelNum", go.transform).AddComponent<TextMesh>();
				b.levelNum.text = l.ToString();
				// Only level 1 of each act starts unlocked.
				b.unlock = l == 1;
				b.nextLevel = next;
				b.levSelector = ls;
				Fill(b);
				// The three star sprites are created by Fill and made fully transparent here.
				foreach (tk2dSprite star in new[] { b.star1, b.star2, b.star3 }) star.color = new Color(1f, 1f, 1f, 0f);
				next = b;
			}
		}
		// Only the first world's web gets the Web script.
		ls.web1.gameObject.AddComponent<Web>();
		ls.menuButton = Button("menuButton", 0f, -2.4f);
		ls.menuButtonCol = ls.menuButton.collider;
		ls.menuButtonText = Obj("menuButtonText", ls.menuButton).AddComponent<TextMesh>();
		ls.left = Arrow("left", -1.6f);
		ls.right = Arrow("right", 1.6f);
		Fill(ls);
	}

	// An arrow: a wobbling sprite with the collider on its child.
	static Collider Arrow(string name, float x) {
		// The sprite and Wobble sit on the parent at y -2.4; the collider the selector reads is on
		// the child button.
		GameObject arrow = Obj(name + "Arrow", null, x, -2.4f);
		arrow.AddComponent<tk2dSprite>();
		arrow.AddComponent<Wobble>();
		return Button(name, 0f, 0f, null, arrow.transform).collider;
	}

	static void Level(int act, int level) {
		Control c = Cam(2.73f).gameObject.AddComponent<Control>();
		// Act 1 to 3 gives filterColor 0 to 2. isAct1L4 is set for level 20 of every act.
		c.filterColor = act - 1;
		c.isAct1L4 = level == 20;
		c.thisLevelNumber = level;
		// The scripts use this pool alongside the GameStuff pool kept on GS.
		Obj("LevelPool").AddComponent<SpawnPool>().poolName = "LevelPool";
		c.cage = Obj("cage", null, 0f, 1.76f, 3.45f);
		c.cage.AddComponent<MeshRenderer>();
		c.cage.AddComponent<AudioSource>();
		Obj("cageBack", c.cage.transform).AddComponent<SetPosition>();
		Transform walls = Obj("walls", c.cage.transform, 0f, 0f, 0f, "wl").transform;
		c.lWall = Obj("lWall", walls, -1.9f);
		c.rWall = Obj("rWall", walls, 1.93f);
		c.tWall = Obj("tWall", walls, 0f, 2.98f);
		Transform cage = c.cage.transform;
		// Control stores only the ball's body, not its Lurch script.
		c.ball = Ball("ball", cage, 0f, 0f, null).rigidbody;
		PortalObj("portal", cage, 0.9f, 0.8f, null);
		MeatBlock("meat", cage, -0.9f, 0.8f);
		WoodBlock("wood", cage, -0.9f, -0.1f, null);
		SpringObj("spring", cage, 0.9f, -0.1f);
		Vortexes("vortex1", "vortex2", cage, -0.9f);
		Sucker("bloodsucker", cage, 0f, 1f);
		Saw("saw", cage, 0f, -0.9f);
		Transform grass = Obj("grass", null, 0f, -1.2f, 2f, "grass").transform;
		for (int i = 1; i <= 3; i++) Fill(Obj("blade" + i, grass, i * 0.6f - 1.2f).AddComponent<Grass>());
		// Off to the side, out of reach of the cage's contents and of the risen monster.
		Zone("e2", null, -1.75f, -0.6f, 3f);
		// The monster sits below the cage at depth 1.927, outside the cage and tagged g by
		// MonsterObj.
		MonsterObj(null, 0f, -3.2f, 1.927f, grass, null);
		Clouds(2.2f);
		// Both panels are prefabs, so they take part in no name clash with each other or with the
		// scene.
		c.winMenu = Panel(true);
		c.loseMenu = Panel(false);
		c.pauseMenu = Obj("pauseMenu", null, 2.03f, -1.44f, -15f);
		Transform pause = Button("pauseButton", -0.7f, 1f, "p", c.pauseMenu.transform);
		// The play icon starts fully transparent, while paBu is the pause sprite the script holds.
		Obj("playIcon", pause).AddComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		c.paBu = Obj("paBu", pause).AddComponent<tk2dSprite>();
		Button("retryButton", 0f, 0.3f, "r", c.pauseMenu.transform);
		Button("menuButton", 0f, -0.4f, "m", c.pauseMenu.transform);
		Transform panel = Obj("scorePanel", null, -1.24f, 3.37f, -15f).transform;
		c.scoreIndicator = Obj("scoreIndicator", panel).AddComponent<TextMesh>();
		c.scoreIndicator.gameObject.AddComponent<TextColor>();
		GameObject timer = Obj("timer", panel, -0.5f);
		timer.AddComponent<tk2dAnimatedSprite>();
		timer.AddComponent<TimerAnimationPlay>();
		ReallySimpleParticleSpawner spawner = Obj("spawner", null, 0f, 3f, 8f).AddComponent<ReallySimpleParticleSpawner>();
		spawner.poolName = "GameStuff";
		// Each sparkle despawns itself after 2.5 s. The spawner takes it from the GameStuff pool
		// on GS.
		spawner.prefab = Prefab(() => With(Obj("sparkle"), go => {
			go.AddComponent<ParticleSystem>();
			go.AddComponent<Despawn>().waitTime = 2.5f;
		})).GetComponent<ParticleSystem>();
		// Fill comes last, so only fields not set above get blank child objects.
		Fill(c);
	}

	static void Tutorial() {
		global::Tutorial t = Cam(3f).gameObject.AddComponent<global::Tutorial>();
		t.p1 = true;
		Obj("LevelPool").AddComponent<SpawnPool>().poolName = "LevelPool";
		t.menuT = Button("menuT", -1.3f, 2.5f);
		t.menuCol = t.menuT.collider;
		t.playT = Button("playT", 3f, -2.3f);
		t.playCol = t.playT.collider;
		t.playText = Obj("playText", null, 3f, -2.8f).transform;
		t.scrollable = Obj("scrollable", null, 0f, -13f).transform;
		t.startT = Obj("startT", t.scrollable, 0f, 13f).transform;
		t.startCol = Button("startCol", 0f, -0.5f, null, t.startT);
		t.grass = Obj("grass", null, 0f, -2.5f, 2f, "grass").transform;
		// Page p sits at y -pages[p-1] under scrollable, which itself sits at y -13. Page 1 is at
		// 1.53 and page 8 at -66.86 within it.
		float[] pages = { -1.53f, 8.42f, 18.35f, 28.22f, 36.35f, 46.22f, 56.8f, 66.86f };
		// The array is sized 9 so pages index it 1 to 8 directly; index 0 stays empty.
		Transform[] cages = new Transform[9];
		// Page 8 first: its ball is the one the monster finds by tag.
		foreach (int p in new[] { 8, 1, 2, 3, 4, 5, 6, 7 }) {
			Transform page = Obj("page" + p, t.scrollable, 0f, -pages[p - 1], 3f).transform;
			cages[p] = Obj("p" + p + "Cage", page).transform;
			// Each cage is set on the field p1Cage to p8Cage by name.
			t.GetType().GetField("p" + p + "Cage").SetValue(t, cages[p]);
			Lurch ball = Ball("ball" + p, cages[p], -0.8f, 0f, t);
			if (p == 8) {
				Zone("e2", page, 0f, -1f, 0f);
				MonsterObj(Obj("monsterHolder", page, 0f, 6f).transform, 0f, 0f, 0f, t.grass, t);
			} else if (p == 2) {
				// Sucker leaves l out of Fill, so it gets no blank body; here it is set to this
				// page's ball.
				With(Sucker("bloodsucker2", cages[p], 0.8f, 0f), s => { s.isTutorial = true; s.tutorialScript = t; s.l = ball.rigidbody; });
			} else if (p == 3) {
				ball.tutMode = 2;
				Saw("saw3", cages[p], 0.8f, 0f);
			} else {
				Portal portal = PortalObj("portal" + p, cages[p], 0.8f, 0.8f, t);
				portal.glob = ball.rigidbody;
				// Only the portal on page 1 has tutStopTime set.
				portal.tutStopTime = p == 1;
				if (p == 4) MeatBlock("meat4", cages[p], 0.8f, -0.8f).isTutorial = true;
				if (p == 5) WoodBlock("wood5", cages[p], 0.8f, -0.8f, ball);
				if (p == 6) SpringObj("spring6", cages[p], 0.8f, -0.8f);
				if (p == 7) Vortexes("vortex7a", "vortex7b", cages[p], -0.8f);
			}
		}
		// The page 1 time text sits above the page 1 cage.
		t.p1Time = Obj("p1Time", cages[1], 0f, 1.2f).AddComponent<TextMesh>();
		Fill(t);
	}

	static void EndScreen() {
		global::EndScreen e = Cam(3f).gameObject.AddComponent<global::EndScreen>();
		e._rate = Obj("rate").AddComponent<RateAppCheck>();
		e.play = Button("play", 0f, -2f, "p");
		Transform grass = Obj("grass", null, 0f, -2.5f, 2f, "grass").transform;
		// Passing true sets endScreen on the monster and on each of its eyes.
		e._monster = MonsterObj(null, 0f, -4.6f, 2f, grass, null, true);
		e._lurch = Body("_lurch", -1f);
		e._lurchBitch = Body("_lurchBitch", 1f);
		// LurkEndScreen goes on the first body and links the second body and the EndScreen script.
		LurkEndScreen lurk = e._lurch.gameObject.AddComponent<LurkEndScreen>();
		lurk._lurkBitch = e._lurchBitch.transform;
		lurk._endScreen = e;
		Fill(lurk);
		Fill(e);
	}

	/// <summary>
	/// A kinematic body with a collider and a clip named after the object. Both end-screen bodies
	/// are built this way at x -1 and 1.
	/// </summary>
	static Rigidbody Body(string name, float x) {
		GameObject go = Obj(name, null, x, 1f, 0f, null, 0.5f);
		go.AddComponent<AudioSource>().clip = Clip(name);
		Hit(go);
		Rigidbody r = go.AddComponent<Rigidbody>();
		r.isKinematic = true;
		return r;
	}

	static void RateMe() {
		Cam(3f);
		Obj("rateMe").AddComponent<RateMePluginExample>();
	}

	static void Tk2dDemo() {
		Cam(3f);
		Obj("spinner").AddComponent<tk2dDemoButtonController>();
		Obj("reload").AddComponent<tk2dDemoReloadController>();
	}

	static void Thinkscroller() {
		Cam(3f);
		Obj("parallax").AddComponent<Parallax>();
		// The background scrolls at 0.2 and the planet at 0.5. The cloud layer keeps its default
		// factor.
		Obj("background", null, 0f, 0f, 10f).AddComponent<_ScrollLayer>().speedFactor = 0.2f;
		Obj("planet", null, 1f, 1f, 5f).AddComponent<PlanetMovement>().GetComponent<ScrollLayer>().speedFactor = 0.5f;
		GameObject cloud = Obj("cloud", null, -1f, 1f, 4f);
		cloud.AddComponent<CloudMovement>();
		cloud.AddComponent<_ScrollLayer>();
		Obj("scroller").AddComponent<ConstantScroll>();
		Obj("mover").AddComponent<ScrollWithTransform>();
		Obj("slider").AddComponent<ScrollSpeedSlider>();
	}

	// Parts shared by the scenes.

	static void Clouds(float y) {
		Transform clouds = Obj("clouds", null, 0f, y, 8f, "cl").transform;
		// The clouds sit at x -3.3, -1.0 and 1.3 under a parent tagged cl.
		for (int i = 1; i <= 3; i++) Obj("cloud" + i, clouds, i * 2.3f - 5.6f).AddComponent<global::Clouds>();
	}

	static GameObject Leaf() {
		// Each call builds a new leaf prefab rather than reusing one.
		return Prefab(() => With(Obj("leaf"), go => {
			go.AddComponent<tk2dSprite>();
			go.AddComponent<Leaves>();
		}));
	}

	static GameObject Splat(string name, bool fades) {
		// The splat and its drop child both animate. Only splats built with fades set get
		// FadeSplats.
		return Prefab(() => With(Obj(name), go => {
			go.AddComponent<tk2dAnimatedSprite>();
			Obj("drop", go.transform).AddComponent<tk2dAnimatedSprite>();
			if (fades) go.AddComponent<FadeSplats>();
		}));
	}

	static GameObject Meat() {
		// A small meat piece tagged mT with a body, a collider and an ExplosionForce marked as
		// meat.
		return Prefab(() => With(Obj("meatPiece", null, 0f, 0f, 0f, "mT", 0.2f), go => {
			go.AddComponent<tk2dSprite>();
			go.AddComponent<Rigidbody>();
			go.AddComponent<ExplosionForce>().isMeat = true;
			Hit(go);
			Obj("drips", go.transform).AddComponent<ParticleSystem>();
		}));
	}

	static Transform Smoke() {
		return Prefab(() => With(Obj("smokePuff"), go => {
			Obj("smoke", go.transform).AddComponent<ParticleSystem>();
			Obj("puff", go.transform).AddComponent<ParticleSystem>();
		})).transform;
	}

	// The win panel, or the lose panel, which has no next label.
	static GameObject Panel(bool win) {
		// Inside Prefab, names are not made unique, so both panels have children named quit and
		// retry.
		return Prefab(() => {
			GameObject go = Obj(win ? "winMenu" : "loseMenu");
			WinLoseMenu w = go.AddComponent<WinLoseMenu>();
			w.scoreT = Obj("scoreT", go.transform, 0f, 0.8f).transform;
			w.score = Obj("score", w.scoreT).AddComponent<TextMesh>();
			w.scoreField = Obj("scoreField", w.scoreT, 0f, 0.4f).AddComponent<TextMesh>();
			w.quit = Label("quit", go, -1.1f, -0.6f);
			w.retry = Label("retry", go, 0f, -0.6f);
			w.quitT = w.quit.transform;
			w.retryT = w.retry.transform;
			if (win) {
				w.next = Label("next", go, 1.1f, -0.6f);
				w.nextT = w.next.transform;
				w.fb = Label("fb", go, -0.6f, -1.8f).transform;
				w.tw = Label("tw", go, 0.6f, -1.8f).transform;
			}
			w.isLose = !win;
			// next is skipped so the lose panel keeps a null next instead of a blank label.
			return Fill(w, "next").gameObject;
		});
	}

	static TextMesh Label(string name, GameObject panel, float x, float y) {
		GameObject go = Obj(name, panel.transform, x, y);
		Hit(go);
		return go.AddComponent<TextMesh>();
	}

	static Lurch Ball(string name, Transform cage, float x, float y, global::Tutorial tutorial) {
		GameObject go = Obj(name, cage, x, y, 0f, "b", 0.5f);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<AudioSource>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		Lurch l = go.AddComponent<Lurch>();
		// The capsule is the ball's only collider and is the one stored in col.
		l.col = go.AddComponent<CapsuleCollider>();
		l.isTutorial = tutorial != null;
		l.tutorialScript = tutorial;
		l.spikes = Obj("spikes", go.transform).AddComponent<tk2dSprite>().transform;
		GameObject eyes = Obj("eyes", go.transform);
		eyes.AddComponent<tk2dAnimatedSprite>();
		// The eyes' body is stored in the field eyes, not its animated sprite.
		l.eyes = eyes.AddComponent<Rigidbody>();
		l.smokePuff = Smoke();
		l.woodParts = Prefab(() => With(Obj("woodParts"), w => {
			w.AddComponent<Rigidbody>();
			w.AddComponent<ExplosionForce>();
		}));
		// Fields s1 to s28 share one fading splat prefab, and lS1 and lS2 share one non-fading
		// prefab. Every ball builds its own prefabs.
		Set(l, "s", 1, 28, Splat("splat", true));
		Set(l, "lS", 1, 2, Splat("bigSplat", false));
		return Fill(l);
	}

	static Portal PortalObj(string name, Transform parent, float x, float y, global::Tutorial tutorial) {
		GameObject go = Obj(name, parent, x, y, 0f, null, 0.3f);
		go.AddComponent<AudioSource>();
		// Both the portal and its suck child have trigger colliders rather than solid ones.
		Hit(go, true);
		Portal p = go.AddComponent<Portal>();
		p.isTutorial = tutorial != null;
		p.tutorialScript = tutorial;
		p.swirl = Obj("swirl", go.transform).AddComponent<tk2dSprite>().transform;
		p.swirl2 = Obj("swirl2", go.transform).AddComponent<tk2dSprite>().transform;
		p.swirl3 = Obj("swirl3", go.transform).AddComponent<tk2dSprite>().transform;
		p.smokePuff = Smoke();
		GameObject suck = Obj("suck", go.transform);
		suck.AddComponent<ParticleSystem>();
		suck.AddComponent<Suck>();
		Hit(suck, true);
		return Fill(p);
	}

	static Meaty MeatBlock(string name, Transform cage, float x, float y) {
		GameObject go = Obj(name, cage, x, y, 0f, "mE", 0.3f);
		go.AddComponent<tk2dSprite>();
		Hit(go);
		Meaty m = go.AddComponent<Meaty>();
		// Fields m1 to m5 share one meat prefab made for this block.
		Set(m, "m", 1, 5, Meat());
		m.splat = Splat("meatSplat", false).transform;
		return Fill(m);
	}

	static void WoodBlock(string name, Transform cage, float x, float y, Lurch tutorialBall) {
		// The collider and Wood go on the plank child tagged c; the outer object only places and
		// scales it.
		GameObject plank = Obj("plank", Obj(name, cage, x, y, 0f, null, 0.3f).transform, 0f, 0f, 0f, "c");
		Hit(plank);
		Wood w = plank.AddComponent<Wood>();
		w.isTutorial = tutorialBall != null;
		w.lurch = tutorialBall;
		Fill(w);
	}

	static void SpringObj(string name, Transform cage, float x, float y) {
		GameObject go = Obj(name, cage, x, y, 0f, null, 0.3f);
		go.AddComponent<AudioSource>();
		Hit(go, true);
		Fill(go.AddComponent<Spring>());
	}

	static void Vortexes(string a, string b, Transform cage, float y) {
		// The pair sits at x -0.9 and 0.9 on the same y, each pointing at the other.
		Vortex one = VortexObj(a, cage, -0.9f, y), two = VortexObj(b, cage, 0.9f, y);
		one.otherVortex = two.gameObject;
		two.otherVortex = one.gameObject;
	}

	static Vortex VortexObj(string name, Transform cage, float x, float y) {
		GameObject go = Obj(name, cage, x, y, 0f, null, 0.3f);
		go.AddComponent<AudioSource>();
		Hit(go, true);
		// otherVortex is skipped so Fill makes no blank child before Vortexes links the pair.
		return Fill(go.AddComponent<Vortex>(), "otherVortex");
	}

	static Bloodsuckers Sucker(string name, Transform parent, float x, float y) {
		GameObject go = Obj(name, parent, x, y, 0f, null, 0.3f);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<AudioSource>();
		Hit(go);
		Bloodsuckers b = go.AddComponent<Bloodsuckers>();
		// Only fields s9 to s16 are set, all to one splat prefab.
		Set(b, "s", 9, 16, Splat("suckSplat", false));
		return Fill(b, "l");
	}

	static void Saw(string name, Transform cage, float x, float y) {
		// The saw has a tag, a sound source and a solid collider, but no script.
		GameObject go = Obj(name, cage, x, y, 0f, "bl", 0.3f);
		go.AddComponent<AudioSource>();
		Hit(go);
	}

	static void Zone(string name, Transform parent, float x, float y, float z) {
		// A trigger tagged e2 with no script.
		GameObject go = Obj(name, parent, x, y, z, "e2", 0.5f);
		Hit(go, true);
	}

	// The monster with its legs, eyes and feelers; tagged g.
	static Monster MonsterObj(Transform parent, float x, float y, float z, Transform grass, global::Tutorial tutorial, bool endScreen = false) {
		GameObject go = Obj("monster", parent, x, y, z, "g");
		go.AddComponent<AudioSource>();
		Hit(go, true);
		Monster m = go.AddComponent<Monster>();
		m.endScreen = endScreen;
		m.isTutorial = tutorial != null;
		m.tutorial = tutorial;
		m.grass = grass;
		m.uT = Obj("uT", go.transform, 0f, 0.8f).transform;
		m.uT.gameObject.AddComponent<AudioSource>();
		for (int i = 1; i <= 14; i++) {
			// Leg x runs from -0.65 for leg 1 to 0.65 for leg 14, each limited to ±20 degrees.
			// Each leg is set on _leg1 to _leg14 by name.
			GrunzelLegSegment leg = Obj("leg" + i, go.transform, i * 0.1f - 0.75f, -0.3f).AddComponent<GrunzelLegSegment>();
			leg._monster = m;
			leg.minRot = -20f;
			leg.maxRot = 20f;
			m.GetType().GetField("_leg" + i).SetValue(m, leg);
		}
		// Index 0 stays empty, so eyes 1 to 7 match the fields p1 to p7.
		Eyes[] eyes = new Eyes[8];
		for (int i = 1; i <= 7; i++) {
			eyes[i] = Obj("p" + i, go.transform, i * 0.2f - 0.8f, 0.4f).AddComponent<Eyes>();
			eyes[i].endScreen = endScreen;
			m.GetType().GetField("p" + i).SetValue(m, eyes[i]);
		}
		// Eye 1 is the one marked isS1 and holds eyes 2 to 4.
		eyes[1].isS1 = true;
		eyes[1].s2 = eyes[2];
		eyes[1].s3 = eyes[3];
		eyes[1].s4 = eyes[4];
		// Fill runs only after the links, so s2 to s4 keep the real eyes.
		for (int i = 1; i <= 7; i++) Fill(eyes[i], "_lurch", "target");
		m._left = Feeler("leftFeeler", go.transform, -0.6f);
		m._right = Feeler("rightFeeler", go.transform, 0.6f);
		Set(m, "m", 1, 5, Meat());
		// tutorial is skipped so it stays null outside the tutorial instead of becoming a blank
		// object.
		return Fill(m, "tutorial");
	}

	static FrontFeeler Feeler(string name, Transform monster, float x) {
		Transform root = Obj(name, monster, x, 0.6f).transform;
		FrontFeeler f = Obj(name + "1", root).AddComponent<FrontFeeler>();
		f._start = true;
		f._parent = root;
		// The sign of x picks the side. The left feeler at x -0.6 gets -30 degrees at its root and
		// -10 on each child.
		f._outAngle = 30f * Math.Sign(x);
		f.upPoint = 0.5f;
		f.downPoint = -1f;
		Transform at = f.transform;
		// Segments 2 to 4 are chained, each 0.3 above the one before, and stored in _child1 to
		// _child3 of the root segment only.
		for (int i = 2; i <= 4; i++) {
			FrontFeeler child = Obj(name + i, at, 0f, 0.3f).AddComponent<FrontFeeler>();
			child._outAngle = 10f * Math.Sign(x);
			f.GetType().GetField("_child" + (i - 1)).SetValue(f, child);
			at = child.transform;
		}
		return Fill(f);
	}
}
