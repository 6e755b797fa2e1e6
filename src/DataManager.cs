/*
 * The player's saved game: GameData is kept in persistentDataPath/GameData.json, read once with
 * JsonUtility (a new GameData when there is no file) and written by SaveByJson.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public int currentLV = 1;
    public int golds = 0;
    public bool isNewPlayer = true;
    public int jiGuangID = 0;
    public int skinID = 0;
    public int yinYueValue = 1;
    public int yinXiaoValue = 1;
    // One entry per laser: above 100 owned, up to 100 the progress towards it.
    public List<int> JGSkinList = new List<int> { 200, 0, 0, 0, 0, 0 };
    // Whether the skin panel has shown each laser.
    public List<bool> xuanYongSkinList = new List<bool> { true, false, false, false, false, false };
}

public class DataManager : Singleton<DataManager>
{
    public GameData data;
    private string path;

    public DataManager()
    {
        path = Application.persistentDataPath + "/GameData.json";
        data = File.Exists(path) ? JsonUtility.FromJson<GameData>(File.ReadAllText(path)) : new GameData();
    }

    public void SaveByJson()
    {
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
}
