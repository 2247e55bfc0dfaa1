/*
 * Checks the rules behind the jobs one branch at a time, mostly as theories whose cases sit on
 * either side of a threshold: music and purchase flags, the rating launch count, star and score
 * marks, unlocking, the cage's eight steps, the timer under pause and added time, track wrapping,
 * panel placement per screen size, world paging and the tutorial's pages. Start and Steps build
 * the step lists that each run replays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Play;

// The rules and branches that the jobs rest on.
public class RuleTests
{
	const string Level = "Act 1 1";
	/// <summary>
	/// Loads the level, waits 2 seconds and taps the left side once, which starts the timer.
	/// </summary>
	static readonly string[] Start = { Level, "wait", "2", "tap", "40", "480" };

	/// <summary>
	/// The extra steps are split on single spaces, so each test can write them as one string.
	/// </summary>
	static string[] Steps(string[] first, string steps) { return first.Concat(steps.Split(' ')).ToArray(); }

	/// <summary>
	/// With no GameMusic stored the label reads On, as with 1; a click flips 1 to 2 and 2 to 1, and
	/// the label then shows the new state in lower case.
	/// </summary>
	[Theory]
	[InlineData("MainMenu", "music", "musicText", "int GameMusic = 1", "On", "off", "2")]
	[InlineData("MainMenu", "music", "musicText", "int GameMusic = 2", "Off", "on", "1")]
	[InlineData("MainMenu", "music", "musicText", "", "On", "off", "2")]
	[InlineData("Settings", "gameMusic", "gameMusicText", "int GameMusic = 1", "On", "off", "2")]
	[InlineData("Settings", "gameMusic", "gameMusicText", "int GameMusic = 2", "Off", "on", "1")]
	[InlineData("Settings", "gameMusic", "gameMusicText", "", "On", "off", "2")]
	public void TheMusicLabelFollowsGameMusicAndTheButtonFlipsIt(string scene, string button, string label, string prefs, string shown, string flipped, string stored) {
		List<string> lines = Run(prefs, scene, "wait", "0.1", "show", label, "wait", "1.5", "click", button, "wait", "0.1");
		// Show takes the label's first show line, from before the click; Text takes its last text
		// line, from after it.
		Assert.EndsWith("text " + shown, Show(lines, label));
		Assert.Equal(flipped, Text(lines, label));
		Assert.Equal(stored, Pref(lines, "GameMusic"));
	}

	[Theory]
	[InlineData("int Tut = 1", "LevSelect")]
	[InlineData("int Tut = 0", "Tutorial")]
	public void PlayLoadsTheTutorialUntilItIsDone(string prefs, string scene) {
		// Tut of 1 sends play to LevSelect, Tut of 0 to Tutorial.
		Assert.Equal(scene, Last(Run(prefs, "MainMenu", "wait", "1", "click", "play", "wait", "2")));
	}

	[Theory]
	[InlineData("int TimesOpened = 6", false)]
	[InlineData("int TimesOpened = 7", true)]
	public void TheMenuAsksForARatingFromSevenLaunches(string prefs, bool asks) {
		// Six stored launches give no rate line; seven give one.
		Assert.Equal(asks, Run(prefs, "MainMenu", "wait", "0.5").Any(l => l.StartsWith("rate ")));
	}

	/// <summary>
	/// The label is the inverse of the stored value: IAPon 0 shows On and a click stores 1; IAPon 1
	/// shows Off and a click stores 0.
	/// </summary>
	[Theory]
	[InlineData("int IAPon = 0", "On", "1")]
	[InlineData("int IAPon = 1", "Off", "0")]
	public void ThePurchaseSettingIsStoredInverted(string prefs, string shown, string stored) {
		List<string> lines = Run(prefs, "Settings", "wait", "0.1", "show", "iapText", "wait", "1.5", "click", "iap");
		Assert.EndsWith("text " + shown, Show(lines, "iapText"));
		Assert.Equal(stored, Pref(lines, "IAPon"));
	}

	/// <summary>
	/// Counts the stars under a prefix whose alpha reads exactly 1.00; any other alpha counts as
	/// unlit.
	/// </summary>
	static int Stars(List<string> lines, string prefix) {
		return Enumerable.Range(1, 3).Count(i => Word(Show(lines, prefix + "star" + i), "alpha") == "1.00");
	}

	/// <summary>
	/// The scores sit one below the 7000 mark and exactly on each mark, so a star lights at the
	/// mark itself.
	/// </summary>
	[Theory]
	[InlineData(6999, 0)]
	[InlineData(7000, 1)]
	[InlineData(11000, 2)]
	[InlineData(15000, 3)]
	public void LevelButtonsShowAStarAt7000And11000And15000(int score, int stars) {
		List<string> lines = Run("float Act 1 1oldScore = " + score, "LevSelect", "wait", "0.5", "show", "act1-1.star1", "show", "act1-1.star2", "show", "act1-1.star3");
		Assert.Equal(stars, Stars(lines, "act1-1."));
	}

	[Theory]
	[InlineData("1", 3)]
	[InlineData("4.5", 2)]
	[InlineData("8", 1)]
	[InlineData("10.5", 0)]
	public void TheWinPanelShowsAStarAt7000And11000And15000(string wait, int stars) {
		// The timer starts at 15 on the tap and a win scores 1200 a second left, so waits of 1,
		// 4.5, 8 and 10.5 leave about 14, 10.5, 7 and 4.5 seconds, about 16800, 12600, 8400 and
		// 5400 points, for 3, 2, 1 and 0 stars.
		List<string> lines = Run("", Steps(Start, "wait " + wait + " move ball portal wait 4 show star1 show star2 show star3"));
		Assert.Equal(stars, Stars(lines, ""));
	}

	[Theory]
	[InlineData(20000f, false)]
	[InlineData(1000f, true)]
	public void AWinStoresAHighScoreOnlyAboveTheOldScore(float old, bool stored) {
		// A win right after the tap scores about 15 × 1200 = 18000, below an old score of 20000
		// but above 1000.
		List<string> lines = Run("float Act 1 1oldScore = " + old, Steps(Start, "move ball portal wait 2"));
		Assert.Equal(stored, Pref(lines, Level + "highScore") != null);
	}

	[Fact]
	public void AHighScoreBecomesTheOldScoreWithItsStarsAndUnlocksTheNextLevel() {
		// The pending highScore of 11500 is expected to move to oldScore and vanish, to hide
		// act1-2's x and to light two stars, since 11500 lies between 11000 and 15000.
		List<string> lines = Run("float Act 1 1highScore = 11500", "LevSelect", "wait", "0.5", "show", "act1-2.x", "wait", "1.5", "show", "act1-1.star1", "show", "act1-1.star2", "show", "act1-1.star3");
		Assert.Equal("11500", Pref(lines, Level + "oldScore"));
		Assert.Null(Pref(lines, Level + "highScore"));
		Assert.Equal("False", Word(Show(lines, "act1-2.x"), "active"));
		Assert.Equal(2, Stars(lines, "act1-1."));
	}

	[Fact]
	public void ALockedLevelIgnoresTaps() {
		// Two LevSelect lines and no other scene: clicking act1-3, locked with empty prefs, loaded
		// nothing.
		List<string> lines = Run("", "LevSelect", "wait", "1", "click", "act1-3", "wait", "2");
		Assert.Equal(new[] { "LevSelect", "LevSelect" }, Scenes(lines));
	}

	[Theory]
	[InlineData("Act 2 20", "", "LevSelect")]
	[InlineData("Act 1 20", "float Act 2 20oldScore = 1", "LevSelect")]
	[InlineData("Act 3 20", "float Act 1 20oldScore = 1\nfloat Act 2 20highScore = 1", "EndScreen")]
	public void AnActsLastLevelLeadsToTheEndOnlyOnceAllThreeHaveAScore(string level, string prefs, string next) {
		// Each case wins an act's level 20, with the other acts' level 20 scores given in prefs;
		// only when all three acts have an oldScore or a highScore does next lead to EndScreen.
		List<string> lines = Run(prefs, level, "wait", "2", "tap", "40", "480", "move", "ball", "portal", "wait", "3", "click", "next", "wait", "2");
		Assert.Equal(next, Last(lines));
	}

	[Theory]
	[InlineData("move ball bloodsucker wait 4", "1")]
	[InlineData("wait 16", "00.0")]
	public void LosingShowsOneOfTheThreeMessages(string steps, string timeLeft) {
		// A bloodsucker loss four seconds after the tap leaves about 11 seconds, so the text
		// starts with 1; waiting 16 seconds runs the timer out to 00.0.
		List<string> lines = Run("", Steps(Start, steps));
		Assert.Contains(Text(lines, "scoreField"), new[] { "Try again!", "Keep Trying!", "You lose!" });
		Assert.StartsWith(timeLeft, Text(lines, "scoreIndicator"));
	}

	[Theory]
	[InlineData(8, 0, 0f)]
	[InlineData(0, 1, 315f)]
	[InlineData(0, 9, 315f)]
	[InlineData(2, 3, 315f)]
	public void TheCageTurnsThroughEightStepsBothWays(int left, int right, float angle) {
		// Left taps at x 40 and right taps at x 600 turn the cage 45 degrees each way, so one net
		// right tap gives 315; nine right taps also give 315, as eight steps make a full turn.
		string taps = string.Concat(Enumerable.Repeat("tap 40 480 ", left)) + string.Concat(Enumerable.Repeat("tap 600 480 ", right));
		List<string> lines = Run("", Steps(new[] { Level, "wait", "2" }, taps + "wait 2 show cage"));
		// Folds the difference into -180 to 180 so that 0 and 360 agree; an angle of 314.8 against
		// 315 gives (-0.2 + 540) % 360 - 180 = -0.2, off by 0.2.
		float off = Math.Abs(((Vec(Show(lines, "cage"), "angles")[2] - angle) % 360f + 540f) % 360f - 180f);
		Assert.True(off < 0.5f, "off by " + off);
	}

	[Fact]
	public void TimeAddedAfterTheTimerStoppedCountsInTheScore() {
		// Meat taken 0.04 seconds after reaching the portal still adds time, expected between 18
		// and 19 seconds and scored at 1200 a second within 61 points.
		List<string> lines = Run("", Steps(Start, "move ball portal wait 0.04 move ball meat wait 1.2 show scoreIndicator wait 2"));
		float left = Num(Word(Show(lines, "scoreIndicator"), "text"));
		Assert.InRange(left, 18f, 19f);
		Assert.Equal(left * 1200f, Num(Pref(lines, Level + "highScore")), 61f);
	}

	[Fact]
	public void PauseFreezesTheTimerAndSlidesTheMenuInUntilPressedAgain() {
		List<string> lines = Run("", Steps(Start, "wait 1 click pauseButton wait 1 show scoreIndicator show pauseMenu wait 2 show scoreIndicator click pauseButton wait 1 show scoreIndicator click pauseButton wait 0.1 click pauseButton wait 1 show scoreIndicator"));
		// The four texts are read one and three seconds into the pause, one second after resuming,
		// and one second after a quick pause and resume.
		string[] times = Enumerable.Range(0, 4).Select(i => Word(Show(lines, "scoreIndicator", i), "text")).ToArray();
		Assert.Equal(times[0], times[1]);
		Assert.True(Num(times[2]) < Num(times[1]));
		// A resume within the pause's quarter second keeps the timer running.
		Assert.InRange(Num(times[2]) - Num(times[3]), 1f, 1.3f);
		// pauseMenu's x while paused is compared to one decimal.
		Assert.Equal(1.12f, Vec(Show(lines, "pauseMenu"), "position")[0], 1);
	}

	[Fact]
	public void MusicWrapsFromTheEighthTrackToTheFirst() {
		// An M of 7 plays bg8 and stores 0, which as with M 3 playing bg4 means the first track
		// next.
		List<string> lines = Run("int M = 7", "Headphones", "show", "bgm");
		Assert.Equal("bg8", Word(Show(lines, "bgm"), "clip"));
		Assert.Equal("0", Pref(lines, "M"));
	}

	[Theory]
	[InlineData("600x800", -1.13f, 3f, 1.98f, 1.56f)]
	[InlineData("640x960", -1.24f, 3.37f, 2.03f, 1f)]
	[InlineData("540x960", -1.15f, 3.77f, 1.97f, 1f)]
	[InlineData("600x1000", -1.15f, 3.64f, 1.97f, 1f)]
	[InlineData("500x800", -1.15f, 3.57f, 2.05f, 1f)]
	public void ThePanelsFitEachScreenAspect(string screen, float panelX, float panelY, float pauseX, float winScale) {
		// The --screen WxH step comes before the scene name; only 600x800 expects the win menu
		// scaled, to 1.56, and all values are compared exactly.
		List<string> lines = Run("", "--screen", screen, Level, "wait", "2", "show", "scorePanel", "show", "pauseMenu", "move", "ball", "portal", "wait", "2", "show", "winMenu(Clone)");
		Assert.Equal(new[] { panelX, panelY }, Vec(Show(lines, "scorePanel"), "position").Take(2));
		Assert.Equal(pauseX, Vec(Show(lines, "pauseMenu"), "position")[0]);
		Assert.Equal(winScale, Vec(Show(lines, "winMenu(Clone)"), "scale")[0]);
	}

	[Theory]
	[InlineData("right", 0.149f)]
	[InlineData("right right right right", -6.219f)]
	[InlineData("left", 3.48f)]
	public void TheWorldsPageBetweenTheFirstAndTheFourth(string arrows, float x) {
		// Each arrow click is followed by 1.5 seconds, and 4 more pass before worlds is read; four
		// rights are expected to stop at the fourth world.
		string steps = string.Concat(arrows.Split(' ').Select(a => "click " + a + " wait 1.5 "));
		List<string> lines = Run("", Steps(new[] { "LevSelect", "wait", "1" }, steps + "wait 4 show worlds"));
		Assert.Equal(x, Vec(Show(lines, "worlds"), "position")[0], 2);
	}

	[Fact]
	public void TheTutorialsEightPagesEndWithTutSetAndThePlayButton() {
		// Each ball is moved onto its page's hazard or item and then its portal; after ball8
		// enters e2 and 9 seconds pass, playT is expected near x -0.05, leading to LevSelect with
		// Tut stored as 1.
		List<string> lines = Run("", Steps(new[] { "Tutorial", "wait", "1" }, "click startCol wait 2 move ball1 portal1 wait 2.5 move ball2 bloodsucker2 wait 4 move ball3 saw3 wait 3 "
			+ "move ball4 meat4 wait 1 move ball4 portal4 wait 2 move ball5 wood5 wait 2 move ball5 portal5 wait 2 move ball6 spring6 wait 0.5 move ball6 portal6 wait 2 "
			+ "move ball7 vortex7a wait 1 move ball7 portal7 wait 2 show ball8 move ball8 e2 wait 9 show playT click playT wait 2"));
		Assert.Equal("True", Word(Show(lines, "ball8"), "active"));
		Assert.Equal("1", Pref(lines, "Tut"));
		Assert.Equal(-0.05f, Vec(Show(lines, "playT"), "position")[0], 1);
		Assert.Equal("LevSelect", Last(lines));
	}
}
