// The engine's part: builds a level's objects with their tags and inspector values, as a scene
// file would. Level 0 is the splash, 1 and 2 are the menus (not in this code, so empty), 3 to 7 play.
using UnityEngine;

public static class Levels
{
	/// <summary>
	/// Builds the scene for one level index onto Engine.scene, which LoadPending has just cleared;
	/// every index from 3 up, past 7 too, gets the same play scene, and only the zones and the
	/// HUD's tag vary with it.
	/// </summary>
	public static void Load(int level)
	{
		if (level == 0)
		{
			var splashObject = Make("Splash");
			splashObject.AddComponent<CanvasGroup>();
			splashObject.AddComponent<splash>().splashPanel = Make("SplashPanel", parent: splashObject);
		}
		// Level 0 stops here after its splash, and levels 1 and 2, or any negative index, leave
		// the scene empty.
		if (level < 3) return;

		Make("Ad Manager").AddComponent<AdManager>();
		var terrain = Make("Terrain", "Terrain", y: -0.5f);
		Box(terrain, 100, 1, 100);
		terrain.AddComponent<TerrainDeformer>();

		var excavator = Make("Excavator", "Player");
		// Two sources are added in this order; the tests switch the second one on and off through
		// audioSrc[1].
		excavator.AddComponent<AudioSource>();
		excavator.AddComponent<AudioSource>();
		excavator.AddComponent<Rigidbody>();
		Box(excavator, 3, 2, 4);
		var control = excavator.AddComponent<excavatorControlManager>();
		control.wheel = Make("Wheel", parent: excavator);
		control.wheel.AddComponent<Renderer>();
		control.rotatePoint = Make("RotatePoint", parent: excavator);
		control.topSection = Make("Top", parent: excavator, y: 2);
		control.Joint1 = Joint("Joint1", "Untagged", control.topSection, 1, 0);
		control.Joint2 = Joint("Joint2", "joint2", control.Joint1.gameObject, 3, 0);
		control.Joint3 = Joint("Joint3", "joint3", control.Joint2.gameObject, 2, 30);
		// Offsets add along the chain: with every joint unturned the jaw sits 1 + 3 + 2 + 1 = 7
		// units ahead of Top, 2 above the excavator.
		var jaw = Make("Jaw", parent: control.Joint3.gameObject, z: 1);
		jaw.AddComponent<Rigidbody>();
		Box(jaw, 1, 1, 1);
		var trigger = jaw.AddComponent<jawCollisionTrigger>();
		// Dust and FallingSand stay top-level, 50 units down, as originals to copy; the tests
		// count copies by the "(Clone)" suffix Instantiate adds.
		trigger.dustParticle = Make("Dust", y: -50);
		trigger.spawnParticle = true;
		trigger.canSensePipe = true;
		control.sandQuad = Make("SandQuad", parent: jaw, active: false);
		control.sandQuad2 = Make("SandQuad2", parent: jaw, active: false);
		control.fallingSandParticle = Make("FallingSand", y: -50);
		var bumper = Make("Bumper", parent: excavator, z: 2);
		Box(bumper, 3, 1, 1);
		bumper.AddComponent<collisionCheck>().parent = excavator;

		// Both mounts are tagged for lookup by tag; the outside one's MouseLook has sensitivity 5
		// and pitch -20, so a vertical drag of 2 moves rotationY to -10.
		var inside = Make("InternalCamPos", "internalCamPos", control.topSection, y: 1);
		var outside = Make("ExternalCamPos", "externalCamPos", excavator, y: 5, z: -8);
		var look = outside.AddComponent<MouseLook>();
		look.sensitivityX = look.sensitivityY = 5;
		look.rotationY = -20;
		Make("MainCam", "mainCam").AddComponent<Camera>();

		Box(Make("Rock", "obstacle", z: 20), 2, 2, 2);
		var pipe = Make("Pipe", "Pipe", x: 7, y: 0.5f);
		Box(pipe, 2, 1, 4);
		pipe.AddComponent<Rigidbody>();
		for (int i = 1; i <= 3; i++) Box(Make("Cube" + i, "Finish", x: -6, z: 3 * i), 1, 1, 1);
		// Level 3 gets one cubeSensor zone; later levels get two cubeSensorLvL2 zones, 6 apart in
		// z, flagged type1 and type2.
		if (level == 3) Box(Make("Zone", x: -12), 4, 2, 4).gameObject.AddComponent<cubeSensor>();
		else
		{
			Box(Make("Zone", x: -12), 4, 2, 4).gameObject.AddComponent<cubeSensorLvL2>().type1 = true;
			Box(Make("Zone2", x: -12, z: 6), 4, 2, 4).gameObject.AddComponent<cubeSensorLvL2>().type2 = true;
		}
		var label = Make("Label");
		label.AddComponent<tk2dTextMesh>().text = "Excavator";
		label.AddComponent<layerorder>();
		Make("RestoreButton").AddComponent<restorebtn>();
		Make("TestLevel").AddComponent<testLevel>();

		// The HUD carries a camera tag, "MainCamera" on level 3 and "2dCam" otherwise, though it
		// has no Camera component.
		var hud = Make("HUD", level == 3 ? "MainCamera" : "2dCam");
		var ui = hud.AddComponent<UIManager>();
		// One minute and 30 seconds, as the clock texts "01" and "30" set below.
		ui.gameTimer = 30;
		ui.minuteInt = 1;
		ui.taskCount = 3;
		ui.wheelsLocked = true;
		ui.clampValues = new float[4];
		ui.rotateCam = outside;
		// Stick rests are (-0.6, -0.3) and (0.6, -0.3); the tests read stick input as the offset
		// from these.
		ui.leftJoystick = Make("LeftStick", parent: hud, x: -0.6f, y: -0.3f);
		ui.leftJoystickGUI = ui.leftJoystick.AddComponent<tk2dSprite>();
		ui.rightJoystick = Make("RightStick", parent: hud, x: 0.6f, y: -0.3f);
		ui.leftJoystickJoint = Make("StickModel", parent: control.topSection, x: -0.3f, y: 0.5f).transform;
		ui.sliderGUI = new tk2dSprite[3];
		var sliders = new GameObject[3];
		var levers = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// Sliders rest at x 0.17, at y 0, 0.3 and 0.6; levers lever1 to lever3 stand on Top at
			// x 0.3, 0.4 and 0.5, turned to 270 about z.
			sliders[i] = Make("Slider" + (i + 1), parent: hud, x: 0.17f, y: 0.3f * i);
			ui.sliderGUI[i] = sliders[i].AddComponent<tk2dSprite>();
			levers[i] = Make("Lever" + (i + 1), "lever" + (i + 1), control.topSection, x: 0.3f + 0.1f * i, y: 0.5f).transform;
			levers[i].eulerAngles = new Vector3(0, 0, 270);
		}
		(ui.JoystickSlider1, ui.JoystickSlider2, ui.JoystickSlider3) = (sliders[0], sliders[1], sliders[2]);
		(ui.levelJoint1, ui.levelJoint2, ui.levelJoint3) = (levers[0], levers[1], levers[2]);
		ui.driverView = Make("DriverView", parent: hud);
		ui.objectiveScene = Make("Objective", parent: hud);
		ui.joystickCam = Make("JoystickCam", parent: hud);
		ui.pausebtn = Make("PauseButton", parent: hud, active: false);
		ui.pauseMenuGameObject = Make("PauseMenu", parent: hud, active: false);
		ui.rateMenuGameObject = Make("RateMenu", parent: hud, active: false);
		ui.gameOverScreen = Make("GameOver", parent: hud, active: false);
		ui.gameLostScreen = Make("GameLost", parent: hud, active: false);
		ui.moneyAvailable = Text(hud, "Money", "");
		ui.taskFinishedCountText = Text(hud, "Tasks", "");
		ui.cubeCountTextMesh = Text(hud, "CubeCount", "0");
		ui.minuteText = Text(hud, "Minutes", "01");
		ui.secondsText = Text(hud, "Seconds", "30");
		ui.sandLevelBar = Make("SandBar", parent: hud).AddComponent<tk2dClippedSprite>();
		// A zero-width clip rect starts the sand bar empty; the tests expect 0.2 more width per
		// load.
		ui.sandLevelBar.ClipRect = new Rect(0, 0, 0, 1);
		ui.wheelsLockedSprite = Make("LockButton", parent: hud).AddComponent<tk2dSprite>();
		ui.sand = new GameObject[4];
		for (int i = 0; i < 4; i++) ui.sand[i] = Make("Sand" + (i + 1), x: -12, y: 0.2f * i, z: -6, active: false);
	}

	/// <summary>
	/// Parents before placing: the stub's parent setter keeps the world pose, so setting
	/// localPosition afterwards makes x, y and z offsets from the parent, where set first they
	/// would end up as world coordinates.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var made = new GameObject(name) { tag = tag };
		made.transform.parent = parent?.transform;
		made.transform.localPosition = new Vector3(x, y, z);
		made.SetActive(active);
		return made;
	}

	static Collider Box(GameObject owner, float x, float y, float z)
	{
		var box = owner.AddComponent<Collider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	/// <summary>
	/// The MouseLook's rotationY gives the joint its starting pitch.
	/// </summary>
	static Transform Joint(string name, string tag, GameObject parent, float z, float angle)
	{
		var joint = Make(name, tag, parent, z: z);
		joint.AddComponent<MouseLook>().rotationY = angle;
		return joint.transform;
	}

	static tk2dTextMesh Text(GameObject parent, string name, string text)
	{
		var mesh = Make(name, parent: parent).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}
}
