using UnityEngine;

public class MENU_GAME : MonoBehaviour {
	public GameObject Player1;
	public GameObject Frag;
	public int FragCount;
	public Transform[] StartPosition; //Массив стартовых позиций
	private int Score;
	public UnityEngine.UI.Text ScoreText;
	public UnityEngine.UI.Text BestScoreText;
	public GameObject[] Menu; //Все слои меню
	public AudioClip Kick; //Звук при ударе
	public AudioClip Block; //Звук при столкновении
	public AudioClip Button; //Звук кнопок
	public Vector3[] MenuPos; //Позиция камеры мод=слой меню
	public int MenuMod;//Модификатор меню
	public float SlowMoStrange = 0.2f; //Эффект замедления времени
	public float SlowMoInterval = 1f;	//Интервал замедления времени
	private float SlowMoTimer = 1f;
	public GameObject[] Blood; //Массив кровавых пятен
	public int MaxTempObj = 10; //Маскимальное допустимое кол-во объектов
	
	
	// Use this for initialization
	void Start () {
		Score = 0;
		ScoreText.text = "0";
		FragCount=1;
		// Time stays frozen until a mode change; only mode 1 runs the game.
		Time.timeScale = 0; 
		SetMode(0);
		SetParam();
	}
	
	// Update is called once per frame
	void Update () {
		//Эффект замедления
		if(Time.time - SlowMoTimer > SlowMoInterval && MenuMod >= 1) { Time.timeScale = 1; SlowMoEffect(false);}
		//Если Игрок удален - отображаем смерть
		if(GameObject.FindGameObjectsWithTag("Player").Length == 0){SetMode(2);}
		
		//Камера плавно следует за игроком в режиме игре или за камерой главного меню
		if(MenuMod == 1){
			// Child 1 of the player is the point the camera follows.
			var T = GameObject.FindGameObjectWithTag("Player").transform.GetChild(1).position;
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,new Vector3(T.x,T.y,Camera.main.transform.position.z),0.2f);
		}
		else{
			// MenuPos must have an entry for each mode index.
			Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position,MenuPos[MenuMod],0.2f);
		}
		
	}
	//Эффект замедления
	public void SlowMoEffect(bool on){ 
		if(on){Camera.main.GetComponent<MotionBlur>().enabled = true;}
		else{Camera.main.GetComponent<MotionBlur>().enabled = false;}
	}
	/// <summary>
	/// Menu must have an entry for each mode index; only the chosen layer stays active.
	/// </summary>
	public void SetMode(int newMod){
		MenuMod = newMod;
		if(MenuMod == 1)
		 {
			Time.timeScale = 1; 
		}
		else
		{
			Time.timeScale = 0;
		}
		Menu[newMod].SetActive(true);
		for(int i=0;i<Menu.Length;i++){
			if(i!=MenuMod){
				Menu[i].SetActive(false);
			}
		}
	}
	
	public void Restart(){
		// The best score is saved before Start resets Score to 0.
		SetParam();
		// Start resets FragCount to 1, so each match begins with one opponent.
		Start();
	//Очищаем последний матч
		GameObject[] TempObj = GameObject.FindGameObjectsWithTag("temp");
		GameObject[] Player = GameObject.FindGameObjectsWithTag("Player");
		GameObject[] Fragger = GameObject.FindGameObjectsWithTag("Frag");
		for(int j=0;j<TempObj.Length;j++){Destroy(TempObj[j]);}
		for(int j=0;j<Player.Length;j++){Destroy(Player[j]);}
		for(int j=0;j<Fragger.Length;j++){Destroy(Fragger[j]);}
	//Создаем нового игрока
		Instantiate(Player1,StartPosition[Random.Range(0,StartPosition.Length)].position,Quaternion.identity);
		for(int i=0; i<FragCount;i++)
		{
		Instantiate(Frag,StartPosition[Random.Range(0,StartPosition.Length)].position,Quaternion.identity);
		}
		// Mode 1 restarts time, which Start had set to 0.
		SetMode(1);
	}
	public void Quit(){
		Application.Quit();
	}
	public void Play(string sound){//Воспроизведение звуков
		if(sound=="Kick"){
			audio.PlayOneShot(Kick);
		}
		else if(sound=="Block"){
			audio.PlayOneShot(Block);
		}
		else if(sound=="Button"){
			audio.PlayOneShot(Button);
		}
	}	
	public void AddBlood(Vector3 position){//Спавнит кровь
		GameObject blood =Instantiate(Blood[Random.Range(0,Blood.Length)],position,Quaternion.identity) as GameObject;
		// The scale falls between 0.1 and 1.
		var Size = Random.Range(0.1f,1);
		blood.transform.localScale = new Vector3(Size,Size,1);
		// A fixed z of -0.5 places the blood at the same depth every time.
		blood.transform.position = new Vector3(blood.transform.position.x,blood.transform.position.y,-0.5f);
	}
	public void Slow(float interval){//Замедление времени и его кадровые настройки
		SlowMoInterval = interval;
		// The interval is measured in game seconds from Time.time, which runs slowed, so a 0.5 call gives
		// half a second of game time.
		Time.timeScale = SlowMoStrange;
		SlowMoTimer = Time.time;
		SlowMoEffect(true);
	}
	public void AddScore(int points){
		Score += points;
		ScoreText.text = Score.ToString();
		// One more opponent is added every fifth point, e.g. at scores 5, 10 and 15.
		if(Score%5 == 0)
		{
			FragCount++;
		}
		// New opponents only spawn once the whole wave is gone.
		if(GameObject.FindGameObjectsWithTag("Frag").Length == 0){
			for(int i=0; i<FragCount;i++)
		{
		Instantiate(Frag,StartPosition[Random.Range(0,StartPosition.Length)].position,Quaternion.identity);
		}
		}
		ClearScene();
	}
	public void ClearScene(){
		//Очищаем временные объекты
		GameObject[] TempObj = GameObject.FindGameObjectsWithTag("temp");
		if(TempObj.Length > MaxTempObj){
			// Only the first found objects beyond MaxTempObj are removed, e.g. 13 found with a
			// limit of 10 removes 3.
			for(int j=0;j<TempObj.Length-MaxTempObj;j++){Destroy(TempObj[j]);}
		}

	}
	public void SetParam(){
		// A missing key reads as 0, so any positive score is saved the first time.
		if(Score>PlayerPrefs.GetInt("BestScore")){PlayerPrefs.SetInt("BestScore",Score);}
		BestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
	}
	public void OnDestroy(){
		SetParam();
	}
}
