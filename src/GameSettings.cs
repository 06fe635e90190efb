/*
 * Runs one timed level. Awake requests an ad, derives the level number and time limit from the
 * scene index, spawns the chosen car at StartPoint and counts objects tagged Student. Each frame,
 * Update shows the seconds left, calls GameOver at zero and reports how many Student objects are
 * gone. When all of them are gone, fnc_LevelCompleted or GameWin saves progress and a star rating
 * from 0 to 3 in PlayerPrefs, then shows the win panel. The two end flags are shared, so whichever
 * of GameWin and GameOver runs first is the only one that acts; the remaining methods serve UI
 * buttons.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {

	public GameObject GUI_object;
	public Text  UI_TimeText;
	public GameObject UI_GameOverPanel;
	public GameObject UI_GameWinPanel;
	public GameObject UI_Pause;
	/// <summary>
	/// Absolute Time.time at which the countdown ends, not a duration; Update and the star rating
	/// subtract the current Time.time from it.
	/// </summary>
	private float TotalTime;
	private float LevelTime;
	private GameObject Car;
	/// <summary>
	/// Scene index minus one, so scene 2 is level 1; it keys the PlayerPrefs entries for stars and
	/// progress.
	/// </summary>
	private int LevelNumber;
	public GameObject[] PlayCars;
	public Button StudentsCount;
	public GameObject Popup;
	private int TotalStudentCount =0 ;
	private int RandNum;

	private int ResultCount =0;

    public GameObject UI_pause ;
    public string MoreGamesString;
    /// <summary>
    /// Both flags start true, and each end method clears one. GameWin, GameOver and
    /// fnc_LevelCompleted all require both, so only the first end state takes effect.
    /// </summary>
    private bool flagGameWin=true;
    private bool flagGameOver = true;
	/// <summary>
	/// Moves the PlayCars entry whose name matches the PlayerCar preference to StartPoint and
	/// spawns a copy there. No match spawns nothing, and duplicate names spawn one copy per match.
	/// </summary>
	void SetupCar()
	{
		GameObject StartPoint = GameObject.Find("StartPoint");

		// PlayCars[0] is the default until a car is chosen, so the LoadLevel(1) branch never runs.
		if(! PlayerPrefs.HasKey("PlayerCar"))
		{
			PlayerPrefs.SetString("PlayerCar",PlayCars[0].name);
		}
		if(! PlayerPrefs.HasKey("PlayerCar"))
		{
			Application.LoadLevel(1);

		}
		else
		{
			foreach(GameObject go in PlayCars)
			{
				if(go.name == PlayerPrefs.GetString("PlayerCar"))
				{

					Car = go;
					Car.transform.position = StartPoint.transform.position;
					Car.transform.rotation = StartPoint.transform.rotation;
					Instantiate(Car);
				}
			}

		}

	}
	void Awake () {

		StartApp.StartAppWrapper.loadAd();

		PlayerPrefs.SetInt("MainCamera",0);
		LevelNumber = Application.loadedLevel-1;
		// Each level adds 50 seconds to a 60-second base: level 1 gets 110 seconds and level 3
		// gets 210.
		TotalTime = 60+(LevelNumber*50);
		LevelTime = TotalTime;
		Time.timeScale = 1;
		// Turns TotalTime into an end timestamp: Awake at Time.time 5 with 110 seconds gives 115.
		TotalTime += Time.time;
		SetupCar();
		TotalStudentCount= GameObject.FindGameObjectsWithTag("Student").Length;
		OpenPopup("* Collect all the passengers.\n * And go to destination!");
	}


    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape) && flagGameWin && flagGameOver)
        {
            btn_Pause();
        }

        if(! (TotalTime - Time.time <=0))
		{

            // Shows the remaining seconds rounded to a whole number; once time is up this line
            // stops running and the last value stays.
            UI_TimeText.text = string.Empty + System.Math.Round((TotalTime - Time.time), 0);
		}

        if ((TotalTime - Time.time) <= 0)
        {
            GameOver();

            Debug.Log("GameOver.");
        }
		// Destroyed objects are no longer found by tag, so they count as collected: 5 at start
		// with 2 left gives 3.
		ResultCount= TotalStudentCount-GameObject.FindGameObjectsWithTag("Student").Length;
		if(ResultCount== TotalStudentCount)
		{
			StudentsCount.GetComponentInChildren<Image>().color = Color.green;
			StudentsCount.GetComponentInChildren<Text>().text = "Go to Destination!";
		}
		else
		{
			StudentsCount.GetComponentInChildren<Text>().text = "Passengers: "+ResultCount+" / "+TotalStudentCount;
		}
    }
    IEnumerator coLoadLevel(int levelIndex, float delay)
    {

        yield return new WaitForSeconds(delay);
        Application.LoadLevel(levelIndex);
    }
	/// <summary>
	/// Saves progress: raises LevelCount to LevelNumber+1 when it is lower, and appends this level
	/// to the comma-terminated PlayedLevel list unless it is already there, so "1,2," with level 3
	/// becomes "1,2,3,".
	/// </summary>
	void LevelMenuControl()
	{
		Debug.Log(PlayerPrefs.GetInt("LevelCount") +" ::: "+ LevelNumber);
		if(PlayerPrefs.GetInt("LevelCount") < (LevelNumber+1))
			{
				PlayerPrefs.SetInt("LevelCount",LevelNumber+1);
				Debug.Log(LevelNumber+1);

			}

			if(! PlayerPrefs.HasKey("PlayedLevel"))
		{
			Debug.Log("Yeni Oluşturuldu");
			PlayerPrefs.SetString("PlayedLevel", (LevelNumber.ToString()+","));
		}
		else
		{
				Debug.Log("asdasd");
			// Entries end with a comma; a leading one makes IndexOf match whole entries only.
			if((","+PlayerPrefs.GetString("PlayedLevel")).IndexOf(","+LevelNumber+",") < 0)
			{
				Debug.Log("Ustune eklendi: "+PlayerPrefs.GetString("PlayedLevel"));
				string lvls = PlayerPrefs.GetString("PlayedLevel") ;
				PlayerPrefs.SetString("PlayedLevel", lvls+LevelNumber.ToString()+",");
			}
		}
	}

	/// <summary>
	/// Acts only when every Student is collected and neither end flag is cleared. After saving
	/// progress and stars it calls GameWin, which passes the same checks, writes the same keys
	/// again and then shows the win panel.
	/// </summary>
	public void fnc_LevelCompleted()
	{
		if(ResultCount== TotalStudentCount && flagGameWin && flagGameOver)
		{
			GUI_object.SetActive(false);
			LevelMenuControl();

			PlayerPrefs.DeleteKey("Level_"+LevelNumber+"_StarsCount");

			// Stars are compared against LevelTime, the level's own seconds.
			float timeLeft = (TotalTime - Time.time);
			if(timeLeft>(LevelTime*50/100))
			{
				print("Level_"+LevelNumber+"_StarsCount:3");
				PlayerPrefs.SetInt("Level_"+LevelNumber+"_StarsCount",3);
			}
			else if((LevelTime*50/100)>=timeLeft  && timeLeft>(LevelTime*30/100))
			{
				print("Level_"+LevelNumber+"_StarsCount:2");
				PlayerPrefs.SetInt("Level_"+LevelNumber+"_StarsCount",2);
			}
			else if((LevelTime*30/100) >= timeLeft  && timeLeft >(LevelTime*10/100))
			{
				print("Level_"+LevelNumber+"_StarsCount:1");
				PlayerPrefs.SetInt("Level_"+LevelNumber+"_StarsCount",1);
			}
			else
			{
				print("Level_"+LevelNumber+"_StarsCount:0");
				PlayerPrefs.SetInt("Level_"+LevelNumber+"_StarsCount",0);
			}
			GameWin();
		}
	}
	public void fnc_LevelFailed()
	{
		GUI_object.SetActive(false);

		UI_GameOverPanel.SetActive(true);

	}

	/// <summary>
	/// Switches BG_Music between silent and full volume; any volume other than 0, such as 0.5, is
	/// set to 0.
	/// </summary>
	public void btn_Music()
	{
		if(GameObject.Find("BG_Music").activeInHierarchy)
		{
			if(GameObject.Find("BG_Music").GetComponent<AudioSource>().volume == 0 )
			{
				GameObject.Find("BG_Music").GetComponent<AudioSource>().volume = 1 ;
			}
			else
			{
				GameObject.Find("BG_Music").GetComponent<AudioSource>().volume = 0 ;
			}
		}
	}
	/// <summary>
	/// Undoes btn_Pause, but it hides UI_Pause, which is a separate field from the UI_pause that
	/// btn_Pause shows.
	/// </summary>
	public void btn_Resume(){
		AudioListener.pause = false;
		Time.timeScale=1;
		GUI_object.SetActive(true);
		UI_Pause.SetActive(false);
		GUI_object.SetActive(true);
	}
	public void btn_LevelMenu(){
		AudioListener.pause = false;

		Application.LoadLevel(1);
	}
	public void btn_MainMenu(){
		AudioListener.pause = false;

		Application.LoadLevel(0);
	}
	public void btn_RestartGame(){

		Application.LoadLevel(Application.loadedLevel);

	}
	/// <summary>
	/// Pausing stops audio and lowers Time.timeScale, so scaled Time.time, and with it the
	/// countdown, barely advances while Update keeps running.
	/// </summary>
	public void btn_Pause(){
		AudioListener.pause = true;
		Time.timeScale= 0.00000001f;
		GUI_object.SetActive(false);
		UI_pause.SetActive(true);
	}
	/// <summary>
	/// Cycles the MainCamera preference through 0, 1, 2 and back to 0. Value 3, which WalkToTarget
	/// sets, matches no branch and stays as it is.
	/// </summary>
	public void btn_Camera()
	{
		int val = PlayerPrefs.GetInt("MainCamera");
		if(val == 0)
		{
			print("a");
			PlayerPrefs.SetInt("MainCamera",1);

		}
		else if(val == 1 )
		{
			print("b");
			PlayerPrefs.SetInt("MainCamera",2);

		}
		else if(val == 2 )
		{
			print("c");
			PlayerPrefs.SetInt("MainCamera",0);

		}

	}
	public void btn_MoreGames(){
		Application.OpenURL("https://play.google.com/store/apps/developer?id="+MoreGamesString);
	}

	void RandAdShow(int tempNum)
	{
		if(RandNum%10 == tempNum )
		{
		}
	}
	/// <summary>
	/// Does nothing while Popup is already showing, so a second message is dropped rather than
	/// replacing the first.
	/// </summary>
	void OpenPopup(string t)
	{
		if(! Popup.activeInHierarchy)
		{
			Popup.SetActive(true);
			Popup.GetComponent<DurationClose>().Start();
			Popup.GetComponentInChildren<Text>().text = t;

		}
	}

    public void GameWin()
    {

        if (!flagGameOver)
        {
            return;
        }


        if (!flagGameWin)
        {
            return;

        }

        if (ResultCount == TotalStudentCount)
        {
            GUI_object.SetActive(false);
            LevelMenuControl();

            PlayerPrefs.DeleteKey("Level_" + LevelNumber + "_StarsCount");

            float timeLeft = (TotalTime - Time.time);
            // At 110 seconds, more than 55 remaining earns 3 stars, more than 33 earns 2, more
            // than 11 earns 1. A value exactly on a boundary earns the lower rating.
            if (timeLeft > (LevelTime * 50 / 100))
            {
                print("Level_" + LevelNumber + "_StarsCount:3");
                PlayerPrefs.SetInt("Level_" + LevelNumber + "_StarsCount", 3);
            }
            else if ((LevelTime * 50 / 100) >= timeLeft && timeLeft > (LevelTime * 30 / 100))
            {
                print("Level_" + LevelNumber + "_StarsCount:2");
                PlayerPrefs.SetInt("Level_" + LevelNumber + "_StarsCount", 2);
            }
            else if ((LevelTime * 30 / 100) >= timeLeft && timeLeft > (LevelTime * 10 / 100))
            {
                print("Level_" + LevelNumber + "_StarsCount:1");
                PlayerPrefs.SetInt("Level_" + LevelNumber + "_StarsCount", 1);
            }
            else
            {
                print("Level_" + LevelNumber + "_StarsCount:0");
                PlayerPrefs.SetInt("Level_" + LevelNumber + "_StarsCount", 0);
            }


            // _Wait uses scaled time, so its 0.08 seconds last 1.6 real seconds at this scale
            // before the ad shows.
            Time.timeScale = 0.05f;
            UI_GameWinPanel.SetActive(true);
            StartCoroutine(_Wait(0.08f));
            
            flagGameWin = false;
        }

    }

    public void GameOver()
    {
        if (!flagGameWin)
        {
            return;
        }
        if (!flagGameOver)
        {
            return;

        }

        Time.timeScale = 0.05f;
           UI_GameOverPanel.SetActive(true);
       StartCoroutine(_Wait(0.08f));

 		// Cleared after the panel and ad are set up. Update calls this every frame past the
 		// deadline, and those later calls return early.
 		flagGameOver = false;
    }

    public void Next()
    {
        Application.LoadLevel(1);
    }

    public void Retry()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public void Yes()
    {
        Application.LoadLevel(1);

    }
    IEnumerator _Wait(float delay)
    {
        
        yield return new WaitForSeconds(delay);
        StartApp.StartAppWrapper.showAd();
        StartApp.StartAppWrapper.loadAd();
    }
}
