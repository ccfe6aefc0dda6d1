/*
 * Switches an ad button between its normal and VIP visuals from AdManager.isVIP, rechecked on
 * every enable.
 */
using UnityEngine;

public class UIAdButtonView : UIButtonView
{
    [SerializeField]
    GameObject normalViewObj;
    [SerializeField]
    GameObject vipViewObj;

    private void OnEnable()
    {
        RefreshView();
    }

    public void RefreshView()
    {
        var isVIP = AdManager.isVIP;

        vipViewObj.SetActive(isVIP);
        normalViewObj.SetActive(!isVIP);
    }
}
