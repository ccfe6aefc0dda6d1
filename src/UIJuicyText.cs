using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A Text that can change at once, with a scale pop, or by counting up to a number.
/// </summary>
[RequireComponent(typeof(Text))]
public class UIJuicyText : MonoBehaviour
{
    private const float popDuration = 0.5f;

    private Text _text;
    private Text text
    {
        get
        {
            if (_text == null)
                _text = GetComponent<Text>();
            return _text;
        }
    }

    public void SetTextInstant(string value)
    {
        text.text = value;
    }

    public Coroutine SetTextAnimation(string value)
    {
        return StartCoroutine(PopText(value));
    }

    IEnumerator PopText(string value)
    {
        text.text = value;
        transform.DOComplete();
        transform.DOScale(Vector3.zero, popDuration).From().SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(popDuration);
    }

    /// <summary>
    /// Counts the shown number to the target over the given seconds.
    /// </summary>
    public Coroutine SetNumberAnimation(int target, float duration)
    {
        return StartCoroutine(CountTo(target, duration));
    }

    IEnumerator CountTo(int target, float duration)
    {
        int from;
        int.TryParse(text.text, out from);

        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            text.text = Mathf.RoundToInt(Mathf.Lerp(from, target, time / duration)).ToString();
            yield return null;
        }
        text.text = target.ToString();
    }
}
