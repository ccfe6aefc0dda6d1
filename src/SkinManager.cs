using UnityEngine;

/// <summary>
/// Wears a skin. Any skin can be worn as a preview; only an owned one becomes the last skin.
/// </summary>
public class SkinManager
{
    public int currentSkinID { get; private set; }

    public void SetSkin(int id)
    {
        currentSkinID = id;
        Debug.Log("skin worn: " + id);

        if (GameDataManager.GetSkinAvailable(id))
        {
            GameDataManager.SetLastSkinID(id);
            GameDataManager.SetSkinIsUsed(id);
        }
    }
}
