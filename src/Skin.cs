/*
 * Skin data; each read of thumbnail calls Resources.Load with thumbnailPath.
 */
using UnityEngine;

public class Skin
{
    public int price;
    public bool isPurchasable;
    public string thumbnailPath;

    public Sprite thumbnail
    {
        get { return Resources.Load<Sprite>(thumbnailPath); }
    }
}
