/*
 * Loads the game's art and prefabs from Resources by id.
 */
using UnityEngine;

/// <summary>
/// Each loader returns null when Resources has nothing of that type at the path; for example,
/// LoadLv(3) loads Lv/Lv3 and LoadBgImg(3) loads Bg/3.
/// </summary>
public class ResManager : Singleton<ResManager>
{
    public Sprite LoadBgImg(int id)
    {
        return Resources.Load<Sprite>("Bg/" + id);
    }

    public GameObject LoadLv(int id)
    {
        return Resources.Load<GameObject>("Lv/Lv" + id);
    }

    public GameObject LoadJiGuang(int id)
    {
        return Resources.Load<GameObject>("JiGuang/JiGuang" + id);
    }

    public Sprite LoadJGSprits(int id)
    {
        return Resources.Load<Sprite>("JGSprite/" + id);
    }
}
