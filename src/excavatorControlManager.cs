/*
 * Moves and animates the excavator from values that UIManager passes in. updateExcavator stores
 * turn and move values that FixedUpdate applies each physics step, and updateJoint1 to 3 rotate
 * the arm joints through their MouseLook components while tilting the matching lever models.
 * Turning rotates only the top section about rotatePoint unless unlockWheels sets fullRotate.
 */
using UnityEngine;

public class excavatorControlManager : MonoBehaviour {

	public Transform rotationBase;
	public Transform moveBase;	
	public float turnSpeed;
	public float moveSpeed;
	public float jointSpeed;
	public Transform Joint1;
	public Transform Joint2;
	public Transform Joint3;
	public Transform levelJoint1;
	public Transform levelJoint2;
	public Transform levelJoint3;
	
	public bool collisionInputClamp;
	public string hitPosition;
	
	public AudioSource[] audioSrc;
	
	public GameObject wheel;
	
	public GameObject rotatePoint;

	public Vector3 eulerAngleVelocity = new Vector3(0, 20, 0);
	
	public Vector3 eulerAngleVelocity1 = new Vector3(0, 0, 0);

	public Vector3 eulerAngleVelocity111 = new Vector3(100, 0, 0);

	public Vector3 eulerAngleVelocity222 = new Vector3(100, 0, 0);

	public Vector3 eulerAngleVelocity123 = new Vector3(0, 100, 0);

	public GameObject rockPrefab ;
	
	public GameObject sandQuad;
	public GameObject sandQuad2;
	
	public GameObject fallingSandParticle;
	
	public GameObject topSection;
	
	public bool fullRotate;
	
	public GameObject tempJoint;

	public float turnValue;

	public float moveValue;
	
	public bool updatePosOnce;
	
	Vector3 tempJoint2Value;
	
	public float joint3UpdateValue;
	public bool updateJoint3Bool;
	
	// Use this for initialization
	void Start () 
	{		
		// Filled in component order; UIManager toggles index 1, so this object needs at least two
		// AudioSources.
		audioSrc = GetComponents<AudioSource>();
		AudioListener.volume = 1;
	}
	
	/// <summary>
	/// Mode 2 hides both quads and spawns fallingSandParticle only if the first quad was showing;
	/// any other mode shows the first quad.
	/// </summary>
	public void activateSand(int mode)
	{
	if(mode == 2)
	{
		if(sandQuad.activeSelf == true)
		{
			Instantiate(fallingSandParticle, sandQuad.transform.position, sandQuad.transform.rotation );
		}
		sandQuad.SetActive(false);
		sandQuad2.SetActive(false);
	}
	else
	{
	sandQuad.SetActive(true);
	}
	}
	
	public void activateSand2()
	{	
	sandQuad2.SetActive(true);
	}
	
	public void updateSandPercentage()
	{
	}
	
	public void clampInput(string position)
	{
		
		collisionInputClamp = true;
		hitPosition = position;
	}
	
	public void freeInput()
	{
		collisionInputClamp = false;
	}
	
	void obstacleBrake()
	{
	transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Levers not assigned in the Inspector are looked up by tag each frame until found.
		if(levelJoint1 == null)
		{
			levelJoint1 = GameObject.FindGameObjectWithTag("lever1").transform;
		}
		if(levelJoint2 == null)
		{
			levelJoint2 = GameObject.FindGameObjectWithTag("lever2").transform;
		}
		if(levelJoint3 == null)
		{
			levelJoint3 = GameObject.FindGameObjectWithTag("lever3").transform;
		}
		
		// Set every frame, so it replaces the SoundValue volume UIManager applies in its Start.
		AudioListener.volume = 0.1f;
		if(Input.GetKey(KeyCode.LeftShift)) 
		{
		}
		
		// Reset every frame, so an Inspector value for jointSpeed has no lasting effect.
		jointSpeed = 75;
	}
	
