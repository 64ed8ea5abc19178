/*
 * Drives the level-start panel. Start registers this instance with GameManager and caches the
 * labels and check sprites. Reset shows the selected level's name, best records and mission texts,
 * and the next Update plays the check animations. PlayEvent resets the score and starts the level.
 * MenuEvent returns to the menu, and the back key also calls it when no popup is showing.
 */
using UnityEngine;

public class LevelStartScript : MonoBehaviour {

	private SpriteText _name;

	private SpriteText _mission01;
	private SpriteText _mission02;
	private SpriteText _mission03;

	private SpriteText _label_Time;
	private SpriteText _label_Hits;
	private SpriteText _label_Stars;

	private PackedSprite _check01;
	private PackedSprite _check02;
	private PackedSprite _check03;

	private bool _setChecksNextUpdate = false;

	public void Start () {
		GameManager.LevelStartScript = this;
		
		_name = this.transform.parent.FindChild("label_Name").GetComponent<SpriteText>();
		
		_mission01 = this.transform.parent.FindChild("label_Mission01").GetComponent<SpriteText>();
		_mission02 = this.transform.parent.FindChild("label_Mission02").GetComponent<SpriteText>();
		_mission03 = this.transform.parent.FindChild("label_Mission03").GetComponent<SpriteText>();

		_check01 = _mission01.transform.FindChild("ps_Check01").GetComponent<PackedSprite>();
		_check02 = _mission02.transform.FindChild("ps_Check02").GetComponent<PackedSprite>();
		_check03 = _mission03.transform.FindChild("ps_Check03").GetComponent<PackedSprite>();
		
		_label_Time = this.transform.parent.FindChild("label_Time").GetComponent<SpriteText>();
		_label_Hits = this.transform.parent.FindChild("label_Hits").GetComponent<SpriteText>();
		_label_Stars = this.transform.parent.FindChild("label_Stars").GetComponent<SpriteText>();
	}
	
	/// <summary>
	/// The best time, hits and stars appear only once the level IsDone. Until then each value is a
	/// question mark, with the localized hits word still shown after it. Three missions are read,
	/// so the level needs at least three.
	/// </summary>
	public void Reset () {
		_name.Text = Strings.Get(StringsKeys.Level) + " "+ GameManager.LevelManager.LevelStatistic.Id.ToString();

		LevelStatistic _selectedLevel = GameManager.LevelManager.LevelStatistic;

		if (_selectedLevel.IsDone)
		{
			_label_Time.Text  = _selectedLevel.BestTimeText;
			_label_Hits.Text  = _selectedLevel.BestHits.ToString() + " "+ Strings.Get(StringsKeys.Hits);
			_label_Stars.Text = _selectedLevel.BestStars.ToString();
		}
		else
		{
			_label_Time.Text  = "?";
			_label_Hits.Text  = "? "+ Strings.Get(StringsKeys.Hits);
			_label_Stars.Text = "?";
		}

		_mission01.Text = _selectedLevel.Missions[0].Description;
		_mission02.Text = _selectedLevel.Missions[1].Description;
		_mission03.Text = _selectedLevel.Missions[2].Description;

		_setChecksNextUpdate = true;
	}

	private void Update () 
	{
		// This runs on the next Update and the flag is cleared first, so the check animations play
		// once per Reset on a frame when this component is active.
		if (_setChecksNextUpdate)
		{
			_setChecksNextUpdate = false;

			LevelStatistic _selectedLevel = GameManager.LevelManager.LevelStatistic;

			_check01.PlayAnim( _selectedLevel.Missions[0].IsCompleted ? "true" : "false");
			_check02.PlayAnim( _selectedLevel.Missions[1].IsCompleted ? "true" : "false");
			_check03.PlayAnim( _selectedLevel.Missions[2].IsCompleted ? "true" : "false");
		}

		//handle back key
		if (Input.GetKeyUp(KeyCode.Escape) && GameManager.PopupScript.State == PopupScript.PopupState.Hide) 
		{
			MenuEvent();
		}
	}

	public void PlayEvent () 
	{
		// GameManager.Score.Reset runs before StartLevel, so any Score state that StartLevel reads
		// has already been reset.
		GameManager.Score.Reset();
		GameManager.FX_Button.PlayFX();
		GameManager.LevelManager.StartLevel();
	}
	
	public void MenuEvent () 
	{
		GameManager.FX_Button.PlayFX();
		GameManager.GoToMenu();
	}
	
}
