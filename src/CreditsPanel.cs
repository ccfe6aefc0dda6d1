/*
 * Credits screen: Escape or the menu button returns to the menu panel, opening switches the music
 * to the credits state, and the link handlers open a URL or a mailto address.
 */
using UnityEngine;

public class CreditsPanel : UIPanelController
{

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnMenuButton();
        }
    }

    public void OnMenuButton()
    {
        UIManager.SwitchUITo("menu");
    }

    public override void OnBeforeOpenUI()
    {
        GameController.instance.SetMusicState(GameController.MusicState.CREDITS);
    }

    public void OnURL(string url)
    {
        Application.OpenURL(url);
    }

    public void OnEmail(string email)
    {
        Application.OpenURL("mailto:" + email);
    }
}
