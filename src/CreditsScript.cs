/*
 * Credits menu handlers: Escape returns to the main panel while no popup is shown, and the
 * Facebook and Twitter buttons log an event, play a click sound and start the matching social
 * action.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour
{
    private bool _isFirstEnable = true;

    void OnEnable()
    {
        // The first enable is skipped, so the page view is logged only when the panel is shown
        // again later.
        if (_isFirstEnable)
        {
            _isFirstEnable = false;
            return;
        }
        GameManager.LogPageView("Credits");
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && GameManager.PopupScript.State == PopupScript.PopupState.Hide)
        {
            BackEvent();
        }
    }

    public void BackEvent()
    {
        GameManager.FX_Button.PlayFX();
        GameManager.FX_MenuOut.PlayDelayedFX(0.1f);
        GameObject.Find("PanelManager").GetComponent<UIPanelManager>().BringIn("MainPanel", UIPanelManager.MENU_DIRECTION.Forwards);
    }

    public void FacebookEvent()
    {
        GameManager.LogEvent("Credits", "Facebook", "Click");
        GameManager.FX_Button.PlayFX();

        // A stored flag of 1 means the like reward was already granted, and then the button only
        // opens the page.
        bool isLiking = PlayerPrefs.GetInt(PlayerPrefsKeys.IsLikingQuaraLorStudios.ToString(), 0) == 1;
        if (!isLiking)
        {
            GameManager.FrozenFacebook.Like();
            // The flag and the 250-star reward are set only when the popup invokes this action,
            // not when Like is called.
            var func = new System.Action(() =>
                {
                    PlayerPrefs.SetInt(PlayerPrefsKeys.IsLikingQuaraLorStudios.ToString(), 1);
                    PlayerPrefs.Save();
                    GameManager.ItemsManager[ItemType.Stars].Add(250);
                });
            var text = string.Format(Strings.Get(StringsKeys.YouReceivedStarsContent), 250);
            GameManager.PopupScript.EnqueueShow(new PopupItem(Strings.Get(StringsKeys.YouReceivedStarsTitle), text, StringsKeys.Ok, () => { }, func));
        }
        else
        {
            Application.OpenURL(Constants.FacebookURL);
        }
    }

    public void TwitterEvent()
    {
        GameManager.LogEvent("Credits", "Twitter", "Click");
        GameManager.FX_Button.PlayFX();

        GameManager.FrozenTwitter.Follow();
    }
}
