using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the flying star sprites: a recycled star is hidden until it is taken again.
/// </summary>
public class StarObjectPool : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer starPrefab;

    private static StarObjectPool instance;

    private readonly Stack<SpriteRenderer> pool = new Stack<SpriteRenderer>();

    private void Awake()
    {
        instance = this;
    }

    public static SpriteRenderer GetStar()
    {
        var star = instance.pool.Count > 0 ? instance.pool.Pop() : Instantiate(instance.starPrefab, instance.transform);
        star.gameObject.SetActive(true);
        return star;
    }

    public static void RecycleStar(SpriteRenderer star)
    {
        star.gameObject.SetActive(false);
        instance.pool.Push(star);
    }
}
