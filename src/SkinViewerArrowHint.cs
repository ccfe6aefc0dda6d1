/*
 * Fades the left and right scroll arrow images in or out each frame, depending on whether the list
 * can scroll further that way. A hidden arrow also stops taking raycasts.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class SkinViewerArrowHint : MonoBehaviour 
{
    [SerializeField]
    RectTransform _skinListGrid;
    [SerializeField]
    Image _leftImage;
    [SerializeField]
    Image _rightImage;
    [SerializeField]
    ScrollRect scrollRect;

    [SerializeField]
    float defaultWidth = 315f;
    [SerializeField]
    float lerpRate = 0.3f;

    void Update()
    {
        var width = _skinListGrid.rect.width;
        var x = _skinListGrid.anchoredPosition.x;

        // This makes the smoothing independent of frame rate, because lerpRate is the step for one
        // 60 fps frame. With lerpRate 0.3 at 30 fps, the step is 1 - 0.7^2 = 0.51, the same as two
        // 60 fps steps.
        var rate = 1 - Mathf.Pow(1 - lerpRate, Time.deltaTime * 60);


        var hidden = new Color(1, 1, 1, 0);
        // Rounding to two decimals treats a position such as 0.004 as the left end.
        var left = (Mathf.Round(scrollRect.normalizedPosition.x * 100)/100) != 0;
        var leftColor = left ? Color.white : hidden;
        _leftImage.color = Color.Lerp(_leftImage.color, leftColor, rate);
        _leftImage.raycastTarget = left;

        // The right arrow hides only when the rounded position is 1, for example 0.996.
        bool right = Mathf.Round(scrollRect.normalizedPosition.x * 100) / 100 != 1;
        var rightColor = right ? Color.white : hidden;
        _rightImage.color = Color.Lerp(_rightImage.color, rightColor, rate);
        _rightImage.raycastTarget = right;
    }
}
