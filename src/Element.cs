/*
 * Handles fighting between body parts. When a part hits a part of a body whose parent has another
 * tag, the faster one pushes the other and sends it AddDamage. AddDamage slows time and plays
 * sounds through the object tagged Null, tints the part and spawns effects. When HP reaches zero,
 * it removes the part's joint and Element and retags it temp. A dead Head also frees every sibling
 * and scores when its body was not the player.
 */
using UnityEngine;

public class Element : MonoBehaviour {
	
	public float Damage=10f;
	public float MaxHP = 100;
	public float HP = 100;
	public float ForceBack=100f;
	public bool DontDamage;
	public GameObject  effect;
	public GameObject effect2;
	
	
	//Получение урона
	void OnCollisionEnter2D(Collision2D col) {
		if(col.gameObject.CompareTag("Element") || col.gameObject.CompareTag("Head")){//Условие активации удара
			// Parts whose parents share a tag count as one body, so a fighter never hurts itself.
			if(col.gameObject.transform.parent.tag != transform.parent.tag){//Если не свое тело
				//Условия проверки для более серьезного удара
				if(rigidbody2D.velocity.magnitude > col.gameObject.rigidbody2D.velocity.magnitude){
							col.gameObject.rigidbody2D.AddForce(rigidbody2D.velocity*ForceBack); //Бьем!
							col.gameObject.SendMessage("AddDamage",Damage);
				}
			
				
		}
			}
}	
	
	public void AddDamage (float damage) {
		GameObject.FindGameObjectWithTag("Null").SendMessage("Slow",0.15f);
		if(DontDamage)
		{//Отображение эффекта попадания по неуязвимому предмету
			Instantiate(effect2,transform.position,Quaternion.identity);
			GameObject.FindGameObjectWithTag("Null").SendMessage("Play","Block");
			return;
		}
		
		//Отнимаем жизнь и проверяем ее наличие
		HP -= damage;
		if(HP <= 0){//Если < или = 0 удаляем все скрипты, отвечающие за изменение
			GameObject.FindGameObjectWithTag("Null").SendMessage("Slow",0.5f);
			if(CompareTag("Head")){
				if(gameObject.GetComponent<ControlPlayer1>())
					Destroy(gameObject.GetComponent<ControlPlayer1>());
				if(gameObject.GetComponent<ControlPlayer2>())
					Destroy(gameObject.GetComponent<ControlPlayer2>());
				// The tag is read before the parent is retagged temp, which drops the body from
				// later Player and Frag searches.
				string parentTag = transform.parent.tag;
				transform.parent.tag="temp";
			
			for(int i=0;i<transform.parent.childCount;i++){
					Destroy(transform.parent.GetChild(i).GetComponent<HingeJoint2D>());
					Destroy(transform.parent.GetChild(i).GetComponent<Element>());
					transform.parent.GetChild(i).tag="temp";
			}
				if(parentTag!="Player"){
					GameObject.FindGameObjectWithTag("Null").SendMessage("AddScore",1);
				}
			}
			Destroy(gameObject.GetComponent<HingeJoint2D>());
			Destroy(gameObject.GetComponent<Element>());
			gameObject.tag="temp";
		}
		GameObject.FindGameObjectWithTag("Null").SendMessage("Play","Kick");
		GameObject.FindGameObjectWithTag("Null").SendMessage("AddBlood",transform.position);
		// Red grows by the fraction of HP lost: HP 75 of 100 adds 0.25.
		GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r+(1-HP/MaxHP),GetComponent<SpriteRenderer>().color.g,GetComponent<SpriteRenderer>().color.b);
		Instantiate(effect,transform.position,Quaternion.identity);//Покадровая анимация частиц
	
	}
}
