using UnityEngine;

public class ControlPlayer2: MonoBehaviour {
	
	public float RunSpeed = 10f;
	
	void FixedUpdate () {
		float mx;
		// An axis is only written while its button is held, so released axes keep their physics
		// velocity.
		if(Input.GetButton("Horizontal2"))
		{
			mx = Input.GetAxis("Horizontal2"); //Get the current position of the horizontal axis
			rigidbody2D.velocity = new Vector2(mx*RunSpeed,rigidbody2D.velocity.y);
		}
		if(Input.GetButton("Vertical2"))
		{
			float my = Input.GetAxis("Vertical2"); //Get the current position of the vertical axis
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x,my*RunSpeed);
		}

	}
}
