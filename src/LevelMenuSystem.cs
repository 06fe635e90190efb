/*
 * Drives a paged level picker. The same LevelButtons are reused on every page, each labelled with
 * the level it opens, and the left and right buttons move between pages. Awake assigns sprites,
 * derives the page count from TotalLevelCount and the button count, shows page 0, and stores the
 * sum of all saved star ratings as TotalStarsCount. Update handles Escape and hides the left or
 * right arrow on the first or last page.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;
public class LevelMenuSystem : MonoBehaviour {

	public int  TotalLevelCount = 20;
	private int  PanelLevelButtonCount;
    public GameObject LevelPanel;
    public Sprite LvlPanelBg;
    public Sprite LvlBtnActiveBg;
    public Sprite LvlBtnPlayedBg;
    public Sprite LvlBtnDisableBg;


	// Level Buttons
	public Button[] LevelButtons;

	int PanelPageCount;
	int LastButtonCount;
	int CurrentPanelPage;

	public Sprite btnLeft;
	public Button LeftButton;
	public Sprite btnRight;
	public Button RightButton;
	public AudioClip audioClip;


	void Awake () {
		SpriteInit();
		PanelLevelButtonCount = LevelButtons.Length;
		// Example: 20 levels and 8 buttons give 2 full pages plus 4 left over, so the page count
		// becomes 3.
		PanelPageCount = TotalLevelCount/PanelLevelButtonCount;
		LastButtonCount= TotalLevelCount % PanelLevelButtonCount;
		if(LastButtonCount >0)
		{
			PanelPageCount++;
		}

		CurrentPanelPage = 0;
		ShowButtons(10,0);
		TotalStarsCount();
	}

	void Start () {
	}

	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(0);
			Destroy(GameObject.Find("BG_Music"));
		}

		if(CurrentPanelPage ==0)
		{
			LeftButton.gameObject.SetActive(false);
		}
		else
		{
			LeftButton.gameObject.SetActive(true);
		}

		if(CurrentPanelPage == (PanelPageCount -1))
		{
			RightButton.gameObject.SetActive(false);
		}
		else
		{
			RightButton.gameObject.SetActive(true);
		}
	}

	void SpriteInit()
	{
        LevelPanel.GetComponent<Image>().sprite = LvlPanelBg;
		foreach(Button b in LevelButtons)
		{
            b.GetComponent<Image>().sprite = LvlBtnActiveBg;
		}
        LeftButton.GetComponent<Image>().sprite = btnLeft;
        RightButton.GetComponent<Image>().sprite = btnRight;
	}


	/// <summary>
	/// Relabels every button for Page, then hides the buttons from index ButtonCount upward; a
	/// ButtonCount of 4 leaves only the first four visible.
	/// </summary>
	void ShowButtons(int ButtonCount , int Page)
	{
		ResetButtons(Page);
		for(int i = ButtonCount; i < LevelButtons.Length;i++)
		{
			LevelButtons[i].gameObject.SetActive(false);
		}
	}

	void ResetButtons(int Page)
	{
		int t =1;
		// Labels start at Page times the button count plus one, so page 1 with 8 buttons shows 9
		// to 16.
		int basamak = Page * LevelButtons.Length;
		foreach(Button B in LevelButtons)
		{
			int levelNumber = t + basamak;

			B.gameObject.SetActive(true);
			B.GetComponentInChildren<Text>().text= levelNumber.ToString();
			t++;
		}
	}

	public void btn_Left()
	{
		audio.PlayOneShot(audioClip);
		int x = CurrentPanelPage - 1 ;
		if(x >= 0)
		{
			// Levels remaining from page x onward; when fewer than a full page remain, only that
			// many buttons stay visible.
			int LevelStationCount  = TotalLevelCount - (x*LevelButtons.Length);

			if(LevelStationCount >=LevelButtons.Length)
			 {
			 	ShowButtons(LevelButtons.Length , x);
			 	CurrentPanelPage = x;
			 }
			else
			 {
				ShowButtons(LevelStationCount , x);
				CurrentPanelPage = x;
			 } 
		}

	}
	public void btn_Right()
	{
		audio.PlayOneShot(audioClip);
		int x = CurrentPanelPage + 1;
		if(x <= PanelPageCount)
		{
			int LevelStationCount  = TotalLevelCount - (x*LevelButtons.Length);
			
			if(LevelStationCount >=LevelButtons.Length)
			 {
			 	ShowButtons(LevelButtons.Length , x );
			 	CurrentPanelPage = x;
			 }
			else
			 {
				ShowButtons(LevelStationCount , x);
				CurrentPanelPage = x;
			 } 
		}
	}

	public void btn_Level(int ButtonNumber)
	{
		audio.PlayOneShot(audioClip);
		// Level n is scene n+1.
		Application.LoadLevel(CurrentPanelPage*LevelButtons.Length + ButtonNumber + 1);
	}

	/// <summary>
	/// Adds the saved ratings for levels 1 to TotalLevelCount that have a key and stores the sum;
	/// levels never won add nothing.
	/// </summary>
	void TotalStarsCount()
	{
		int TotalStarsCount = 0;
		
		for(int i = 1; i <= TotalLevelCount ; i ++)
		{
			if(PlayerPrefs.HasKey("Level_"+i+"_StarsCount"))
			{
				TotalStarsCount = TotalStarsCount + PlayerPrefs.GetInt("Level_"+i+"_StarsCount");
			}
		}
		PlayerPrefs.SetInt("TotalStarsCount",TotalStarsCount);
	}
}
