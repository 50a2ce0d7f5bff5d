/*
 * Runs a timed game of catching falling candy as a string-keyed state machine, driven entirely
 * from OnGUI. etat selects which screen method runs, and buttons change etat. Both "init" and
 * "next" set up a level's parameters and then switch to "game". During play, arrow keys move the
 * monster, a candy spawns above a random spot about once a second, and score mirrors monster.mark.
 * When time runs out, score compared with requiredMark chooses win or loose, while a bad candy
 * setting monster.loose forces loose.
 */
using UnityEngine;

public class game : MonoBehaviour {
	/// <summary>
	/// Holds one of the case labels handled in OnGUI and starts on the menu screen.
	/// </summary>
	public string etat = "menu";
	/// <summary>
	/// timer is the Time.time at which the current stretch of play began, and timeLimit is the
	/// seconds still left as of timer; a pause shrinks timeLimit.
	/// </summary>
	public float timeLimit;
	public float timer;
	public Texture2D menu;
	public Texture2D menuL;
	public Texture2D menuW;
	public Texture2D boutonS;
	public Texture2D boutonC;
	public Texture2D boutonQ;
	public Texture2D boutonR;
	public Texture2D boutonN;
	public Texture2D boutonP;
	public int score;
	/// <summary>
	/// Keeps the level 1 score so that onQuit can show a total after level 2.
	/// </summary>
	public int oldSocre;
	private GameObject fire;
	private int requiredMark;
	/// <summary>
	/// Share of spawns that are bad candy: 0 on level 1 and 0.2 on level 2.
	/// </summary>
	private float badPercent;
	public GameObject boulet;
	public GameObject boulet1;
	public GameObject badBoulet;
	public monster monster;
	private int level;
	private float xx;
	private float yy;
	private float zz;
	private float vitesse;
	private string move;
	
	public GUISkin gameSkin;
	
	// Use this for initialization
	void Start () {
		badPercent = 0;
	}
	
	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// OnGUI can run several times per frame, so onGame moves and spawns only at the frame's Repaint
	/// event.
	/// </summary>
	void OnGUI(){
		GUI.skin = gameSkin;
		switch (etat) {
		case "menu":
			onMenu ();
			break;
		case "init":
			onInit ();
			break;
		case "game":
			onGame ();
			break;
		case "pause":
			onPause ();
			break;
		case "win":
			onWin ();
			break;
		case "loose":
			onLoose ();
			break;
		case "quit":
			onQuit ();
			break;
		case "next":
			onNext ();
			break;
		
		}
		
	}
	
	void onInit(){
		level = 1;
		badPercent = 0;
		// Drag is set on the prefabs, so every later Instantiate copies it; 2 here against 1 on
		// level 2 makes level 2 candy fall faster.
		boulet.rigidbody.drag =2;
		boulet1.rigidbody.drag = 2;
		badBoulet.rigidbody.drag = 2;
		monster.loose = false;
		monster.mark = 0;
		score = 0;
		oldSocre = 0;
		move = "stop";
		xx = yy = zz = 0;
		vitesse = 6f;
		timer = Time.time;
		timeLimit = 30;
		requiredMark = 5;
		etat = "game";
	}

	void onNext(){
		// Saves the score only when leaving level 1, because a level 2 retry from onLoose also
		// comes here and would otherwise overwrite it with the level 2 score.
		if (level == 1)
			oldSocre = score;
		level = 2;
		requiredMark = 5;
		timer = Time.time;
		timeLimit = 30;
		monster.mark = 0;
		score = 0;
		badPercent = 0.2f;
		boulet.rigidbody.drag =1;
		boulet1.rigidbody.drag = 1;
		badBoulet.rigidbody.drag = 1;
		etat = "game";
		// Cleared here too, so that retrying level 2 after a bad candy does not lose it at once.
		monster.loose = false;

	}
	
