// Stand-in for the MouseLook script, which is not in this code: it turns its transform with the
// pointer's drag while enabled, and holds a joint's pitch at -rotationY.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public float sensitivityX;
	public float sensitivityY;
	public float rotationX;
	public float rotationY;

	void Update()
	{
		rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
		transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
	}

	public void activate() => enabled = true;
	public void deactivate() => enabled = false;
}
