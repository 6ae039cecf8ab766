/*
 * Plays the example's levels through Program.Start and the same text commands Program.Run takes
 * from standard input, then checks objects in Engine.scene, saved PlayerPrefs and lines printed to
 * the console. The constructor sends all console output to a StringWriter, so Count can tally log
 * lines since the test began. Dispose, which xUnit calls after each test, fails any test that
 * printed a "has no receiver" warning. Engine state, Time and PlayerPrefs are static and outlive a
 * test, so tests run one at a time, reset Time.timeScale, and set or read beforehand the settings
 * they check.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each loading its level afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, then the rules they rest on, played through the example.</summary>
public class JobTests : IDisposable
{
	readonly StringWriter printed = new StringWriter();

	public JobTests()
	{
		Console.SetOut(printed);
		// A pausing test can leave timeScale at 0, which would stop every later test's clock.
		Time.timeScale = 1;
	}

	public void Dispose() => Assert.DoesNotContain("has no receiver", printed.ToString());

	static void Level(int level)
	{
		Program.Start(level);
		// 2.1 s is Round(2.1 / 0.02) = 105 frames of play after loading.
		Run("wait 2.1");
	}
	static void Run(params string[] lines)
	{
		foreach (var line in lines) Program.Run(line);
	}
	static GameObject Get(string name) => Engine.scene.First(g => g.name == name);
	static T Get<T>(string name) => Get(name).GetComponent<T>();
	static Transform Pose(string name) => Get(name).transform;
	static string Text(string name) => Get<tk2dTextMesh>(name).text;
	static bool Active(string name) => Get(name).activeSelf;
	static excavatorControlManager Excavator => Get<excavatorControlManager>("Excavator");
	/// <summary>
	/// n matches split the log into n + 1 pieces, so "a;b;" split on ";" counts 2.
	/// </summary>
	int Count(string text) => printed.ToString().Split(text).Length - 1;

	[Fact]
	public void SplashStaysFiveSecondsThenFadesAndHides()
	{
		// Cleared first, since the test expects the splash to set it to 1.
		PlayerPrefs.SetInt("splash", 0);
		Program.Start(0);
		// The splash holds full alpha past 4.9 s, is part-faded at 5.4 s and its panel is gone by
		// 6.1 s.
		Run("wait 4.9");
		Assert.Equal(1, Get<CanvasGroup>("Splash").alpha);
		Run("wait 0.5");
		Assert.InRange(Get<CanvasGroup>("Splash").alpha, 0.5f, 0.7f);
		Assert.True(Active("SplashPanel"));
		Run("wait 0.7");
		Assert.False(Active("SplashPanel"));
		Assert.Equal(1, PlayerPrefs.GetInt("splash"));
	}

	[Fact]
	public void LevelStartSetsUpTheHud()
	{
		PlayerPrefs.SetInt("gameMoneyTest1", 25);
		// Set before loading, so they are in place when the level's scripts start.
		PlayerPrefs.SetInt("SoundValue", 0);
		Program.Start(3);
		// After 0.6 s the joystick camera is off; then single frames run until MainCam hangs under
		// a mount, however many that takes.
		Run("wait 0.6");
		Assert.False(Active("JoystickCam"));
		while (Pose("MainCam").parent == null) Engine.Frame();
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(Pose("InternalCamPos"), Pose("MainCam").parent);
		Assert.Equal(("25$", "0/5"), (Text("Money"), Text("Tasks")));
		Assert.Equal((1, 1), (Count("Ads: banner hidden"), Count("Analytics event Level_1")));
		for (int i = 1; i <= 3; i++)
		{
			Assert.Equal(0.17f, Pose("Slider" + i).localPosition.x);
			Assert.Equal(270, Pose("Lever" + i).eulerAngles.z, 2);
		}
		// The stick is pulled far off, yet after one frame sits 0.17 from its rest on each axis:
		// -0.6 + 0.17 = -0.43 and -0.3 - 0.17 = -0.47.
		Run("move LeftStick 5 -5 0", "wait 0.02");
		Assert.Equal(-0.43f, Pose("LeftStick").localPosition.x, 4);
		Assert.Equal(-0.47f, Pose("LeftStick").localPosition.y, 4);
	}

	[Fact]
	public void CountdownBorrowsAMinuteThenLoses()
	{
		Level(3);
		// From 1:30, 29 s shows "00" seconds and the 30th reads 01:59 while minuteInt is already
		// 0; 61 s more runs out the clock.
		Run("send HUD objectiveBtnStart", "wait 29");
		Assert.Equal("00", Text("Seconds"));
		Run("wait 1");
		Assert.Equal(("01", "59", 0), (Text("Minutes"), Text("Seconds"), Get<UIManager>("HUD").minuteInt));
		Run("wait 61");
		Assert.Equal("00", Text("Minutes"));
		Assert.True(Active("GameLost"));
		Assert.Equal(1, Count("Ads: interstitial shown"));
		Run("send HUD levelLostOK");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void LeftStickDrivesAndSwingsWhileTheOutsideCameraHoldsStill()
	{
		Level(3);
		// The stick 0.1 above its rest drives forward, and the drag in that first frame does not
		// turn the outside camera while driving.
		Run("move LeftStick -0.6 -0.2 0", "send HUD updateExcavatorMovementAndRotation", "drag 3 3", "wait 0.5");
		Assert.True(Pose("Excavator").position.z > 5);
		Assert.True(Excavator.audioSrc[1].enabled);
		Assert.StartsWith("_MainTex offset (-", Get<Renderer>("Wheel").material.ToString());
		Assert.Equal(-20, Get<MouseLook>("ExternalCamPos").rotationY);
		Run("send HUD ResetLeftTouchJoystick", "drag 0 2");
		// After the stick resets, a drag of 2 at sensitivity 5 turns it: -20 + 2 * 5 = -10.
		Assert.Equal(-10, Get<MouseLook>("ExternalCamPos").rotationY);
		Assert.Equal(-0.3f, Pose("LeftStick").localPosition.y);
		Assert.False(Excavator.audioSrc[1].enabled);
		float stopped = Pose("Excavator").position.z;
		// 0.1 right of rest swings Top about 10 degrees in a second and no longer drives.
		Run("move LeftStick -0.5 -0.3 0", "send HUD updateExcavatorMovementAndRotation", "wait 1");
		Assert.Equal(stopped, Pose("Excavator").position.z);
		Assert.InRange(Pose("Top").eulerAngles.y, 9, 11);
		Run("send HUD stopSound");
		Assert.False(Excavator.audioSrc[1].enabled);
		Run("send HUD startSound");
		Assert.True(Excavator.audioSrc[1].enabled);
	}

	[Fact]
	public void StickDeadZones()
	{
		Level(3);
		// Offsets from rest of (0.025, 0.035) swing but don't drive, and (0.015, 0.045) drive but
		// don't swing: the dead zone on each axis lies between these.
		Run("move LeftStick -0.575 -0.265 0", "send HUD updateExcavatorMovementAndRotation", "wait 1");
		Assert.Equal(0, Pose("Excavator").position.z);
		Assert.True(Pose("Top").eulerAngles.y > 1);
		Run("move LeftStick -0.585 -0.255 0", "wait 0.02");
		float swung = Pose("Top").eulerAngles.y;
		Run("wait 1");
		Assert.Equal(swung, Pose("Top").eulerAngles.y);
		Assert.True(Pose("Excavator").position.z > 1);
	}

	[Fact]
	public void LeversTurnTheJointsWithinTheirClamp()
	{
		Level(3);
		for (int i = 1; i <= 3; i++)
		{
			float before = Get<MouseLook>("Joint" + i).rotationY;
			// Slider 0.1 past its rest of 0.17: 10 frames add 1.5 to rotationY and 3 degrees to
			// the lever, 0.3 a frame.
			Run($"move Slider{i} 0.27 0 0", $"hold HUD updateExcavatorBaseJoint{i} 0.2");
			Assert.Equal(before + 1.5f, Get<MouseLook>("Joint" + i).rotationY, 2);
			Assert.Equal(273, Pose("Lever" + i).eulerAngles.z, 2);
			Run($"hold HUD updateExcavatorBaseJoint{i} 3");
			// 150 more frames at 0.3 would reach 318, so 306 is the clamp, 36 past rest.
			Assert.Equal(306, Pose("Lever" + i).eulerAngles.z, 2);
			Run($"send HUD ResetJoystick{i}");
			Assert.Equal(0.17f, Pose("Slider" + i).localPosition.x);
			Assert.Equal(270, Pose("Lever" + i).eulerAngles.z, 2);
		}
	}

	[Fact]
	public void WheelLockChoosesWhatTurnsAndUnlockedItDrivesTheWayItFaces()
	{
		Level(3);
		// With the wheels locked the stick turns the whole excavator, and Top keeps 0 locally.
		Run("send HUD lockExcavatorBase", "move LeftStick -0.5 -0.3 0", "send HUD updateExcavatorMovementAndRotation", "wait 1");
		Assert.Equal(Color.red, Get<tk2dSprite>("LockButton").color);
		Assert.InRange(Pose("Excavator").eulerAngles.y, 9, 11);
		Assert.Equal(0, Pose("Top").localEulerAngles.y);
		var start = Pose("Excavator").position;
		Run("move LeftStick -0.6 -0.2 0", "wait 0.5");
		var moved = Pose("Excavator").position - start;
		// The horizontal dot product of the unit movement and the excavator's forward is 1 when it
		// drives straight the way it faces.
		Assert.Equal(1, moved.normalized.x * Pose("Excavator").forward.x + moved.normalized.z * Pose("Excavator").forward.z, 3);
		// A second lockExcavatorBase unlocks, and the swing goes to Top again.
		Run("send HUD ResetLeftTouchJoystick", "send HUD lockExcavatorBase", "move LeftStick -0.5 -0.3 0", "send HUD updateExcavatorMovementAndRotation", "wait 1");
		Assert.Equal(Color.white, Get<tk2dSprite>("LockButton").color);
		Assert.InRange(Pose("Excavator").eulerAngles.y, 9, 11);
		Assert.InRange(Pose("Top").localEulerAngles.y, 9, 11);
	}

	[Fact]
	public void SwitchCamMovesTheCameraBetweenMounts()
	{
		Level(3);
		Run("send HUD switchCam");
		Assert.Equal(Pose("ExternalCamPos"), Pose("MainCam").parent);
		Assert.False(Active("DriverView"));
		Run("send HUD switchCam");
		Assert.Equal(Pose("InternalCamPos"), Pose("MainCam").parent);
		Assert.True(Active("DriverView"));
	}

	[Fact]
	public void PauseResumeRestartAndQuit()
	{
		Level(3);
		Run("send HUD pauseMenu", "wait 1");
		Assert.Equal((0f, true, 1), (Time.timeScale, Active("PauseMenu"), Count("Ads: interstitial shown")));
		// Resuming takes between 1.9 and 2.1 s; Escape then pauses again.
		Run("send HUD resumeGame", "wait 1.9");
		Assert.True(Active("PauseMenu"));
		Run("wait 0.2");
		Assert.Equal((1f, false), (Time.timeScale, Active("PauseMenu")));
		Run("key Escape");
		Assert.Equal((0f, true), (Time.timeScale, Active("PauseMenu")));
		var hud = Get("HUD");
		Run("send HUD restartGame");
		Assert.NotSame(hud, Get("HUD"));
		Assert.Equal(3, Application.loadedLevel);
		Run("send HUD quitGame");
		// Quitting loads level 1, for which Levels builds nothing, so the scene is empty.
		Assert.Equal((1, 1), (Count("Ads: banner shown"), Application.loadedLevel));
		Assert.Empty(Engine.scene);
	}

	[Fact]
	public void ObjectiveScreenStopsAndStartsTheClock()
	{
		Level(3);
		Run("send HUD objectiveBtnStart", "wait 1");
		Assert.Equal((false, true), (Active("Objective"), Active("PauseButton")));
		Run("send HUD objectiveBtnOpen");
		// The shown seconds freeze while the objective screen is open and move again once it
		// closes.
		string shown = Text("Seconds");
		Run("wait 3");
		Assert.Equal((true, false, shown), (Active("Objective"), Active("JoystickCam"), Text("Seconds")));
		Run("send HUD objectiveBtnStart", "wait 3");
		Assert.NotEqual(shown, Text("Seconds"));
	}

	[Fact]
	public void CubesInTheZoneCountAndTheThirdWins()
	{
		Level(3);
		// Only cubes count: the Rock, tagged "obstacle", changes nothing. Leaving lowers the cube
		// count but not the finished tasks.
		Run("enter Zone Cube1", "enter Zone Rock");
		Assert.Equal(("1/5", "1"), (Text("Tasks"), Text("CubeCount")));
		Run("exit Zone Cube1", "exit Zone Rock");
		Assert.Equal(("1/5", "0"), (Text("Tasks"), Text("CubeCount")));
		Run("enter Zone Cube1", "enter Zone Cube2", "wait 0.2");
		Assert.False(Active("RateMenu"));
		Run("enter Zone Cube3", "wait 0.2");
		Assert.Equal("3", Text("CubeCount"));
		Assert.True(Active("RateMenu"));
	}

	[Fact]
	public void Type2ZoneCountsOneCubeOnly()
	{
		Level(4);
		// The type2 zone ends with 1 after Cube1 and Cube2 enter and Cube2 leaves; the type1 zone
		// then adds Cube3.
		Run("enter Zone2 Cube1", "enter Zone2 Cube2", "exit Zone2 Cube2");
		Assert.Equal("1", Text("CubeCount"));
		Run("enter Zone Cube3");
		Assert.Equal(("2", "2/3"), (Text("CubeCount"), Text("Tasks")));
		Run("exit Zone Cube3");
		Assert.Equal("1", Text("CubeCount"));
	}

	[Fact]
	public void WinningPaysUnlocksRatesAndContinues()
	{
		// Money outlives tests in memory and in PlayerPrefs.txt, so the reward is checked against
		// what was there before.
		int coins = PlayerPrefs.GetInt("gameMoneyTest1");
		PlayerPrefs.SetInt("levelUnlocked1", 0);
		Level(3);
		// C wins: 10 coins, level 1 unlocked and written to the file, the rate menu and one
		// interstitial.
		Run("key C", "wait 0.2");
		Assert.Equal((coins + 10, 1), (PlayerPrefs.GetInt("gameMoneyTest1"), PlayerPrefs.GetInt("levelUnlocked1")));
		Assert.Contains("gameMoneyTest1=" + (coins + 10), File.ReadAllText("PlayerPrefs.txt"));
		Assert.Equal((true, 1), (Active("RateMenu"), Count("Ads: interstitial shown")));
		Run("send HUD rateGame");
		Assert.True(Active("GameOver"));
		Run("send HUD deerhunter");
		Assert.Equal(2, Count("Opening market://details?id="));
		Run("send HUD continueGame");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void LevelSevenPaysMostAndUnlocksNothing()
	{
		int coins = PlayerPrefs.GetInt("gameMoneyTest1");
		for (int i = 1; i <= 4; i++) PlayerPrefs.SetInt("levelUnlocked" + i, 0);
		Level(7);
		Run("key C", "wait 0.2");
		Assert.Equal(coins + 400, PlayerPrefs.GetInt("gameMoneyTest1"));
		Assert.All(Enumerable.Range(1, 4), i => Assert.Equal(0, PlayerPrefs.GetInt("levelUnlocked" + i)));
	}

	[Fact]
	public void SandFillsTheBucketAndTheBar()
	{
		Level(3);
		// Order matters: activateSand 2 before any 1 drops nothing; after 1, activateSand2 shows
		// the second quad, and 2 then hides both and drops one clone.
		Run("send Excavator activateSand 2");
		Assert.DoesNotContain(Engine.scene, g => g.name == "FallingSand(Clone)");
		Run("send Excavator activateSand 1", "send Excavator activateSand2");
		Assert.True(Active("SandQuad") && Active("SandQuad2"));
		Run("send Excavator activateSand 2");
		Assert.False(Active("SandQuad") || Active("SandQuad2"));
		Assert.Single(Engine.scene, g => g.name == "FallingSand(Clone)");
		for (int drop = 1; drop <= 4; drop++)
		{
			Run("send HUD updateSandPercentage");
			Assert.True(Active("Sand" + drop));
			// Each load shows the next pile and widens the bar by 0.2; the fifth wins.
			Assert.Equal(0.2f * drop, Get<tk2dClippedSprite>("SandBar").ClipRect.width, 4);
		}
		Run("wait 0.2");
		Assert.False(Active("RateMenu"));
		Run("send HUD updateSandPercentage", "wait 0.2");
		Assert.True(Active("RateMenu"));
	}

	[Fact]
	public void LoweredJawDigsTheTerrain()
	{
		Level(3);
		var jaw = Get<jawCollisionTrigger>("Jaw");
		var terrain = Get<TerrainDeformer>("Terrain");
		// Slider 0.17 below rest lowers the jaw a frame at a time until hitCounter reaches 4.
		Run("move Slider1 0 0 0");
		while (jaw.hitCounter < 4) Run("hold HUD updateExcavatorBaseJoint1 0.02");
		Assert.True(terrain.heights.Sum() < 0);
		Assert.Equal(1, Excavator.jointSpeed);
		Assert.Equal((true, false), (Active("SandQuad"), Active("SandQuad2")));
		Run("wait 0.02");
		Assert.True(Active("SandQuad2"));
		Assert.Single(Engine.scene, g => g.name == "Dust(Clone)");
		float dug = terrain.heights.Sum();
		// A direct hit on Terrain digs it deeper.
		Run("hit Jaw Terrain");
		Assert.True(terrain.heights.Sum() < dug);
	}

	[Fact]
	public void JawGrabsAPipeAndLetsItGo()
	{
		Level(3);
		// Moved next to the jaw, the pipe is taken on the next frame.
		Run("move Pipe 0 1 7.5", "wait 0.02");
		Assert.Equal(Pose("Jaw"), Pose("Pipe").parent);
		Assert.Equal(RigidbodyConstraints.FreezeAll, Get<Rigidbody>("Pipe").constraints);
		// Slider3 0.1 below rest bends Joint3 below 25; the pipe is kept, then let go within 1.1 s
		// more.
		Run("move Slider3 0.07 0 0", "hold HUD updateExcavatorBaseJoint3 0.8");
		Assert.True(Get<MouseLook>("Joint3").rotationY < 25);
		Assert.Equal(Pose("Jaw"), Pose("Pipe").parent);
		Run("wait 1.1");
		Assert.Null(Pose("Pipe").parent);
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("Pipe").constraints);
		Level(3);
		// On a fresh level, T lets a held pipe go at once.
		Run("move Pipe 0 1 7.5", "wait 0.02", "key T");
		Assert.Null(Pose("Pipe").parent);
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("Pipe").constraints);
	}

	[Fact]
	public void ObstacleBrakesTheExcavator()
	{
		Level(3);
		// Only an "obstacle" stops the excavator; a "Finish" cube leaves its velocity alone.
		Run("push Excavator 0 0 3", "hit Bumper Cube1");
		Assert.Equal(3, Get<Rigidbody>("Excavator").velocity.z);
		Run("hit Bumper Rock");
		Assert.Equal(Vector3.zero, Get<Rigidbody>("Excavator").velocity);
	}

	[Fact]
	public void JawIsHeldDown()
	{
		Level(3);
		// After a frame the jaw's upward speed is zeroed while downward speed is kept.
		Run("push Jaw 1 2 -1", "wait 0.02");
		Assert.Equal(new Vector3(1, 0, -1), Get<Rigidbody>("Jaw").velocity);
		Run("push Jaw 0 -2 0", "wait 0.02");
		Assert.Equal(new Vector3(0, -2, 0), Get<Rigidbody>("Jaw").velocity);
	}

	[Fact]
	public void ClampInputSetsAndFreeInputClears()
	{
		Level(3);
		Run("send Excavator clampInput left");
		Assert.Equal((true, "left"), (Excavator.collisionInputClamp, Excavator.hitPosition));
		Run("send Excavator freeInput");
		Assert.False(Excavator.collisionInputClamp);
	}

	[Fact]
	public void SmallSceneScripts()
	{
		Level(3);
		Assert.Equal(1, Get<tk2dTextMesh>("Label").SortingOrder);
		Assert.False(Active("RestoreButton"));
		// restartLevel loads level 7, not the level playing.
		Run("send TestLevel restartLevel");
		Assert.Equal(7, Application.loadedLevel);
		Assert.NotNull(Get("HUD"));
		Run("send TestLevel loadMainMenu");
		Assert.Equal(1, Application.loadedLevel);
	}
}