	void onQuit() {
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), menu);
		GUI.TextArea (new Rect (Screen.width / 5, Screen.height / 7 * 4, Screen.width / 5 * 3, Screen.height / 10), "YOUR TOTAL SCORE IS: " + (score + oldSocre) );
	}

	void onGame() {
		if (Event.current.type == EventType.Repaint) {
			onKey ();
			// Spawns once a second, in the first frame after each whole second.
			if (Time.time % 1 < Time.deltaTime)
				onBonus ();
		}
		if (GUI.Button (new Rect (50, 100, 200, 100), boutonP)){
			// Stores only the time still left, e.g. timer 10, limit 30, paused at 22 gives limit
			// 18.
			timeLimit -= Time.time - timer;
			etat = "pause";
		}
		// Copied on every GUI event, so score always reflects the monster's current count.
		score = monster.mark;
		GUI.TextArea (new Rect (50, 300, 100, 25), " SCORE:" + score);
		// The cast truncates, so 2.9 s shows as 2.
		int t = (int)(timeLimit + timer - Time.time);
		GUI.TextArea(new Rect(50,400,200,25), " Time remaining: " + t + " s");
		int n = requiredMark -score ;
		// n goes negative once the quota is passed, so it is clamped to 0 for display.
		if(n<0)
			GUI.TextArea (new Rect (50, 500, 200, 25), " You need to eat: " + "0" + " candy");
		else
			GUI.TextArea (new Rect (50, 500, 200, 25), " You need to eat: " + n + " candy");

		if (timer + timeLimit < Time.time)
		{
			if(score<requiredMark)
				etat = "loose";
			else
				etat = "win";
		}
		// Checked after the timer, so a bad candy overrides a win reached in the same call.
		if (monster.loose)
			etat = "loose";
	}
	
	void onPause() {
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), menu);
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 4, Screen.width / 3, Screen.height / 10), boutonC)) {
			// Restarts the clock against the shortened limit; resuming at 40 after the pause above
			// leaves 18 s.
			timer = Time.time;
			etat = "game";
		}
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 5, Screen.width / 3, Screen.height / 10), boutonQ)) {
			etat = "quit";
		}
		
	}
	
	void onWin() {
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), menuW);
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 9 * 5, Screen.width / 3, Screen.height / 10), boutonR)) {
			etat = "init";//restart
		}
		// The next-level button is offered only after level 1, since only two levels exist.
		if (level == 1){
			if(GUI.Button(new Rect(Screen.width/3,Screen.height/9*6,Screen.width/3,Screen.height/10),boutonN)){
				etat = "next";
			}
		}
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 9 * 7, Screen.width / 3, Screen.height / 10), boutonQ)) {
			etat = "quit";
		}
	}
	
	void onLoose() {
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), menuL);
		if (level == 1){
			if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 4, Screen.width / 3, Screen.height / 10), boutonR)) {
				etat = "init";//restart
			}
		}
		// On level 2, retry goes through onNext so the player stays on level 2 with level 1's
		// score kept.
		if (level == 2){
			if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 4, Screen.width / 3, Screen.height / 10), boutonR)) {
				etat = "next";
			}
		}
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 5, Screen.width / 3, Screen.height / 10), boutonQ)) {
			etat = "quit";
		}
		
	}

	
	void onMenu() {
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), menu);
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 4, Screen.width / 3, Screen.height / 10), boutonS)) {
			etat = "init";
		}
		if (GUI.Button (new Rect (Screen.width / 3, Screen.height / 7 * 5, Screen.width / 3, Screen.height / 10), boutonQ)) {
			etat = "quit";
		}
		
	}
	void onKey() {
		if (Input.GetKeyDown (KeyCode.UpArrow))
			move = "up";
		if (Input.GetKeyDown (KeyCode.DownArrow))
			move = "down";
		if (Input.GetKeyDown (KeyCode.RightArrow))
			move = "right";
		if (Input.GetKeyDown (KeyCode.LeftArrow))
			move = "left";

		// Stops only if the released key matches the current direction, so releasing an older key
		// keeps the newer direction.
		if (Input.GetKeyUp(KeyCode.UpArrow) && move == "up" || Input.GetKeyUp(KeyCode.DownArrow) && move == "down" || Input.GetKeyUp(KeyCode.RightArrow) && move == "right" || Input.GetKeyUp(KeyCode.LeftArrow) && move == "left")
			move = "stop";

		// Beyond ±4 on x or z, only moving outward is stopped; the monster can still move back.
		if (monster.transform.position.x > 4.0f && move == "right" ||monster.transform.position.x < -4.0f && move == "left" || monster.transform.position.z > 4.0f && move == "up" || monster.transform.position.z <-4.0f && move == "down")
			move = "stop";

		onMove();
	}
	/// <summary>
	/// Translate uses the monster's local axes, moving vitesse units per second by scaling with
	/// deltaTime.
	/// </summary>
	void onMove() {
		switch (move) {
		case "up":
			monster.transform.Translate(Vector3.down*vitesse*Time.deltaTime);
			break;
		case "down":
			monster.transform.Translate(Vector3.up*vitesse*Time.deltaTime);
			break;
		case "right":
			monster.transform.Translate(Vector3.right*vitesse*Time.deltaTime);
			break;
		case "left":
			monster.transform.Translate(Vector3.left*vitesse*Time.deltaTime);
			break;
		case "stop":
			break;
		
		}
	}
	
	void onBonus() {
		// A value in [0, 2) splits good candy roughly evenly between the two prefabs.
		float bonus = Random.Range (0.0F, 2f);
		// Spawn x and z reach ±4.5, slightly past the ±4 the monster can reach.
		xx = Random.Range (-4.5f, 4.5f);
		zz = Random.Range (-4.5f, 4.5f);
		yy = 8.0f;
		// A bad candy comes with probability about badPercent.
		if (Random.value <1-badPercent){
		if (bonus < 1)
			fire = (GameObject)Instantiate (boulet, new Vector3 (xx, yy, zz), transform.rotation);
		else
			fire = (GameObject)Instantiate (boulet1, new Vector3 (xx, yy, zz), transform.rotation);
		}
		else
			fire = (GameObject)Instantiate (badBoulet, new Vector3 (xx, yy, zz), transform.rotation);
	}
}
