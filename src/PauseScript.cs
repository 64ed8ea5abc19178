/*
 * Handles the pause panel: the back key resumes when no popup is showing, and ResumeEvent restores
 * normal time scale and brings the GamePlay panel back. Retry and Menu hand off to GameManager.
 * Resume and Retry set the volume from the saved mute pref, so a muted player stays silent.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {
	
	private void Start () {}

	private void Update () 
	{
		//handle back key
		if (Input.GetKeyUp(KeyCode.Escape) && GameManager.PopupScript.State == PopupScript.PopupState.Hide) 
		{
			ResumeEvent();
		}
	}
	
	public void MenuEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.GoToMenu();
	}
	
	public void ResumeEvent () 
	{
		GameManager.FX_Button.PlayFX();
		
		Time.timeScale = 1.0f;
		
		GameManager.HUD.BringIn("GamePlay", UIPanelManager.MENU_DIRECTION.Backwards);
		
		bool _isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
		
		AudioListener.volume = _isMute ? 0 : 1;
	}
	
	public void RetryEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.LevelManager.RetryLevel ();
		
		bool _isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
		
		AudioListener.volume = _isMute ? 0 : 1;
	}
}
