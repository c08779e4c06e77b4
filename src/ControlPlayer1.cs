using UnityEngine;

public class ControlPlayer1: MonoBehaviour {
	
	public float RunSpeed = 10f;
	
	void FixedUpdate () {
		float mx;
		// The "Horizontal" button gates the check but "Horizontal1" gives the value, so both must
		// be set up in Input settings.
		if(Input.GetButton("Horizontal"))
		{
			mx = Input.GetAxis("Horizontal1"); //Get the current position of the horizontal axis
			rigidbody2D.velocity = new Vector2(mx*RunSpeed,rigidbody2D.velocity.y);
		}
		if(Input.GetButton("Vertical"))
		{
			float my = Input.GetAxis("Vertical1"); //Get the current position of the vertical axis
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,my*RunSpeed);
		}
	}
}
