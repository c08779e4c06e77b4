using UnityEngine;

public class ControlPlayer1: MonoBehaviour {
	
	public float RunSpeed = 10f;
	
	void FixedUpdate () {
		float mx;
		if(Input.GetButton("Horizontal1"))
		{
			mx = Input.GetAxis("Horizontal1"); //Get the current position of the horizontal axis
			rigidbody2D.velocity = new Vector2(mx*RunSpeed,rigidbody2D.velocity.y);
		}
		if(Input.GetButton("Vertical1"))
		{
			float my = Input.GetAxis("Vertical1"); //Get the current position of the vertical axis
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,my*RunSpeed);
		}
	}
}
