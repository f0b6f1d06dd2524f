/*
 * Runs a timed session by stepping through GameState values. The level and player selection events
 * fill in the settings and set the state to spinUp. Update then switches to running, counts
 * elapsed seconds up to the level length and moves to stopping. While a session is active,
 * keyboard, swipe and tilt input are merged each frame into the left, right, jump and roll flags
 * and sent out through OnButtonPressed. Session data lives in static fields that other scripts
 * read, so OnDestroy puts them back to their defaults before the reloaded scene's instance starts.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	/// <summary>
	/// The current level.
	/// level 1 = 0, level 2 = 1, level 3 = 2
	/// </summary>

	public static int level = -1;


	/// <summary>
	/// The player.
	/// </summary>

	public static int player = -1;

	/// <summary>
	/// Set to 0.75 on player selection, to gameSpeeds[level] at spin-up, eased toward 4 in the end
	/// state and set to 0 on reset.
	/// </summary>
	public static float gameSpeed = 0;

	public static float[] lengthSeconds = new float[3];
	public static float[] gameSpeeds = new float[3];

    /// <summary>
    /// Holds elapsed running seconds, which are compared with lengthSeconds[level].
    /// </summary>
    public static float currentdistanceMeters = 0;

	public static int bonesCollected = 0;

	public static int bonesCreated = 0;

	public static Vector3 levelCenter;

	public static float levelWidth;

	public static GameState rungameState = GameState.setup; 
	/// <summary>
	/// Starts out different from setup so that the first Update logs the initial state.
	/// </summary>
	private GameState lastState = GameState.end;


	public static AudioSource audioPlayer;
	
	/// <summary>
	/// Seconds a direction must stay held before HandleInput fires it again.
	/// </summary>
	public float controlReEnableTime;

	public bool left, right, jump, roll;

	public MegaBend bendScript;

    public float oscillateDegrees;

    public GameObject UILevelSelect;
    public UILabel scoreCounter;
	public GameObject BotjesCounter;

	public Transform PlayerRoot;


    public delegate void Reset();
    public delegate void ButtonPressed(bool left, bool right, bool jump, bool roll);
    public static event ButtonPressed OnButtonPressed;


    /// <summary>
    /// Cleared after one swipe fires, so a single drag yields at most one action.
    /// </summary>
    bool swipeStarted = false;
    Vector2 swipeStartPosition;

	/// <summary>
	/// Tilt is ignored while this cooldown is above zero.
	/// </summary>
	float tilttimer;
	
    void Awake() {
        UISelectLevel.onSelectLevel += OnSelectLevel;
        UISelectPlayer.onSelectPlayer += OnSelectPlayer;

        audioPlayer = GetComponent<AudioSource>();
    }

	/// <summary>
	/// Called at the end of OnSelectPlayer to log errors and apply defaults for settings that are
	/// still unset. Only index 0 of lengthSeconds is checked.
	/// </summary>
	void AfterStart () {
		if (level < 0 || level > 2) {
			level = 0;
			Debug.LogError("Level wasn't set, set to 1 as default!");
		}
		if (gameSpeed == 0) {
			Debug.LogError("gamespeed was 0, set to 1 automatically!");
			gameSpeed = 1;
		}
		if (controlReEnableTime == 0) {
			Debug.LogError("reEnableTimer was 0, always recursive controls!");
		}
		if (lengthSeconds[0] == 0) {
			Debug.LogError("lengthSeconds was 0, the background won't move and game would instantaniously finish!");
		}
		if (player == -1) {
			Debug.LogError("Player was not set, set to 0 as default!");
			player = 0;
		}
	}

	// Update is called once per frame
	void Update () {
		// Lasts one frame. The state becomes running before oscillateRoad is called, so that it
		// starts the repeating sway rather than the return to flat.
		if (rungameState == GameState.spinUp) {
			gameSpeed = gameSpeeds[level];

			rungameState = GameState.running;
			oscillateRoad();

			BotjesCounter.SetActive(true);

		}
		if (rungameState == GameState.spinUp || rungameState == GameState.running || rungameState == GameState.stopping) {
			// HandleInput clears all four flags, so it must run before touch and tilt, which only
			// set flags.
			HandleInput();
			
			HandleTouch();

			HandleTilt();


            if (OnButtonPressed != null)
                OnButtonPressed(right, left, jump, roll);


			scoreCounter.text = bonesCollected.ToString();

		}
		
		// Moves speed toward 4 by 0.02 per frame and clamps any overshoot. From 5.5 this takes 75
		// frames.
		if (rungameState == GameState.end) {
			float targetSpeed = 4;
			if (gameSpeed > targetSpeed) {
				gameSpeed -= 0.02f;
				if (gameSpeed < targetSpeed) {
					Debug.Log("gamespeed normalized");
					gameSpeed = targetSpeed;
				}
			}
			if (gameSpeed < targetSpeed) {
				gameSpeed += 0.02f;
				if (gameSpeed > targetSpeed) {
					Debug.Log("gamespeed normalized");
					gameSpeed = targetSpeed;
				}
			}
			
		}

        if (rungameState == GameState.running) {
			
            currentdistanceMeters += Time.deltaTime; 
			
            // With a length of 45, stopping begins after 45 running seconds. The road sway then
            // flattens when its current tween completes.
            if (currentdistanceMeters >= lengthSeconds[level]) {
				
				rungameState = GameState.stopping;
			}
            
        }
		
		// resetbool lets this block run only once: it shows winScreen, schedules reloadLevel in 4
		// seconds and clears the session data. The field is not static, so the reloaded instance
		// starts with it false.
		if (rungameState == GameState.reset && !resetbool) {
			print("DOE DIT 1 keer");
			
			winScreen.SetActive(true);
			Invoke("reloadLevel", 4);

			rungameState = GameState.setup;

			currentdistanceMeters = 0;
			
			player = -1;
			gameSpeed = 0;
		
			bonesCollected = 0;
			bonesCreated = 0;

			BotjesCounter.SetActive(false);

			bendScript.angle = 0;
			resetbool = true;
		}
            
        if (rungameState != lastState) {
			print(rungameState.ToString());
			lastState = rungameState;
		}
	}

	/// <summary>
	/// Loading the scene again destroys this object, and its OnDestroy resets the static fields.
	/// </summary>
	void reloadLevel () {
		audioPlayer = null;
		Application.LoadLevel(Application.loadedLevel);
	}

    void HandleInput() {
		left = false;
		right = false;
		jump = false;
		roll = false;

		// A direction fires only when it differs from the remembered value. For example, holding
		// right fires on the first frame, then stays silent while the hold timer grows.
		if (Input.GetAxisRaw ("Horizontal") == 1 && lastHorizontal != 1) {
			right = true;
		}
		if (Input.GetAxisRaw ("Horizontal") == -1 && lastHorizontal != -1) {
			left = true;
		}
		
		
		if (Input.GetAxisRaw ("Vertical") == 1 && lastVertical != 1) {
			jump = true;
		}
		if (Input.GetAxisRaw ("Vertical") == -1 && lastVertical != -1) {
			roll = true;
		}
		
		if (Input.GetAxisRaw ("Horizontal") == lastHorizontal) {
			reEnableTimerHorizontal += Time.deltaTime;
		} else {
			reEnableTimerHorizontal = 0;
		}
		if (Input.GetAxisRaw ("Vertical") == lastVertical) {
			reEnableTimerVertical += Time.deltaTime;
		} else {
			reEnableTimerVertical = 0;
		}

		lastHorizontal =  Input.GetAxisRaw ("Horizontal");
		lastVertical = Input.GetAxisRaw ("Vertical");

		// Forgetting a direction after controlReEnableTime seconds lets it fire again on the next
		// frame. With a time of 0 the check is always true, so a held key fires every frame.
		if (reEnableTimerHorizontal >= controlReEnableTime) {
			lastHorizontal = 0;
			reEnableTimerHorizontal = 0;
		}
		if (reEnableTimerVertical >= controlReEnableTime) {
			lastVertical = 0;
			reEnableTimerVertical = 0;
		}

	}

	private float lastHorizontal;
	private float lastVertical;

	private float reEnableTimerHorizontal;
	private float reEnableTimerVertical;

	void HandleTilt () {
		if (tilttimer > 0) {
			tilttimer -= Time.deltaTime;
		} else {
			// Tilting past 0.2 in either direction sets one flag and starts a 0.6 second cooldown.
			if (Input.acceleration.x > 0.2) {
				right = true;	
				tilttimer = 0.6f;
			} else if (Input.acceleration.x < -0.2) {
				left = true;
				tilttimer = 0.6f;
			}
		}
	}

	void HandleTouch() {

		//if UI button is clicked, the screen shouldn't respond also.
		if (!UIClick.clicked) {

			for (int i = 0; i < Input.touchCount; i++) {
				
				if (Input.GetTouch(i).phase == TouchPhase.Began) {

					swipeStarted = true;
					swipeStartPosition = Input.GetTouch(i).position;
					print("start swipe");
				}
				if (Input.GetTouch(i).phase == TouchPhase.Moved) {
					if (swipeStarted) {

						// Fires once the finger is more than 20 pixels from the start, and the
						// angle picks the action. A move of (30, 5) gives about 9.5 degrees, so
						// right. Downward swipes and angles of exactly ±45 or 135 set nothing.
						if (Vector2.Distance(Input.GetTouch(i).position, swipeStartPosition) > 20) {
							float deltaY = Input.GetTouch(i).position.y - swipeStartPosition.y;
							float deltaX = Input.GetTouch(i).position.x - swipeStartPosition.x;
			
							float angle = Mathf.Atan2(deltaY,deltaX) * Mathf.Rad2Deg;

                            if (angle > -45 && angle < 45) {
                                right = true;
                            }
                            else if (angle > 45 && angle < 135) {
                                jump = true;
                            }
                            else if (angle > 135 || angle < -135) {
                                left = true;
                            }
                            
                            swipeStartPosition = Vector2.one;
                            swipeStarted = false;
 						}
					}
				}
			}
		}
	}


    /// <summary>
    /// While running, each tween's oncomplete calls this again to pick a new random target.
    /// Otherwise it eases back to 0 over 2.5 seconds with no oncomplete, which ends the chain.
    /// </summary>
    void oscillateRoad() {

        if (rungameState == GameState.running) {
            iTween.ValueTo(gameObject, iTween.Hash("from", bendScript.angle, "to", Random.Range(-oscillateDegrees, oscillateDegrees), "time", Random.Range(6f, 8f), "easetype", iTween.EaseType.easeInOutCubic, "oncomplete", "oscillateRoad", "onupdate", "updateangle"));
        }
        else {
            iTween.ValueTo(gameObject, iTween.Hash("from", bendScript.angle, "to", 0f, "time", 2.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "updateangle"));
        }
    }

    //we need to round the bendScript value more otherwise it slowly modulates the angle and wraps
    void updateangle(float _angle) {
        // Rounds to two decimals, for example 12.3456 becomes 1234.56, then 1235, then 12.35.
        _angle *= 100;
        bendScript.angle = Mathf.Round(_angle) / 100;
    }

    void OnSelectLevel(int _level) {
        level = _level;
    }

    /// <summary>
    /// Fills the level tables and sets spinUp, so the next Update starts the session at
    /// gameSpeeds[level].
    /// </summary>
    void OnSelectPlayer (int _player) {
        player = _player;

		gameSpeed = 0.75f;
		lengthSeconds[0] = 45;
		lengthSeconds[1] = 45;
		lengthSeconds[2] = 45;

		gameSpeeds[0] = 3.5f;
		gameSpeeds[1] = 4.5f;
		gameSpeeds[2] = 5.5f;
        
        rungameState = GameState.spinUp;

        AfterStart();
    }

    void OnMenuItem(string _item, bool _itemState) {


    }


    bool resetbool;
    public GameObject winScreen;
	/// <summary>
	/// Clears the same session data as the reset block but shows the level select instead of
	/// reloading. It leaves level and the state unchanged.
	/// </summary>
	void OnResetMethod() {
        currentdistanceMeters = 0;

		player = -1;
        gameSpeed = 0;
		
		bonesCollected = 0;
		bonesCreated = 0;

        BotjesCounter.SetActive(false);

        UILevelSelect.SetActive(true);

        bendScript.angle = 0;
    }
	
	/// <summary>
	/// Static fields keep their values across scene loads, so this puts them back to their initial
	/// values and unsubscribes the handlers added in Awake.
	/// </summary>
	void OnDestroy () {
		level = -1;
		player = -1;

		gameSpeed = 0;
		lengthSeconds = new float[3];
		gameSpeeds = new float[3];
        currentdistanceMeters = 0;
		
		bonesCollected = 0;
		bonesCreated = 0;
		
		levelCenter = Vector3.zero;
		levelWidth = 0;

		rungameState = GameState.setup;

		audioPlayer = null;

        UISelectLevel.onSelectLevel -= OnSelectLevel;
        UISelectPlayer.onSelectPlayer -= OnSelectPlayer;
    }
}
