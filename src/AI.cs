/*
 * Moves an enemy body by alternately pushing toward the Player object's second child and idling,
 * switching every IntervalAI seconds until its tag becomes temp.
 */
using UnityEngine;

public class AI : MonoBehaviour {
	//Активация иддл
	private float timer;
	private bool move = true;
	//Настройки
	public float IntervalAI = 5.0f;
	public float force = 10f;
	
		
	
	void Start () {
		timer = Time.time;
	}
	void FixedUpdate() {
		//Таймер
		if(Time.time - timer > IntervalAI && tag!="temp"){
			move = !move;
			timer = Time.time;
		}
		//Перемещение
		if(move && tag!="temp" && GameObject.FindGameObjectWithTag("Player")){
			// Force grows with distance: an offset of (3,4) and force 10 push with (30,40).
			rigidbody2D.AddForce((GameObject.FindGameObjectWithTag("Player").transform.GetChild(1).position-transform.position)*force);
		}
	}
}
