/*
 * Drives the body from the first touch, setting velocity to that touch's per-frame drag times
 * RunSpeed and then clamping each axis to plus or minus MaxSpeed.
 */
using UnityEngine;

public class AndroidControll : MonoBehaviour {
	public float RunSpeed = 10;
	public float MaxSpeed = 10;
	// Update is called once per frame
	void Update () {
if (Input.touchCount>= 1){
	  // With no touch, velocity is left as it was, so the body keeps drifting.
	  gameObject.rigidbody2D.velocity= Input.GetTouch(0).deltaPosition*RunSpeed;
		if(gameObject.rigidbody2D.velocity.x > MaxSpeed) { gameObject.rigidbody2D.velocity = new Vector2(MaxSpeed,gameObject.rigidbody2D.velocity.y);}
		if(gameObject.rigidbody2D.velocity.x < -MaxSpeed) { gameObject.rigidbody2D.velocity = new Vector2(-MaxSpeed, gameObject.rigidbody2D.velocity.y);}
		if(gameObject.rigidbody2D.velocity.y > MaxSpeed) { gameObject.rigidbody2D.velocity = new Vector2(gameObject.rigidbody2D.velocity.x, MaxSpeed);}
		if(gameObject.rigidbody2D.velocity.y < -MaxSpeed) { gameObject.rigidbody2D.velocity = new Vector2(gameObject.rigidbody2D.velocity.x, -MaxSpeed);}
	}
	}
	public void SetSpeed(float speed){
		RunSpeed = speed;
		// SetSpeed(2) gives RunSpeed 2 and MaxSpeed 10.
		MaxSpeed = speed * 5;
	}
}
