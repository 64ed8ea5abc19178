/*
 * Gameplay HUD: Start lays out the clock, hits, stars and pause controls relative to the screen
 * width, Update mirrors the current Score into the labels each frame, and Escape, Menu or an
 * application pause notice opens the pause panel with time and audio stopped.
 */
using UnityEngine;
using System;

public class HUDScript : MonoBehaviour
{
    private SpriteText _clock;
    private SpriteText _hits;
    private SpriteText _stars;
    private UIButton _pause;

    private UIStateToggleBtn SoundButton { get; set; }

    void Start()
    {
        SoundButton = GameObject.Find("tb_Sound").GetComponent<UIStateToggleBtn>();

        _clock = transform.parent.FindChild("label_Clock").GetComponent<SpriteText>();
        _hits = transform.parent.FindChild("label_Hits").GetComponent<SpriteText>();
        var star = transform.parent.FindChild("ps_Star").GetComponent<PackedSprite>();
        _stars = star.transform.FindChild("label_Stars").GetComponent<SpriteText>();
        _pause = transform.parent.FindChild("btn_Pause").GetComponent<UIButton>();

        // The clock sits a tenth of the screen width left of centre, the star at the left edge
        // plus 0.7, pause at the right edge minus a quarter of its width and 0.2, and hits just
        // left of pause, so pause must be placed before hits.
        _clock.transform.position = new Vector3(transform.position.x - GameManager.ScreenWidth * 0.1f, _clock.transform.position.y, _clock.transform.position.z);
        star.transform.position = new Vector3(transform.position.x - (GameManager.ScreenWidth / 2.0f) + 0.7f, star.transform.position.y, star.transform.position.z);
        _pause.transform.position = new Vector3(transform.position.x + (GameManager.ScreenWidth / 2.0f) - _pause.width / 4.0f - 0.2f, _pause.transform.position.y, _pause.transform.position.z);
        _hits.transform.position = new Vector3(_pause.transform.position.x - _pause.width / 4.0f - 0.2f, _hits.transform.position.y, _hits.transform.position.z);
    }

    void Update()
    {
        // TimeSpan text is hh:mm:ss with an optional fraction; dropping three characters and
        // keeping five gives mm:ss, e.g. 75.4 s gives "00:01:15.4000000", then "01:15".
        var time = TimeSpan.FromSeconds(GameManager.Score.TimeSpent).ToString().Substring(3);
        time = time.Length > 5 ? time.Substring(0, 5) : time;
        // Labels are reassigned only when their text changed.
        if (_clock.Text != time)
        {
            _clock.Text = time;
        }

        var hits = GameManager.Score.Hits.ToString() + " " + Strings.Get(StringsKeys.Hits);
        if (_hits.Text != hits)
        {
            _hits.Text = hits;
        }

        if (_stars.Text != GameManager.Score.Coins.ToString())
        {
            _stars.Text = GameManager.Score.Coins.ToString();
        }

        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Menu))
        {
            PauseEvent();
        }
    }

    private void PauseEvent()
    {
        GameManager.FX_Button.PlayFX();
        Time.timeScale = 0.0f;
        GameManager.HUD.BringIn("Pause", UIPanelManager.MENU_DIRECTION.Auto);

        // The toggle shows the stored mute preference, while the listener volume is zeroed either
        // way during pause.
        var isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
        if (!isMute)
        {
            SoundButton.SetToggleState("on");
        }
        else
        {
            SoundButton.SetToggleState("off");
        }
        AudioListener.volume = 0.0f;
    }

    private void SoundEvent()
    {
        if (SoundButton.StateName == "on")
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 0);
            PlayerPrefs.Save();
        }
        else if (SoundButton.StateName == "off")
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The pause flag is not checked, so both pausing and resuming the application open the pause
    /// panel.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        PauseEvent();
    }
}
