/*
 * Drives the player through one scenario per job, each from a fresh prefs file, and checks the
 * text lines it prints: scene loads, pref dumps, url and rate lines, and show lines carrying an
 * object's position, angles, scale, velocity and fields such as active, playing, clip, text and
 * alpha. Each step list names a starting scene and then wait, tap, click, move, send and show
 * commands, and Play's helpers pick the wanted lines back out.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Play;

// One test a job of ../shared/jobs.md, run from the player as a person would.
public class JobTests
{
	/// <summary>
	/// Every level scenario below starts in this scene; the same name with highScore or oldScore
	/// appended is the pref key that Pref reads.
	/// </summary>
	const string Level = "Act 1 1";

	/// <summary>
	/// Case one starts from an empty prefs file, so TimesOpened becomes 1 and FreePass is seeded
	/// with 3; case two already holds both, so TimesOpened goes from 4 to 5 and FreePass stays 1,
	/// showing the seed is written only when the key is missing.
	/// </summary>
	[Theory]
	[InlineData("", "1", "3")]
	[InlineData("int TimesOpened = 4\nint FreePass = 1", "5", "1")]
	public void StartCountsTheLaunchSeedsFreePassOnceAndQuitsWhileNotGenuine(string prefs, string opened, string freePass) {
		List<string> lines = Run(prefs);
		// With no steps, Splash is the only scene named, so nothing else loads before the quit
		// line; a quit is expected in both cases because Application.genuine is always false.
		Assert.Equal(new[] { "Splash", "Splash" }, Scenes(lines));
		Assert.Contains("quit", lines);
		Assert.Equal(opened, Pref(lines, "TimesOpened"));
		Assert.Equal(freePass, Pref(lines, "FreePass"));
	}

	[Fact]
	public void HeadphonesStartTheMusicThenLoadTheMainMenu() {
		// The bgm show at 3 seconds expects the music not yet playing and the one 1.5 seconds
		// later expects it playing, so the start falls between those two times.
		List<string> lines = Run("", "Headphones", "wait", "3", "show", "bgm", "wait", "1.5", "show", "bgm");
		Assert.Equal("False", Word(Show(lines, "bgm"), "playing"));
		Assert.Equal("True", Word(Show(lines, "bgm", 1), "playing"));
		Assert.Equal("MainMenu", Last(lines));
	}

	[Fact]
	public void MusicPlaysTheStoredTrackFadesInTheAmbienceAndMovesOnWhenATrackEnds() {
		// A stored M of 3 is expected to play clip bg4; 2.5 seconds later the same source is
		// expected on bg5, the next track.
		List<string> lines = Run("int M = 3", "Headphones", "wait", "4.5", "show", "bgm", "show", "ambience", "wait", "2.5", "show", "bgm");
		Assert.Equal("bg4", Word(Show(lines, "bgm"), "clip"));
		Assert.Equal("True", Word(Show(lines, "ambience"), "playing"));
		Assert.Equal("bg5", Word(Show(lines, "bgm", 1), "clip"));
		Assert.Equal("True", Word(Show(lines, "bgm", 1), "playing"));
	}

	[Fact]
	public void MainMenuButtonsOpenTheStoreFlipTheMusicPushTaggedBodiesAndLoadCredits() {
		// The tap at 100,100 names no target; the assertions only need some body on the hanging
		// object to have gained speed.
		List<string> lines = Run("", "MainMenu", "wait", "1", "click", "moreGames", "click", "music", "wait", "1", "show", "musicText",
			"tap", "100", "100", "show", "hanging", "click", "credits", "wait", "2");
		Assert.Contains(lines, l => l.StartsWith("url market://search?q="));
		Assert.Equal("off", Word(Show(lines, "musicText"), "text"));
		Assert.Equal("2", Pref(lines, "GameMusic"));
		// The sum of squared components is zero only when the whole velocity is zero, so any push
		// passes.
		Assert.NotEqual(0f, Vec(Show(lines, "hanging"), "velocity").Sum(v => v * v));
		Assert.Equal("Credits", Last(lines));
	}

	[Fact]
	public void SettingsFlipTheMusicAndThePurchaseSettingThenReturnToTheMenu() {
		List<string> lines = Run("", "Settings", "wait", "1", "click", "gameMusic", "click", "iap", "click", "menuT", "wait", "2");
		Assert.Equal("2", Pref(lines, "GameMusic"));
		Assert.Equal("1", Pref(lines, "IAPon"));
		Assert.Equal("MainMenu", Last(lines));
	}

	[Fact]
	public void CreditsOpenTheirPagesAndReturnToTheMenu() {
		// The website and more-games colliders each print one url line, so exactly two are
		// expected.
		List<string> lines = Run("", "Credits", "wait", "1", "click", "_websiteCollider", "click", "_moreGamesCollider", "click", "_menuCollider", "wait", "2");
		Assert.Equal(2, lines.Count(l => l.StartsWith("url ")));
		Assert.Equal("MainMenu", Last(lines));
	}

	[Fact]
	public void LevelSelectShowsScoresAndStarsAndLoadsAnUnlockedLevel() {
		// An old score of 12000 passes the 11000 mark but not 15000, so star2 is expected opaque
		// and star3 clear; clicking act1-2 then loads Act 1 2.
		List<string> lines = Run("float Act 1 1oldScore = 12000", "LevSelect", "wait", "2", "show", "act1-1.star2", "show", "act1-1.star3", "click", "act1-2", "wait", "2");
		Assert.Equal("1.00", Word(Show(lines, "act1-1.star2"), "alpha"));
		Assert.Equal("0.00", Word(Show(lines, "act1-1.star3"), "alpha"));
		Assert.Equal("Act 1 2", Last(lines));
	}

	[Fact]
	public void ATapTurnsTheCageAndStartsTheTimer() {
		List<string> lines = Run("", Level, "wait", "2", "tap", "40", "480", "wait", "1", "show", "cage", "show", "scoreIndicator");
		// A tap at x 40, on the left half of the default 640-wide screen, turns the cage one
		// 45-degree step; the z angle is compared at zero decimal places.
		Assert.Equal(45f, Vec(Show(lines, "cage"), "angles")[2], 0);
		// One second after the tap the timer, which starts at 15.0, is expected near 14.
		Assert.InRange(Num(Word(Show(lines, "scoreIndicator"), "text")), 13.5f, 14.5f);
	}

	[Fact]
	public void WinningStoresTheScoreAndNextLoadsTheNextLevel() {
		List<string> lines = Run("", Level, "wait", "2", "tap", "40", "480", "move", "ball", "portal", "wait", "3", "show", "scoreIndicator", "click", "next", "wait", "2");
		float left = Num(Word(Show(lines, "scoreIndicator"), "text"));
		// The score is the seconds left times 1200; the shown time has one decimal, so it can be
		// off by up to 0.05 seconds, or 60 points, hence the tolerance of 61.
		Assert.Equal(left * 1200f, Num(Pref(lines, Level + "highScore")), 61f);
		Assert.Equal("Act 1 2", Last(lines));
	}

	[Fact]
	public void TheSawShowsTheLosePanelAndRetryReloads() {
		List<string> lines = Run("", Level, "wait", "2", "tap", "40", "480", "move", "ball", "saw", "wait", "3", "show", "scoreField", "click", "retry", "wait", "2");
		// The message is one of three, so any of them passes.
		Assert.Matches("text (Try again!|Keep Trying!|You lose!)$", Show(lines, "scoreField"));
		// Three Level scene lines and no other scene show that retry reloaded the same level.
		Assert.Equal(new[] { Level, Level, Level }, Scenes(lines));
		// Text takes the last scoreIndicator line, which after the retry belongs to the reloaded
		// level and so reads the fresh 15.0.
		Assert.Equal("15.0", Text(lines, "scoreIndicator"));
	}

	[Fact]
	public void TheMeatBlockAddsTimeBurstsAndSetsTheLegsEating() {
		// The meat is expected to add about four seconds: one second after a tap the timer would
		// be near 14, and here it must lie between 17.5 and 18.5.
		List<string> lines = Run("", Level, "wait", "2", "tap", "40", "480", "move", "ball", "meat", "wait", "1", "show", "meat",
			"show", "meatPiece(Clone)", "show", "scoreIndicator", "wait", "1", "show", "uT");
		Assert.Equal("False", Word(Show(lines, "meat"), "active"));
		Assert.Equal("True", Word(Show(lines, "meatPiece(Clone)"), "active"));
		Assert.InRange(Num(Word(Show(lines, "scoreIndicator"), "text")), 17.5f, 18.5f);
		// Any numbered screech clip passes, as long as uT reports it playing.
		Assert.Matches("clip screech\\d playing True", Show(lines, "uT"));
	}

	[Fact]
	public void SustainedContactBreaksTheWoodBlock() {
		// No tap is made, so the wood breaks from contact alone: still active after 0.5 seconds of
		// contact, inactive after 1.5, with its parts spawned.
		List<string> lines = Run("", Level, "wait", "2", "move", "ball", "wood", "wait", "0.5", "show", "wood", "wait", "1", "show", "wood", "show", "woodParts(Clone)");
		Assert.Equal("True", Word(Show(lines, "wood"), "active"));
		Assert.Equal("False", Word(Show(lines, "wood", 1), "active"));
		Assert.Equal("True", Word(Show(lines, "woodParts(Clone)"), "active"));
	}

	[Fact]
	public void TheSpringSnapsTheBallToItsPointAndLaunchesItAlongItsUpAxis() {
		// After 0.1 seconds the ball is expected at the spring's x with an exact velocity of 10
		// straight up.
		List<string> lines = Run("", Level, "wait", "2", "move", "ball", "spring", "wait", "0.1", "show", "ball", "show", "spring");
		Assert.Equal(new[] { 0f, 10f, 0f }, Vec(Show(lines, "ball"), "velocity"));
		Assert.Equal(Vec(Show(lines, "spring"), "position")[0], Vec(Show(lines, "ball"), "position")[0]);
	}

	[Fact]
	public void TheBallShrinksIntoOneVortexAndGrowsOutOfTheOther() {
		// One second after touching vortex1 the ball is expected at vortex2's x and at scale 0.8,
		// compared to two decimals.
		List<string> lines = Run("", Level, "wait", "2", "move", "ball", "vortex1", "wait", "1", "show", "ball", "show", "vortex2");
		Assert.Equal(Vec(Show(lines, "vortex2"), "position")[0], Vec(Show(lines, "ball"), "position")[0]);
		Assert.Equal(0.8f, Vec(Show(lines, "ball"), "scale")[0], 2);
	}

	[Fact]
	public void TheMonsterRisesAtTheZoneEatsTheBallAndMeatSendsTheCageBackUp() {
		// Checked in order: entering e2 lowers the cage to between 1 and 1.2, brings the clouds
		// below 0 and the monster above -2; feeding the monster the spawned meat piece lifts the
		// cage above 1.6; the ball moved onto the monster then brings up the lose panel.
		List<string> lines = Run("", Level, "wait", "2", "tap", "40", "480", "move", "ball", "e2", "wait", "1", "show", "cage", "show", "clouds", "show", "monster",
			"move", "ball", "meat", "wait", "4", "move", "meatPiece(Clone)", "monster", "wait", "4.5", "show", "cage", "move", "ball", "monster", "wait", "4", "show", "scoreField");
		Assert.InRange(Vec(Show(lines, "cage"), "position")[1], 1f, 1.2f);
		Assert.True(Vec(Show(lines, "clouds"), "position")[1] < 0f);
		Assert.True(Vec(Show(lines, "monster"), "position")[1] > -2f);
		Assert.True(Vec(Show(lines, "cage", 1), "position")[1] > 1.6f);
		Assert.Equal("True", Word(Show(lines, "scoreField"), "active"));
	}

	[Fact]
	public void SceneryDriftsFallsSpawnsAndIsClearedOnASceneChange() {
		// Tut is 1, so play goes to LevSelect, and after that scene change the leaf is expected
		// inactive; cloud1's second x is compared to one decimal.
		List<string> lines = Run("int Tut = 1", "MainMenu", "wait", "1", "show", "cloud1", "show", "leaf(Clone)", "wait", "1.1", "show", "cloud1", "show", "leaf(Clone)",
			"click", "play", "wait", "2", "show", "leaf(Clone)");
		Assert.Equal(3.3f, Vec(Show(lines, "cloud1", 1), "position")[0], 1);
		Assert.True(Vec(Show(lines, "leaf(Clone)", 1), "position")[1] < Vec(Show(lines, "leaf(Clone)"), "position")[1]);
		Assert.Equal("False", Word(Show(lines, "leaf(Clone)", 2), "active"));
		// The sparkle is expected active at 1.1 seconds, inactive at 2.8 and still inactive at
		// 5.8.
		lines = Run("", Level, "wait", "1.1", "show", "sparkle(Clone)", "wait", "1.7", "show", "sparkle(Clone)", "wait", "3", "show", "sparkle(Clone)");
		Assert.Equal("True", Word(Show(lines, "sparkle(Clone)"), "active"));
		Assert.Equal("False", Word(Show(lines, "sparkle(Clone)", 1), "active"));
		Assert.Equal("False", Word(Show(lines, "sparkle(Clone)", 2), "active"));
		// Pooled leaves come back as big or mini ones; a big one keeps its own colour.
		Run("", "MainMenu", "wait", "30");
		// FindObjectsOfType runs after Run has returned and reads the objects the 30-second menu
		// run left behind; only sprites with a Leaves component and an x scale of 1 are checked.
		Assert.All(((tk2dSprite[])UnityEngine.Object.FindObjectsOfType(typeof(tk2dSprite))).Where(s => s.GetComponent<Leaves>() && s.scale.x == 1f), s => Assert.Equal(1f, s.color.r));
	}

	[Fact]
	public void TheTutorialStartsWithALoopingTimerAndMovesOnWhenTheBallReachesThePortal() {
		// p1Time is expected between 13 and 15 after 17 seconds, more time than has passed since
		// the start, so the timer must have started over; scrollable above 0 shows the page moved
		// on after portal1.
		List<string> lines = Run("", "Tutorial", "wait", "1", "click", "startCol", "wait", "17", "show", "p1Time", "move", "ball1", "portal1", "wait", "3", "show", "scrollable", "click", "menuT", "wait", "2");
		Assert.InRange(Num(Word(Show(lines, "p1Time"), "text")), 13f, 15f);
		Assert.True(Vec(Show(lines, "scrollable"), "position")[1] > 0f);
		Assert.Equal("MainMenu", Last(lines));
	}

	[Fact]
	public void TheEndScreenShowsHeartsThenThePlayButtonAndTheRatingDialog() {
		// _lurch is moved onto _lurchBitch at 6 seconds and expected playing 0.2 seconds later; a
		// rate line must appear, and play leads to Credits.
		List<string> lines = Run("", "EndScreen", "wait", "6", "move", "_lurch", "_lurchBitch", "wait", "0.2", "show", "_lurch", "wait", "2.5", "click", "play", "wait", "2");
		Assert.Equal("True", Word(Show(lines, "_lurch"), "playing"));
		Assert.Contains(lines, l => l.StartsWith("rate "));
		Assert.Equal("Credits", Last(lines));
	}

	[Fact]
	public void TheRatingExampleLogsEachAnswerAndRemindLaterHidesTheDialogForItsDelay() {
		// Three taps at 100,860 but two rate lines: the tap right after answering remind falls
		// inside the delay, while the one after 31 seconds brings the dialog back.
		List<string> lines = Run("", "RateMe", "wait", "0.5", "tap", "100", "860", "answer", "remind", "tap", "100", "860", "wait", "31", "tap", "100", "860", "answer", "cancel");
		Assert.Equal(2, lines.Count(l => l.StartsWith("rate ")));
		Assert.Contains("log RateMePluginExample - RemindMe button clicked", lines);
		Assert.Contains("log RateMePluginExample - Cancel button clicked", lines);
	}

	[Fact]
	public void TheToolkitDemoSpinsStopsAndReloads() {
		List<string> lines = Run("", "tk2dDemo", "send", "spinner", "SpinRight", "wait", "0.5", "send", "spinner", "StopSpinning", "wait", "0.5", "show", "spinner", "send", "reload", "Reload", "wait", "0.1");
		// Spinning right for 0.5 seconds and then stopping is expected to leave the y angle at 360
		// minus two radians in degrees, about 245.4, compared at zero decimals.
		Assert.Equal(360f - 2f * 180f / 3.14159f, Vec(Show(lines, "spinner"), "angles")[1], 0);
		// Three tk2dDemo scene lines show that Reload reloaded the same scene.
		Assert.Equal(new[] { "tk2dDemo", "tk2dDemo", "tk2dDemo" }, Scenes(lines));
	}

	[Fact]
	public void ParallaxLayersScrollByTheirFactorAndTheSliderSetsTheBaseSpeed() {
		// The tap at 310,940 lands 20 pixels below the top in GUI coordinates, because
		// GUI.PressedIn flips y against the default height of 960.
		List<string> lines = Run("", "Thinkscroller", "wait", "1", "show", "background", "tap", "310", "940", "wait", "1", "show", "background");
		Assert.Equal(0.2f, Vec(Show(lines, "background"), "position")[0], 2);
		// The background moves 0.2 in the first second; after the slider press it is expected to
		// move five times that in the next second, ending near 0.2 + 1.0 = 1.2.
		Assert.Equal(0.2f + 5f * 0.2f, Vec(Show(lines, "background", 1), "position")[0], 1);
	}
}
