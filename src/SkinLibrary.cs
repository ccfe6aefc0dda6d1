using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// All skins, loaded once from Resources/skins.json. A skin's ID is its index in the list.
/// </summary>
public static class SkinLibrary
{
    private static List<Skin> allSkin;

    public static List<Skin> AllSkin
    {
        get
        {
            if (allSkin == null)
            {
                allSkin = JsonMapper.ToObject<List<Skin>>(Resources.Load<TextAsset>("skins").text);
            }
            return allSkin;
        }
    }

    public static Skin GetSkinByID(int id)
    {
        return AllSkin[id];
    }
}
