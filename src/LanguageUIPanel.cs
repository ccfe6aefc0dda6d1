/*
 * Language picker: setting the localization's current language applies a choice, and Escape
 * returns to the menu panel.
 */
using UnityEngine;
using I2.Loc;

public class LanguageUIPanel : UIPanelController
{
    public void SetLanguage(string language)
    {
        LocalizationManager.CurrentLanguage = language;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.SwitchUITo("menu");
        }
    }


}
