using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an Animator state; the returned coroutine ends when the state has played.
/// </summary>
[RequireComponent(typeof(Animator))]
public class UISimpleAnimator : MonoBehaviour
{
    private Animator _animator;

    public Coroutine Play(string stateName)
    {
        if (_animator == null)
            _animator = GetComponent<Animator>();
        return StartCoroutine(PlayState(stateName));
    }

    IEnumerator PlayState(string stateName)
    {
        _animator.Play(stateName);
        // The state takes effect on the next frame.
        yield return null;
        yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
    }
}
