/*
 * Main menu buttons: each plays a click sound, then loads the scene numbered LoadLevelCount or
 * opens a store page built from the developer or game ID fields. Escape quits the application.
 */
using UnityEngine;

public class MainMenuSystem : MonoBehaviour {

	public int LoadLevelCount =1 ;
	public string MoreGamesString =string.Empty ;
	public string VoteGameIDString = "com." ;
	public AudioClip audioClip;
	public void PlayGame()
	{
		audio.PlayOneShot(audioClip);
		Application.LoadLevel(LoadLevelCount);
	}
	
	public void MoreGames()
	{
		audio.PlayOneShot(audioClip);
		Application.OpenURL("https://play.google.com/store/apps/developer?id="+MoreGamesString);	
	}
	
	public void VoteGames()
	{
		audio.PlayOneShot(audioClip);
		Application.OpenURL("https://play.google.com/store/apps/details?id="+VoteGameIDString);	
	}

	public void btn_OtherGame()
	{
		audio.PlayOneShot(audioClip);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.battletanks");
	}

	void Update()
	{

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