	/// <summary>
	/// The wheel texture offset is Time.time times move times -10, e.g. move 0.1 at 20 seconds
	/// gives -20.
	/// </summary>
	public void updateExcavator(float turn, float move)
	{
		Debug.Log(move);
		turnValue = turn;

		moveValue = move;
		
		float offset = Time.time * moveValue * -10;
		wheel.GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(offset,0));
	}
	
	/// <summary>
	/// Example: value 0.1, jointSpeed 75 and a 0.02 second frame add 0.15 to rotationY and 0.3
	/// degrees to the lever. eulerAngles reads back in 0 to 360, so a lever angle that wraps past 0
	/// clamps to 306.
	/// </summary>
	public void updateJoint1(float value)
	{
		Joint1.GetComponent<MouseLook>().rotationY += value * jointSpeed * Time.deltaTime;
	Vector3 tempEuler1 = levelJoint1.transform.eulerAngles;
    tempEuler1.z += value * jointSpeed * Time.deltaTime * 2;
   levelJoint1.transform.eulerAngles = tempEuler1;

	levelJoint1.transform.eulerAngles = new Vector3(levelJoint1.transform.eulerAngles.x, levelJoint1.transform.eulerAngles.y, Mathf.Clamp(levelJoint1.transform.eulerAngles.z,232, 306));
	updatePosOnce = false;
	}
	
	public void updateJoint2(float value)
	{
		if(updatePosOnce == false)
		{
			updatePosOnce = true;
			
		}

		// Joints 2 and 3 negate the value, matching the unnegated offsets UIManager sends for
		// those levers.
		Joint2.GetComponent<MouseLook>().rotationY += -value * jointSpeed * Time.deltaTime;
	Vector3 tempEuler2 = levelJoint2.transform.eulerAngles;
    tempEuler2.z += -value * jointSpeed * Time.deltaTime * 2;
   levelJoint2.transform.eulerAngles = tempEuler2;

	levelJoint2.transform.eulerAngles = new Vector3(levelJoint2.transform.eulerAngles.x, levelJoint2.transform.eulerAngles.y,  Mathf.Clamp(levelJoint2.transform.eulerAngles.z,232, 306));
	}
	
	public void updateJoint3(float value)
	{
		updatePosOnce = false;
		Joint3.GetComponent<MouseLook>().rotationY += -value * jointSpeed * Time.deltaTime;
		Vector3 tempEuler3 = levelJoint3.transform.eulerAngles;
    tempEuler3.z += -value * jointSpeed * Time.deltaTime * 2;
    levelJoint3.transform.eulerAngles = tempEuler3;

	levelJoint3.transform.eulerAngles = new Vector3(levelJoint3.transform.eulerAngles.x, levelJoint3.transform.eulerAngles.y, Mathf.Clamp(levelJoint3.transform.eulerAngles.z,232, 306));
	}
	
	void FixedUpdate()
	{
		// Move values within 0.04 of zero are ignored; otherwise speed is 180 units per second per
		// unit, so 0.1 gives 18.
		if(moveValue > 0.04 || moveValue < -0.04)
		{
				// Translate works in local space, so its own forward is Vector3.forward.
				transform.Translate(Vector3.forward * moveValue * 180 * Time.deltaTime);
		}
		
	  // Turn values within 0.02 of zero are ignored; otherwise the rate is 100 degrees per second
	  // per unit about world up, so 0.17 gives 17.
	  if(fullRotate == false)
	  {
			if(turnValue > 0.02 || turnValue < -0.02 )
			{
			topSection.transform.RotateAround(rotatePoint.transform.position, Vector3.up, turnValue * 100 * Time.deltaTime); 
			}
	  }
	  else
	  {
		  if(turnValue > 0.02 || turnValue < -0.02 )
		  {
			transform.RotateAround(rotatePoint.transform.position, Vector3.up, turnValue * 100 * Time.deltaTime); 
		  }
	  }
	}
	
	/// <summary>
	/// Sent by UIManager.lockExcavatorBase.
	/// </summary>
	public void unlockWheels()
	{
		fullRotate = true;
	}
	
	public void lockWheels()
	{
		fullRotate = false;
	}

	public void LateUpdate()
	{
	}

}
