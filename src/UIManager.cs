/*
 * Runs the excavator level's touch controls and HUD. It measures how far a drag joystick and three
 * lever sliders sit from their rest positions and passes those signed offsets to the player's
 * excavatorControlManager. Start waits two seconds of scaled time, then seats the main camera at
 * the internalCamPos anchor and records the slider rest positions. While the joystick camera is
 * active, Update counts down a minutes-and-seconds timer. incCubes and updateSandPercentage track
 * progress and may call gameWon, which saves coins and level unlocks in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class UIManager: MonoBehaviour {
	
	public GameObject player;
	public GameObject JoystickSlider1;
	public GameObject JoystickSlider2;
	public GameObject JoystickSlider3;
	
	/// <summary>
	/// Rest positions of the sliders, taken in Start right after ResetJoystick1 to 3 move each
	/// slider to x = 0.17; they stay zero if no internalCamPos object is found.
	/// </summary>
	Vector3 JoystickSlider1StartPos;
	Vector3 JoystickSlider2StartPos;
	Vector3 JoystickSlider3StartPos;
	
	public float gameTimer;
	public tk2dTextMesh gameTimerTextMesh;
	public int gameLoseTime;
	
	public float gameTimer2;
	
	public Camera internalCam;
	public Camera externalCam;
	public int camSwitchCount;
	public GameObject pauseMenuGameObject;
	public GameObject rateMenuGameObject;
	
	Rect windowRect = new Rect(Screen.width/2-150,100,300,200 );
	bool windowshowed;
	
	public  GameObject leftJoystick;
	
	public  GameObject rightJoystick;
	
	Vector3 leftJoystickStartPos;
	Vector3 rightJoystickStartPos;
	
	/// <summary>
	/// True from the first updateExcavatorMovementAndRotation call until ResetLeftTouchJoystick;
	/// while set, Update sends the joystick offset to the excavator every frame.
	/// </summary>
	bool updateMovement;
	/// <summary>
	/// Receives activate and deactivate messages while the controls are used; Update and LateUpdate
	/// fill it with externalCamPos whenever it is null.
	/// </summary>
	public GameObject rotateCam;
	
	public GameObject driverView;
	
	public tk2dSprite leftJoystickGUI;
	public tk2dSprite[] sliderGUI;
	
	/// <summary>
	/// Bounds in the order min x, max x, min y, max y, enforced in LateUpdate; Start writes all
	/// four, so the array needs at least four slots.
	/// </summary>
	public float[] clampValues;
	
	public Transform levelJoint1;
	public Transform levelJoint2;
	public Transform levelJoint3;
	
	public Transform leftJoystickJoint;
	public Vector3 leftJoystickJointResetPos;
	
	public GameObject externalCamPos;
	public GameObject internalCamPos;
	public GameObject mainCam;
	
	public GameObject objectiveScene;
	
	public GameObject joystickCam;
	
	public GameObject pausebtn;
	
	public tk2dTextMesh cubeCountTextMesh;
	public int cubeCount;
	
	public GameObject gameOverScreen;
	public GameObject gameLostScreen;
	
	public int minuteInt;
	public tk2dTextMesh minuteText;
	public tk2dTextMesh secondsText;
	
	public tk2dClippedSprite sandLevelBar;
	
	public GameObject[] sand;
	public int sandDropCount;
	
	public bool wheelsLocked;
	public tk2dSprite 	wheelsLockedSprite;
	
	public tk2dTextMesh moneyAvailable;
	
	public int taskCount;
	public int taskFinishedCount;
	public tk2dTextMesh taskFinishedCountText;
	public GameObject showads;
	float xOffset = -300f;
	float sw = Screen.width;
	float sh = Screen.height;
	// Use this for initialization
	IEnumerator Start () 
	{	
		// The object named Ad Manager must be in the scene, because the result of GameObject.Find
		// is messaged without a null check here and in the other ad calls.
		moneyAvailable.text = PlayerPrefs.GetInt("gameMoneyTest1").ToString() + "$";
		showads = GameObject.Find ("Ad Manager");
		showads.SendMessage("hideBanner");
		if(Application.platform == RuntimePlatform.Android)
		{
		}
		
		// restartGame can reload the scene while the pause menu holds timeScale at 0; without this
		// reset the scaled WaitForSeconds calls below would never finish.
		Time.timeScale = 1;
		rightJoystickStartPos = rightJoystick.transform.localPosition;
		leftJoystickStartPos = leftJoystick.transform.localPosition;
		leftJoystickJointResetPos = leftJoystickJoint.transform.eulerAngles;
		// Example: a start x of 0.5 lets the joystick move from 0.33 to 0.67 horizontally.
		clampValues[0] = leftJoystickStartPos.x - 0.17f;
		clampValues[1] = leftJoystickStartPos.x + 0.17f;
		clampValues[2] = leftJoystickStartPos.y - 0.17f;
		clampValues[3] = leftJoystickStartPos.y + 0.17f;
		
		player = GameObject.FindGameObjectWithTag("Player");
		
		// Turning the joystick camera off stops both input and the countdown until
		// objectiveBtnStart turns it back on.
		yield return new WaitForSeconds(0.5f);
		joystickCam.SetActive(false);
		yield return new WaitForSeconds(1.5f);
		AudioListener.volume = PlayerPrefs.GetInt("SoundValue");

		externalCamPos = GameObject.FindGameObjectWithTag("externalCamPos");
		
		internalCamPos = GameObject.FindGameObjectWithTag("internalCamPos");
		
		mainCam = GameObject.FindGameObjectWithTag("mainCam");
		
		if(internalCamPos != null)
		{
			mainCam.transform.position = internalCamPos.transform.position;
			mainCam.transform.eulerAngles = internalCamPos.transform.eulerAngles;
			mainCam.transform.parent = internalCamPos.transform;
			
			// Resetting first places every slider at x = 0.17, so the rest positions recorded next
			// all have that x.
			ResetJoystick1();
			ResetJoystick2();
			ResetJoystick3();
			
			JoystickSlider1StartPos = JoystickSlider1.transform.localPosition;
			JoystickSlider2StartPos = JoystickSlider2.transform.localPosition;
			JoystickSlider3StartPos = JoystickSlider3.transform.localPosition;
			
		}
		
		// Scenes 1, 2 and 4 get three tasks and scene 3 gets five; any other scene keeps the
		// Inspector value.
		if(Application.loadedLevel == 1)
		{
			taskCount=3;
		}
		if(Application.loadedLevel == 2)
		{
			taskCount=3;
		}
		if(Application.loadedLevel == 3)
		{
			taskCount=5;	
		}
		if(Application.loadedLevel == 4)
		{
			taskCount=3;
		}
		if(Application.loadedLevel == 2)
		{
			taskCount=3;
		}
		
		
		
		taskFinishedCountText.text = taskFinishedCount + "/" + taskCount;
		
		// The event name is the scene index minus 2, so scene 3 reports Level_1.
		UnityEngine.Analytics.Analytics.CustomEvent("Level_"+(Application.loadedLevel - 2));
	
	}
	
	/// <summary>
	/// Called once per sand drop. Drops 1 to 4 each reveal the matching sand object, later drops
	/// only widen the bar, and the sand array needs four entries.
	/// </summary>
	public void updateSandPercentage()
	{
		sandLevelBar.ClipRect = new Rect(sandLevelBar.ClipRect.x,sandLevelBar.ClipRect.y,sandLevelBar.ClipRect.width + 0.2f,sandLevelBar.ClipRect.height );
		
		sandDropCount +=1;
		
		switch(sandDropCount)
		{
			case 1:
			sand[0].SetActive(true);
			break;
			
			case 2:
			sand[1].SetActive(true);
			break;
			
			case 3:
			sand[2].SetActive(true);
			break;
			
			case 4:
			sand[3].SetActive(true);
			break;
		}
		
		if(sandLevelBar.ClipRect.width >= 1 )
		{
		joystickCam.SetActive(false);
		gameOverScreen.SetActive(false);	
		Invoke("gameWon",0.1f);
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.C))
		{
				Invoke("gameWon",0.1f);
			
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(pauseMenuGameObject.activeInHierarchy == false)
			{
			pauseMenuGameObject.SetActive(true);
			Time.timeScale = 0;
			}
		
		}
		
		if(rotateCam == null)
		{
			rotateCam = externalCamPos;
		}
		
		// The countdown runs only while the joystick camera is active, so the objective and end
		// screens freeze it.
		if(joystickCam.activeInHierarchy == true)
		{
			if(minuteInt > -1)
			{
				gameTimer -= Time.deltaTime;
			}
			else
			{
				// Turning the joystick camera off here stops this block on later frames, so the
				// lost screen and interstitial request happen once per loss.
				joystickCam.SetActive(false);
				Debug.Log("Lost");
				gameLostScreen.SetActive(true);
				showads = GameObject.Find ("Ad Manager");
				showads.SendMessage("ShowInterstitial");
			}
			
		
			
		// Example: with minuteInt 2 and gameTimer just below 0, the minute text becomes 02,
		// minuteInt becomes 1 and the seconds restart at 60.
		if(gameTimer < 0 && minuteInt > -1)
		{
			gameTimer = 60;
			minuteText.text = "0" + minuteInt.ToString();
			minuteInt--;
		}
		
		if(minuteInt > -1)
		{
			// Rounded seconds are zero-padded, so 7.4 shows 07; Commit applies the new text to the
			// mesh.
			if(Mathf.RoundToInt(gameTimer) <= 9)
			{
			secondsText.text =  "0" + Mathf.RoundToInt(gameTimer).ToString();
			secondsText.Commit();
			}
			else
			{
			secondsText.text =  Mathf.RoundToInt(gameTimer).ToString();
			secondsText.Commit();
			}
		}
		}
		
		if(updateMovement)
		{
		// Offsets are start minus current and negated when sent, so dragging right or up gives a
		// positive turn or move.
		float tempTurn = leftJoystickStartPos.x - leftJoystick.transform.localPosition.x;
		float tempMove = leftJoystickStartPos.y - leftJoystick.transform.localPosition.y;
		player.GetComponent<excavatorControlManager>().updateExcavator(-tempTurn, -tempMove);
			
			Vector3 tempRotation = leftJoystickJoint.transform.localEulerAngles;
			// The lever model tilts 150 degrees per unit of offset, so the 0.17 clamp edge gives
			// 25.5 degrees.
			tempRotation.x = tempTurn * 150;
			tempRotation.z = tempMove * 150;
			leftJoystickJoint.transform.localEulerAngles = tempRotation;
		}
	}
	
	void LateUpdate()
	{
		// Runs after every Update, keeping the joystick inside the clampValues box and flattening
		// its z to 0 before the frame renders.
		leftJoystick.transform.localPosition = new Vector3(Mathf.Clamp(leftJoystick.transform.localPosition.x,clampValues[0],clampValues[1]),Mathf.Clamp(leftJoystick.transform.localPosition.y,clampValues[2],clampValues[3]) ,0);
		if(rotateCam == null)
		{
			rotateCam = externalCamPos;
		}
	}
	
	
	/// <summary>
	/// Unlocking sends unlockWheels, after which turning rotates the whole excavator, and the
	/// sprite turns red; locking restores white and top-section-only turning.
	/// </summary>
	void lockExcavatorBase()
	{
	if(wheelsLocked)
		{
			wheelsLockedSprite.color = Color.red;
			player.SendMessage("unlockWheels");
			wheelsLocked = false;
		}
	else
		{
			wheelsLocked = true;
			wheelsLockedSprite.color = Color.white;
			player.SendMessage("lockWheels");
		}	
	}
	
	void levelCompletedOK()
	{
		Application.LoadLevel(2);
	}
	
	void levelLostOK()
	{
		Application.LoadLevel(2);
	}
	
	void showObjective()
	{
		
	}
	
	void deerhunter()
	{
		 Application.OpenURL("market://details?id=com.renbevo.heavyexcavator.cityroad.construction.sim");
	}
	
	/// <summary>
	/// Sent by the cube sensors when an object enters a Finish trigger. The win check uses
	/// cubeCount reaching exactly 3; taskFinishedCount only feeds the progress text.
	/// </summary>
	void incCubes()
	{
		taskFinishedCount++;
		taskFinishedCountText.text = taskFinishedCount + "/" + taskCount;
		
		cubeCount++;
		cubeCountTextMesh.text = cubeCount.ToString();
		
		Debug.Log(cubeCount);
		if(cubeCount == 3 )
		{
			joystickCam.SetActive(false);
			gameOverScreen.SetActive(false);	
			Invoke("gameWon",0.1f);
			
		}
		
	}
	
	/// <summary>
	/// Floors the count at 0 and leaves taskFinishedCount unchanged.
	/// </summary>
	void decCubes()
	{
		if(cubeCount > 0)
		{
		cubeCount--;
		}
		cubeCountTextMesh.text = cubeCount.ToString();
	}
	
	void objectiveBtnStart()
	{
		objectiveScene.SetActive(false);	
		joystickCam.SetActive(true);
		pausebtn.SetActive(true);
	}
	
	void objectiveBtnOpen()
	{
		joystickCam.SetActive(false);
		objectiveScene.SetActive(true);
	}
	
	/// <summary>
	/// Scene rewards: 3 gives 10, 4 gives 50, 5 gives 100 and 6 gives 200, each also saving a
	/// levelUnlocked flag; 7 gives 400 with no flag; other scenes add nothing.
	/// </summary>
	void gameWon()
	{
		Debug.Log("Norrobex");
	int coins = PlayerPrefs.GetInt("gameMoneyTest1");	
	Debug.Log(coins + " old Coin");
	if(Application.loadedLevel == 3)
		{
		coins += 10;
			PlayerPrefs.SetInt("levelUnlocked1",1);
			PlayerPrefs.Save();
		}
	
	else if(Application.loadedLevel == 4)
		{
		coins += 50;
			PlayerPrefs.SetInt("levelUnlocked2",1);
			PlayerPrefs.Save();
		}
	else if(Application.loadedLevel == 5)
		{
		coins += 100;
			PlayerPrefs.SetInt("levelUnlocked3",1);
			PlayerPrefs.Save();
		}
	else if(Application.loadedLevel == 6)
		{
		coins += 200;
			PlayerPrefs.SetInt("levelUnlocked4",1);
			PlayerPrefs.Save();
		}
	else if(Application.loadedLevel == 7)
		{
		coins += 400;
		}
		
	
	Debug.Log(coins + " New Coin");
	PlayerPrefs.SetInt("gameMoneyTest1",coins);
	PlayerPrefs.Save();
		
		showads = GameObject.Find ("Ad Manager");
		showads.SendMessage("ShowInterstitial");
		rateMenuGameObject.SetActive(true);
	}
	
	/// <summary>
	/// The updateMovement guard makes only the first call after a reset enable the engine sound and
	/// deactivate rotateCam.
	/// </summary>
	public void updateExcavatorMovementAndRotation()
	{		
		if(updateMovement == false)
		{
			player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = true;
			updateMovement = true;
			
			if (rotateCam.activeInHierarchy == true)
			{
				rotateCam.SendMessage("deactivate");
			}
		}
	}
	
	public void updateExcavatorBaseJoint1()
	{
		// Example: slider at x 0.27 with rest 0.17 gives newJoint -0.1, and updateJoint1 receives
		// 0.1; levers 2 and 3 pass the offset without negation.
		float newJoint = JoystickSlider1StartPos.x - JoystickSlider1.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint1(-newJoint);
		
		if (rotateCam.activeInHierarchy == true)
			{
				rotateCam.SendMessage("deactivate");
			}
		
		
	}
	
	public void updateExcavatorBaseJoint2()
	{
		float newJoint = JoystickSlider2StartPos.x - JoystickSlider2.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint2(newJoint);
		
		if (rotateCam.activeInHierarchy == true)
			{
				rotateCam.SendMessage("deactivate");
			}
		
		
	}
	
	public void updateExcavatorBaseJoint3()
	{
		float newJoint = JoystickSlider3StartPos.x - JoystickSlider3.transform.localPosition.x;
		
		player.GetComponent<excavatorControlManager>().updateJoint3(newJoint);
		
		if (rotateCam.activeInHierarchy == true)
			{
				rotateCam.SendMessage("deactivate");
			}
		
		
	}
	
	
	
	public void startSound()
	{
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = true;
	}
	
	public void stopSound()
	{
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = false;
	}
	
	public void ResetLeftTouchJoystick()
	{
		leftJoystick.transform.localPosition = leftJoystickStartPos;
		leftJoystickJoint.transform.eulerAngles = leftJoystickJointResetPos;
		updateMovement = false;
		player.GetComponent<excavatorControlManager>().updateExcavator(0,0);
		player.GetComponent<excavatorControlManager>().audioSrc[1].enabled = false;
		
		if (rotateCam.activeInHierarchy == true)
		{
			rotateCam.SendMessage("activate");
		}
			
			leftJoystickGUI.SetSprite("0");
	}
	
	public void ResetRightTouchJoystick()
	{
		rightJoystick.transform.localPosition = rightJoystickStartPos;
	}
	
	/// <summary>
	/// The null check matters because Start calls this before rotateCam has been filled from
	/// externalCamPos.
	/// </summary>
	public void ResetJoystick1()
	{
		
		if(rotateCam != null)
		{
		if(rotateCam.activeInHierarchy == true)
		{
		rotateCam.SendMessage("activate");
		}
		}			
			
		float tempOffset = 0.1700f;
		sliderGUI[0].SetSprite("lever_0");
			JoystickSlider1.transform.localPosition = new Vector3(tempOffset,JoystickSlider1.transform.localPosition.y, JoystickSlider1.transform.localPosition.z);
			
			Vector3 tempLevelJoints1Angle = levelJoint1.transform.eulerAngles;
			// 270 lies inside the 232 to 306 range that excavatorControlManager clamps the lever
			// angles to.
			tempLevelJoints1Angle.z = 270;
			levelJoint1.transform.eulerAngles = tempLevelJoints1Angle;
	}
	
	public void ResetJoystick2()
	{
		if(rotateCam != null)
		{
		if(rotateCam.activeInHierarchy == true)
		{
		rotateCam.SendMessage("activate");
		}
		}
		
		float tempOffset = 0.1700f;
		sliderGUI[1].SetSprite("lever_0");
		JoystickSlider2.transform.localPosition = new Vector3(tempOffset,JoystickSlider2.transform.localPosition.y, JoystickSlider2.transform.localPosition.z);
		
		Vector3 tempLevelJoints2Angle = levelJoint2.transform.eulerAngles;
			tempLevelJoints2Angle.z = 270;
			levelJoint2.transform.eulerAngles = tempLevelJoints2Angle;
	}
	
	public void ResetJoystick3()
	{
		if(rotateCam != null)
		{
		if(rotateCam.activeInHierarchy == true)
		{
		rotateCam.SendMessage("activate");
		}
		}
		
		float tempOffset = 0.1700f;
		sliderGUI[2].SetSprite("lever_0");
		JoystickSlider3.transform.localPosition = new Vector3(tempOffset ,JoystickSlider3.transform.localPosition.y, JoystickSlider3.transform.localPosition.z);
		
		Vector3 tempLevelJoints3Angle = levelJoint3.transform.eulerAngles;
			tempLevelJoints3Angle.z = 270;
			levelJoint3.transform.eulerAngles = tempLevelJoints3Angle;
	}
	
	/// <summary>
	/// Parenting the main camera to the chosen anchor makes it follow that anchor; the driver view
	/// is hidden only in the external view.
	/// </summary>
	public void switchCam()
	{
		Debug.Log(" Switch Cam ");
		
		if(camSwitchCount == 0)
		{
			mainCam.transform.position = externalCamPos.transform.position;
			mainCam.transform.eulerAngles = externalCamPos.transform.eulerAngles;
			mainCam.transform.parent = externalCamPos.transform;
			camSwitchCount += 1;
			
			driverView.SetActive(false);
		}
		else
		{
			mainCam.transform.position = internalCamPos.transform.position;
			mainCam.transform.eulerAngles = internalCamPos.transform.eulerAngles;
			mainCam.transform.parent = internalCamPos.transform;
			camSwitchCount = 0;
			
			driverView.SetActive(true);
		}

	}
	
	public void pauseMenu()
	{
		pauseMenuGameObject.SetActive(true);
		Time.timeScale = 0;
		showads = GameObject.Find ("Ad Manager");
		showads.SendMessage("ShowInterstitial");
	}
	
	/// <summary>
	/// As an iterator method it must be started with StartCoroutine; a plain call runs none of its
	/// body.
	/// </summary>
	public IEnumerator resumeGame()
	{
		// Resuming runs at half speed for one second before the menu hides. WaitForSeconds is
		// scaled, so this lasts two real seconds; then the time scale is back to 1.
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(1f);
		Debug.Log(" Pause Menu");
		pauseMenuGameObject.SetActive(false);
		Time.timeScale = 1;
	}
	
	public void restartGame()
	{	
		Application.LoadLevel(Application.loadedLevel);
		Debug.Log(" Pause Menu");
	}
	
	public void rateGame()
	{
		Application.OpenURL("market://details?id=com.renbevo.heavyexcavator.cityroad.construction.sim");
		gameOverScreen.SetActive(true);
		Debug.Log("show ad");
		showads = GameObject.Find ("Ad Manager");
		showads.SendMessage("ShowInterstitial");
	}
	
	public void continueGame()
	{
		rateMenuGameObject.SetActive(false);
		gameOverScreen.SetActive(false);
		Application.LoadLevel(2);
	}
	
	void quitGame()
	{
		showads = GameObject.Find ("Ad Manager");
		showads.SendMessage("showBanner");
		Application.LoadLevel(1);
	}
	
	void OnApplicationPause(bool paused)
	{
		Debug.Log("OnApplicationPause");
	}
}
