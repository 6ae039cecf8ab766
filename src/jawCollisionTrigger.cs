/*
 * Lets a digging jaw scrape terrain and carry pipes. Each frame a 2-unit ray cast down from the
 * jaw either grabs a pipe, freezing it and parenting it to the jaw, or damages the terrain, counts
 * the hit and sends messages to the Player object. A held pipe drops one second after a joint
 * angle passes its limit, or at once on the T key, and physics steps cancel any upward jaw
 * velocity.
 */
using UnityEngine;

public class jawCollisionTrigger : MonoBehaviour {

	public TerrainDeformer deformer;
	public GameObject dustParticle;
	public GameObject tempParticle;
	public bool spawnParticle;
	public int hitCounter;
	public excavatorControlManager excav;
	public GameObject player; 
	public GameObject pipe;
	public bool pipeRelease;
	public bool canSensePipe;
	public GameObject joint3;
	public GameObject joint2;

	void Start () {
	
		if(GameObject.FindGameObjectWithTag("Terrain") != null)
		{
		deformer = GameObject.FindGameObjectWithTag("Terrain").transform.GetComponent<TerrainDeformer>();

		}
		player = GameObject.FindGameObjectWithTag("Player");

		excav = player.transform.GetComponent<excavatorControlManager>();

		joint3 = GameObject.FindGameObjectWithTag("joint3");
		joint2 = GameObject.FindGameObjectWithTag("joint2");
	}

	void FixedUpdate()
	{
	
			Vector3 vel = GetComponent<Rigidbody> ().velocity;

			// Only a positive vertical speed is zeroed, so the jaw can still move down or
			// sideways.
			if (vel.y > 0) {

				vel.y = 0;
				GetComponent<Rigidbody> ().velocity = vel;
		}
	}

	// Update is called once per frame
	void Update () {
	
		if(joint3 == null)
		{
			joint3 = GameObject.FindGameObjectWithTag("joint3");
		}
		// This runs every frame while the angle stays under the limit, so several delayed
		// tripperPipe calls can queue up; after the first has cleared pipe, its null check makes
		// the rest do nothing.
		if(joint3.GetComponent<MouseLook> ().rotationY < 25  && pipe != null)
		{
				
			Invoke ("tripperPipe",1f);
				
		}

		if(joint2.GetComponent<MouseLook> ().rotationY < -50 && pipe != null)
		{
			
			Invoke ("tripperPipe",1f);
			
		}

		if(Input.GetKeyDown(KeyCode.T) && pipe != null)	
		{
			pipe.transform.parent = null;
			pipe.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		}

		Vector3 up = transform.TransformDirection (Vector3.up);
		Debug.DrawRay(transform.position, -up*2f,Color.green); 
		RaycastHit hit;
		

		if (Physics.Raycast (transform.position, -up, out hit, 2f)) {				

				// pipeRelease stays true while a pipe is held, so the ray does not grab another
				// pipe until tripperPipe clears it.
				if(hit.collider.gameObject.tag == "Pipe" && !pipeRelease && canSensePipe)
				{

				pipe = hit.collider.gameObject;
				pipe.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				pipe.transform.parent = this.transform;
				pipeRelease = true;	

				}

			if(hit.collider.gameObject.tag == "Terrain")
			{
				excav.jointSpeed = 1;
				deformer.Damage (hit.point, 20f);
				hitCounter += 1;
				
				
				GameObject.FindGameObjectWithTag("Player").SendMessage("activateSand",1);

					
				if(tempParticle == null && spawnParticle == true)
				{
				tempParticle = Instantiate (dustParticle, hit.point, transform.rotation) as GameObject;
					
				}
				
				// hitCounter is never reset here, so once five terrain hits are counted, the
				// second sand message goes out on every frame the ray still hits terrain.
				if(hitCounter > 4)
				{
					
					GameObject.FindGameObjectWithTag("Player").SendMessage("activateSand2");

				}
				
			}

				


				
			}

		}

void tripperPipe()
{
	if(pipe!=null){
	pipe.transform.parent = null;
	pipe.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	pipe = null;
	pipeRelease = false;
		}

	}




	void OnCollisionEnter(Collision collision)
	 {
				if(collision.gameObject.tag == "Terrain")
				{
					ContactPoint contact = collision.contacts[0];
					
					deformer.Damage (contact.point, 15f);
				}

       			 	}

			}
