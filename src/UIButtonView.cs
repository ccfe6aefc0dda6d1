using UnityEngine;

/// <summary>
/// Base of the scripts that change how a button looks.
/// </summary>
public class UIButtonView : MonoBehaviour
{
}
