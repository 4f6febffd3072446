/*
 * Drives a level's flow through GameState in one of three modes. Single-player levels wait frozen
 * at timeScale 0 for a first click, count down the scene's EnemyAI and declare a win at zero.
 * Multiplayer starts at once. Survival mode, chosen when a SurvivalSettings object exists, runs
 * timed waves instead: TimeExpired spawns a wave, each kill reported to DecreaseEnemiesCount
 * raises a kill total and leaves enemyList, and an empty list shows the wave-completed panel,
 * which hides itself after two seconds and starts the next countdown. ShowGameOver fades the HUD,
 * shows the result, may show an ad, stores the survival best and freezes time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Globalization;
using I2.Loc;

public class Gameplay : MonoBehaviour {

	//Panels
	public CanvasGroup ingamePanel;
	public CanvasGroup winPanel;
	public CanvasGroup losePanel;
	public bl_PauseMenu pausePanel;
	public CanvasGroup loadingPanel; 
	public CanvasGroup shopPanel; 
	public CanvasGroup survivalWaveCompletedPanel;
	public CanvasGroup ScoreUiMultiplayer;

	//others
	public GameObject startText; 
	public UnityEngine.UI.Text enemyCounterText;
	public GameObject SurvivalStartGroup;
	public UnityEngine.UI.Text SurvivalWaveText;
	public UnityEngine.UI.Text SurvivalStatsText;
	public UnityEngine.UI.Text SurvivalStatsRecord;
	public UnityEngine.UI.Text TimerText;
	public int SurvivalTimerMax = 4;
	Multiplayer _multiplayer = null;
	Spawn _spawn;
	AdsBehaviour _ads;
	TimeController _time;
	public AudioClip WinSound;
	public AudioClip LoseSound;

	[HideInInspector]
	public GameState currentGameState = GameState.None;
	int enemiesLeft;
	SurvivalSettings _survivalSettingsControler;
	int Wave;
	public List<GameObject> enemyListReference;
	[SerializeField] public List<EnemyAI> enemyList = new List<EnemyAI>();
	bool isSurvivalPanelWave;
	bool WaitingSurvivalBreakdown;
	int SurvivalMinmumLevel;
	[HideInInspector]
	public bool WinStatus;
	bool _isGameOverShowed;
	const int SurvivalEnemiesMax = 20;

	/// <summary>
	/// Looks up the optional scene controllers; whether SurvivalSettings and Multiplayer were found
	/// selects the mode, so later code tests these references for null instead of storing a mode.
	/// </summary>
	void Awake()
	{
		_survivalSettingsControler = FindObjectOfType<SurvivalSettings>();
		_multiplayer = FindObjectOfType<Multiplayer>();
		_spawn = FindObjectOfType<Spawn>();
		_time = FindObjectOfType<TimeController>();

		if(_multiplayer != null)
		{
			StartGame();
		}else
		{
			// Classic mode freezes time until Update sees a click; enemiesLeft starts as the
			// number of EnemyAI already in the scene.
			Time.timeScale = 0;
			enemiesLeft = FindObjectsOfType<EnemyAI>().Length;
			enemyCounterText.text = enemiesLeft.ToString();
		}
	}

	void Start()
	{
		Utilities.UnloadResources();
		_ads = FindObjectOfType<AdsBehaviour>();

		// While enemyList is empty, InterateGame(null) moves Wave from 0 to 1 without showing the
		// completed panel, so the first countdown leads to wave 1.
		if(_survivalSettingsControler != null)
		{
			SurvivalMinmumLevel = _survivalSettingsControler.SurvivalEnemyMinimumLevel;
			InterateGame(null);
			StartNextWave();
		}
		ScoreUiMultiplayer.gameObject.SetActive(_multiplayer != null);
	}

	void Update()
	{
		//check for start
		if(currentGameState == GameState.None && Input.GetMouseButtonDown(0))
		{
			StartGame();
		}else if(currentGameState == GameState.Playing && Input.GetKeyDown(KeyCode.Escape))
		{
			SetPaused(true);
		}else if(currentGameState == GameState.Paused && Input.GetKeyDown(KeyCode.Escape))
		{
			SetPaused(false);
		}
		
		//check for pause
		if(currentGameState == GameState.Paused)
			return;
		
		
		if(_survivalSettingsControler != null)
		{
			UpdateSurvival();
		}
	}

	void UpdateSurvival()
	{

	}

	/// <summary>
	/// Repairs the tank and starts a decrementing countdown of SurvivalTimerMax (4 by default)
	/// before the next wave.
	/// </summary>
	void StartNextWave()
	{
		TankController tank = FindObjectOfType<TankController>();
		if(tank != null)
		{
			tank.RepairTank();
		}
		_time.StartTimer(SurvivalTimerMax, TimeController.TimerOptionsEnum.Decrement);
	}

	public void OnTimeTick(float time)
	{
		// Hides the timer at zero; otherwise prints it with invariant culture so the decimal
		// separator does not depend on locale.
		bool show = time > 0;
		TimerText.gameObject.SetActive(show);
		if(show)
		{
			TimerText.text = time.ToString(CultureInfo.InvariantCulture);
		}
	}

	public void TimeExpired()
	{
		TimerText.gameObject.SetActive(false);
		SpawnEnemies();
	}
	
	/// <summary>
	/// Showing plays the win sound, animates the panel in and starts the two-second WaitingAlpha
	/// delay; hiding begins the next wave's countdown. The label is set in both cases, so the hide
	/// call just passes wave 0.
	/// </summary>
	public void SetSurvivalWaveCompleted(int wave = 0, bool active = true)
	{
		survivalWaveCompletedPanel.gameObject.SetActive(active);
		
		if(active)
		{
			if(WinSound != null)
			audio.PlayOneShot(WinSound);

			survivalWaveCompletedPanel.GetComponent<Animation>().Play("show_panel");
			StartCoroutine(WaitingAlpha());
		}
		else
		{
			StartNextWave();
		}
		SurvivalWaveText.text = (ScriptLocalization.Get("Wave")) + " " + wave.ToString(CultureInfo.InvariantCulture) + " <color=orange>" + ScriptLocalization.Get("Completed") + "</color>";
		isSurvivalPanelWave = active;
	}
	
	IEnumerator WaitingAlpha()
	{
		WaitingSurvivalBreakdown = true;
		yield return new WaitForSeconds(2.0f);
		WaitingSurvivalBreakdown = false;
		
		// Hides the panel only if it is still marked as shown.
		if(isSurvivalPanelWave && !WaitingSurvivalBreakdown)
		{
			SetSurvivalWaveCompleted(0, false);
		}
	}

	/// <summary>
	/// Only acts in survival mode. Removes the killed enemy, and any null entries, from enemyList;
	/// when the list empties, a nonzero Wave counts as completed and Wave advances. Example:
	/// killing the last enemy of wave 3 shows "Wave 3 Completed" and sets Wave to 4.
	/// </summary>
	void InterateGame(EnemyAI enemy)
	{
		if(_survivalSettingsControler != null)
		{
			enemyList.RemoveAll(item => item == enemy);
			if(enemyList.Count == 0)
			{
				if(Wave != 0)
				{
					SetSurvivalWaveCompleted(Wave, true);
				}
				Wave ++;
			}
		}
	}

	void SpawnEnemies ()
	{
		StartCoroutine(SpawnRoute());
	}

	IEnumerator SpawnRoute()
	{
		// Level is Wave raised to at least SurvivalMinmumLevel. The wave has level enemies, capped
		// at 20, each picked from the first level-1 prefabs of enemyListReference. Example: level
		// 3 with five prefabs spawns 3 enemies from indices 0 and 1, since integer Random.Range
		// excludes the upper bound; level 1 always picks index 0.
		int level = Mathf.Clamp(Wave, SurvivalMinmumLevel, int.MaxValue);

		for(int i = 0; i < Mathf.Clamp(level, 0, SurvivalEnemiesMax); i++)
		{
			GameObject rndEnemy = enemyListReference[Random.Range(0, Mathf.Clamp(level-1, 0, enemyListReference.Count))];
			Transform spawn = _spawn.GetRandomSpawn();
			if(rndEnemy != null)
			{
				var enemy = Instantiate(rndEnemy.gameObject, spawn.transform.position, spawn.transform.rotation) as GameObject;
				var enemyComponent = enemy.GetComponent<EnemyAI>();
				if(enemyComponent != null)
				{
					// Tracked so InterateGame can tell when the wave is cleared.
					enemyList.Add(enemyComponent);
					enemyComponent.OnSpawn();
				}
			}

			// Staggers spawns by 0.15 seconds of scaled time.
			yield return new WaitForSeconds(0.15f);
		}
	}

	public void OnPauseClick()
	{
		//pause
		if(currentGameState == GameState.GameOver){return;}
		SetPaused(currentGameState == GameState.Playing);
		AndroidJavaClass sdk = new AndroidJavaClass("com.gamemenu.engine.SDK");
		sdk.CallStatic("onGamePause");
		
	}

	void StartGame ()
	{
		currentGameState = GameState.Playing;
		startText.gameObject.SetActive(false);
		Time.timeScale = 1;
		if(_survivalSettingsControler != null)
		{
			// Survival music starts after a 3-second Invoke, which runs on scaled time and so
			// relies on timeScale being set to 1 just above.
			Invoke("PlayMusic", 3);
		}else
		{
			PlayMusic();
		}
	}

	public void SetPaused(bool paused)
	{
		// Only the single-player tank has its controls blocked or released. Music is paused only
		// when the music_enabled preference (default 1) is on; unpausing restarts it through
		// PlayMusic.
		if(paused)
		{
			pausePanel.DoPause(1);
				if(_multiplayer == null)
				{
					TankController tank = FindObjectOfType<TankController>();
					if(tank != null)
					{
						tank.BlockedControl = true;
					}
				}

			if(GetComponent<AudioSource>() != null)
			{
				if(PlayerPrefs.GetInt ("music_enabled", 1) == 1)
				{
					GetComponent<AudioSource>().Pause();
				}
			}
			currentGameState = GameState.Paused;
		}else
		{
			pausePanel.DoPause(0);
				if(_multiplayer == null)
				{
					TankController tank = FindObjectOfType<TankController>();
					if(tank != null)
					{
						tank.BlockedControl = false;
					}
				}
			PlayMusic();
			currentGameState = GameState.Playing;
		}
	}

	void PlayMusic()
	{
		if(audio != null)
		{
			if(PlayerPrefs.GetInt ("music_enabled", 1) == 1)
			{
				if(_survivalSettingsControler != null)
				{
				audio.clip = _survivalSettingsControler.SurvivalMusic;
				}
				audio.Play();
			}
		}
	}
	
	public void SetGameOver(bool isWin, float afterSeconds)
	{
		// Only the first call takes effect: it records WinStatus, enters GameOver and starts
		// ShowGameOver.
		if(_isGameOverShowed)
			return;
		_isGameOverShowed = true;
		WinStatus = isWin;
		if(currentGameState == GameState.GameOver)
		{
			if(isWin)
				return;

			StopCoroutine("ShowGameOver");
			winPanel.alpha = 0;
			winPanel.blocksRaycasts = false;
			StartCoroutine(ShowGameOver(isWin));
		}else
		{
			currentGameState = GameState.GameOver;
			StartCoroutine(ShowGameOver(isWin));
		}
	}

	void RemoveText()
	{
		bl_HUDText hudtext = FindObjectOfType<bl_HUDText>();
		
		if (hudtext != null)
		{
			hudtext.RemoveAllText();
		}
	}

	IEnumerator ShowGameOver(bool isWin)
	{

		// Fades the HUD at 3 alpha per second, about a third of a second from full, snapping to
		// zero below 0.05 so the loop ends.
		while(ingamePanel.alpha > 0)
		{
			ingamePanel.alpha -= 3f * Time.deltaTime;
			if(ingamePanel.alpha <= 0.05f){ingamePanel.alpha = 0;}
			yield return false;
		}

		yield return new WaitForSeconds(1);
		if(GetComponent<AudioSource>() != null)
		{
			if(PlayerPrefs.GetInt ("music_enabled", 1) == 1)
			{
				GetComponent<AudioSource>().Stop();
			}
		}

		if(isWin){
			winPanel.GetComponent<Animation>().Play("show_panel");
			winPanel.blocksRaycasts = true;
			// Marks the level as won in PlayerPrefs, keyed by the scene name.
			PlayerPrefs.SetInt(Application.loadedLevelName, 1);
			if(WinSound != null)
			audio.PlayOneShot(WinSound);
		}else
		{

			losePanel.GetComponent<Animation>().Play("show_panel");
			losePanel.blocksRaycasts = true;
			if(LoseSound != null)
			audio.PlayOneShot(LoseSound);
		}
		
		yield return new WaitForSeconds(winPanel.GetComponent<Animation>()["show_panel"].length);

		RemoveText();
		if(_ads != null)
		{
			if( _ads.AnyCampingIsReady())
			{
				_ads.ShowAds( false, false);
			}
		}
		if(_survivalSettingsControler != null)
		{
			SurvivalStartGroup.gameObject.SetActive(true);
			// In survival enemiesLeft is the kill total, so it is the score shown and compared
			// with the stored best.
			SurvivalStatsText.text = ScriptLocalization.Get("YourSurvivalStats") + "<color=white> " + enemiesLeft.ToString(CultureInfo.InvariantCulture) + "</color>";
			
			
			//calc top value
			int survivalRecord = 0;
			ObscuredString recordString = _survivalSettingsControler.SurvivalRecorsString;
			if(ObscuredPrefs.HasKey(recordString))
			{
				survivalRecord = ObscuredPrefs.GetInt(recordString);
			}
			// Example: a stored record of 12 with 15 kills shows and saves 15; 10 kills shows 12
			// and leaves the record unchanged.
			int best = survivalRecord < enemiesLeft ? enemiesLeft : survivalRecord;
			
			if(survivalRecord < enemiesLeft)
			{
				ObscuredPrefs.SetInt(recordString, enemiesLeft);
			}
			
			SurvivalStatsRecord.text = ScriptLocalization.Get("YourSurvivalStatsRecord") + "<color=white> " + best.ToString(CultureInfo.InvariantCulture) + "</color>";

			if(WinSound != null)
			audio.PlayOneShot(WinSound);


		}
		// Time is frozen only at the end, because the fade and WaitForSeconds steps above run on
		// scaled time and would stall at timeScale 0.
		Time.timeScale = 0;
	}
	
	public void SetGameState(GameState newGameState)
	{
		currentGameState = newGameState;
	}

	public GameState getGameState()
	{
		return currentGameState;
	}

	public bool isPlaying()
	{
		return (currentGameState == GameState.Playing);
	}

	public bool isEnded()
	{
		return (currentGameState == GameState.GameOver);
	}
	
	public void DecreaseEnemiesCount(EnemyAI enemy)
	{
		// In survival and multiplayer enemiesLeft counts kills upward and survival wave tracking
		// is updated; in classic mode it counts down, and reaching zero wins the level and calls
		// the Android Java class's game-over method.
		if(_survivalSettingsControler != null || _multiplayer != null)
		{
			enemiesLeft ++;
			enemyCounterText.text = enemiesLeft.ToString();
			InterateGame(enemy);
		}
		else
		{
			enemiesLeft --;
			enemyCounterText.text = enemiesLeft.ToString();
			
			if(enemiesLeft == 0)
			{
				SetGameOver(true, 1.5f);
				AndroidJavaClass sdk = new AndroidJavaClass("com.gamemenu.engine.SDK");
				sdk.CallStatic("onGameOver");
			}
		}
	}

	public void AddFrags(int frags)
	{
		// Adds frags straight to the shown counter, with none of the win or wave checks
		// DecreaseEnemiesCount makes.
		enemiesLeft += frags;
		enemyCounterText.text = enemiesLeft.ToString();
	}

	public enum GameState{Playing, Paused, GameOver, None}
}
