/*
 * Shows a rating prompt only when GameDataManager reports it is due and the stored cooldown has
 * reached zero or below. The Show animation plays, the coroutine waits until Rate, Later or Never
 * clears isOpened, and then the Hide animation plays. Later sets the stored cooldown to
 * laterCount, and SubstractCD counts it back down. Each choice sends one analytics event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RateUsPanel : MonoBehaviour
{
	[SerializeField]
	string _iOS_ID;
	[SerializeField]
	string _android_ID;

	[SerializeField]
	UISimpleAnimator _animator;

    const string PP_coolDown = "rate_us_cooldown";
    const int laterCount = 10;
    const string dataSetName = "rate_us";

	bool isOpened = false;

    /// <summary>
    /// The cooldown is stored through GameDataBridge and reads as 0 when never set, so the prompt
    /// can show on a first check.
    /// </summary>
    static int coolDown
    {
        get
        {
            return GameDataBridge.GetInt(PP_coolDown, 0);
        }
        set
        {
            GameDataBridge.SetInt(PP_coolDown, value);
        }
    }

    /// <summary>
    /// Each call lowers the stored value by one, so ten calls after Later bring it back to 0. It
    /// can also go below zero, which still passes the &lt;= 0 check.
    /// </summary>
    public static void SubstractCD()
    {
        coolDown -= 1;
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=" + _android_ID);

		// Clearing isOpened ends the polling loop in PanelController, which lets the Hide
		// animation play.
		isOpened = false;
        GameDataManager.RegistRate();
        SendAnalytics("Rate");
    }

    public void Later()
    {
		isOpened = false;
        coolDown = laterCount;
        SendAnalytics("Later");
    }

    public void Never()
    {
		isOpened = false;
        GameDataManager.RegistRate();
        SendAnalytics("Never");
    }

    void SendAnalytics(string result)
    {
        AnalyticsManager.StartNewDataSet(dataSetName);
        AnalyticsManager.AddStringData(dataSetName, "RateUsResult", result);
        AnalyticsManager.Send(dataSetName);
    }

    /// <summary>
    /// Returns null when the prompt is not due, so a caller can always yield on the result.
    /// </summary>
    public Coroutine OpenPanel()
    {
        if(GameDataManager.IsNeedToShowRate && coolDown <= 0)
        {
            return StartCoroutine(PanelController());
        }

        return null;
    }

    IEnumerator PanelController()
    {
        isOpened = true;
        yield return _animator.Play("Show");

        while (isOpened)
            yield return null;

        yield return _animator.Play("Hide");
    }

    void Update()
    {
        // Back key counts as "later" while the panel is open.
        if(isOpened && Input.GetKeyDown(KeyCode.Escape))
        {
            Later();
        }
    }
}
