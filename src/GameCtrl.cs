/*
 * Central game-scene singleton that loads levels, keeps the lists of sprites, enemies and players,
 * and turns pointer input into a laser cut. PointDown, PointMove and PointUp run in that order
 * during a drag. They aim the laser at the pointer and pass cut points to every SpriteCtrl.Hua.
 * vector3Chu holds the last point that was cut, so that fast moves can be filled in with extra
 * points. ChangeJiGuang must have run before PointDown, because it sets the laser effect parts
 * that the pointer methods move.
 */
using PathologicalGames;
using proCarMaker;
using System.Collections.Generic;
using UnityEngine;

public class GameCtrl : MonoSingleton<GameCtrl>
{
    int CurrentLV;
    [Header("关卡系统状态")]
    public bool IsPlaying;
    public float fingerRadius = 0.6f;
    public float quan_r = 0.22f;
    // 新版

    public int tryJGid;
    public int tryCount;

    public List<SpriteCtrl> spriteCtrlList = new List<SpriteCtrl>();
    public List<EnemyCtrl> enemyList = new List<EnemyCtrl>();
    public List<PlayerCtrl> playerList = new List<PlayerCtrl>();
    public SpriteRenderer bg;
    public Transform LvObjTra, SkinCamera;

    [HideInInspector]
    public int passLvCount;
    [HideInInspector]
    public int closeHDcount;
    private Vector3 vector3Hou, vector3Chu;

    private Vector3 v3buDian;
    float dic;

    private int count, dianCount;

    float camera_z;

    public Transform jiGuang;
    GameObject jiguangTX;
    private Transform txPoint, txLine;

    GameData gamedata;
    Camera mainCamera;

    protected override void Init()
    {
        QualitySettings.vSyncCount = 0; //不开启垂直同步
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //屏幕常亮

        gamedata = DataManager.Instance.data;
        mainCamera = Camera.main;
        // The distance from the camera to the z=0 plane, so ScreenToWorldPoint places pointer
        // positions on that plane.
        camera_z = -mainCamera.transform.position.z;
    }

    void Start()
    {
        LoadNewLv();
    }

    void Info()
    {
        // 获取图片
        bg.sprite = ResManager.Instance.LoadBgImg(UnityEngine.Random.Range(1, 4));

        IsPlaying = true;
        // A far-off point used as "no previous point"; it pushes the first move into the jump
        // branch.
        vector3Chu = Vector3.one * 100;
        spriteCtrlList.Clear();
        enemyList.Clear();
        playerList.Clear();
        if (UIManager.Instance.GetPanel<PanelMain>() != null)
        {
            UIManager.Instance.GetPanel<PanelMain>().btnSkin.gameObject.SetActive(true);
        }
    }

    public void PointDown()
    {
        ToolsManager.Instance.PlayAudio((int)AUDIONAME.射线, true);
        vector3Chu = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camera_z));

        jiGuang.LookAt(vector3Chu);
        // The beam is stretched along its local z to reach the pointer.
        txLine.localScale = new Vector3(3, 3, Vector3.Distance(jiGuang.position, vector3Chu));
        txPoint.position = vector3Chu;
        jiGuang.gameObject.SetActive(true);
        for (int j = 0; j < spriteCtrlList.Count; j++)
        {
            if (spriteCtrlList[j] != null)
                spriteCtrlList[j].Hua(vector3Chu);
        }
    }
    public void PointMove()
    {
        vector3Hou = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camera_z));

        jiGuang.LookAt(vector3Hou);
        txLine.localScale = new Vector3(3, 3, Vector3.Distance(jiGuang.position, vector3Hou));
        txPoint.position = vector3Hou;

        dic = Vector3.Distance(vector3Chu, vector3Hou);

        // Moves shorter than 0.3*fingerRadius cut nothing and leave vector3Chu in place, so small
        // moves add up until they pass the threshold.
        if (dic > 0.3f * fingerRadius && dic <= fingerRadius)
        {
            for (int j = 0; j < spriteCtrlList.Count; j++)
            {
                if (spriteCtrlList[j] != null)
                    spriteCtrlList[j].Hua(vector3Hou);
            }

            vector3Chu = vector3Hou;
        }
        else if (dic > fingerRadius && dic < fingerRadius * 30)
        {
            // Fills a long move with evenly spaced cuts. With fingerRadius 0.6 and dic 1.5, the
            // count is (int)2.5+3 = 5, so cuts land at 0.2, 0.4 and so on up to 1.0 of the way,
            // 0.3 apart.
            dianCount = (int)(dic / fingerRadius) + 3;

            for (int i = 1; i <= dianCount; i++)
            {
                v3buDian = (vector3Hou - vector3Chu) * ((float)i / dianCount) + vector3Chu;

                for (int j = 0; j < spriteCtrlList.Count; j++)
                {
                    if (spriteCtrlList[j] != null)
                        spriteCtrlList[j].Hua(v3buDian);
                }
            }

            vector3Chu = vector3Hou;
        }
        else if (dic >= fingerRadius * 30)
        {
            // Jumps of 30*fingerRadius or more (18 units at the default) cut nothing and only
            // resync the last point.
            vector3Chu = vector3Hou;
        }
    }
    public void PointUp()
    {
        ToolsManager.Instance.StopAudio((int)AUDIONAME.射线);
        // After release, the next move counts as a jump, so no cut joins two separate drags.
        vector3Chu = Vector3.one * 100;
        jiGuang.gameObject.SetActive(false);
    }

    public void LoadPlayerSkin(int id)
    {
        PoolManager.Pools["SkinPool"].DespawnAll();
        Transform trans = PoolManager.Pools["SkinPool"].Spawn("PlayerSkin" + id);
        trans.parent = SkinCamera;
        trans.localPosition = new Vector3(0, -4, 7.73f);
        trans.localRotation = Quaternion.Euler(Vector3.up * 180);
    }

    public void LoadNewLv()
    {
        PoolManager.Pools["CreateObj"].DespawnAll();
        CurrentLV = gamedata.currentLV;
        if (CurrentLV > 80)
        {
            // Levels above 80 replay a random level from 1 to 80, since the int Random.Range
            // excludes its upper bound.
            CurrentLV = UnityEngine.Random.Range(1, 81);
        }
        for (int i = 0; i < LvObjTra.childCount; i++)//删除还存在的子物体
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs.
            Destroy(LvObjTra.GetChild(i).gameObject);
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Info();
        // 获取地图预制件
        GameObject lvObj = ResManager.Instance.LoadLv(CurrentLV);
        // 赋值给新的关卡父物体
        Instantiate(lvObj, LvObjTra);

        // For a new player the flag is cleared and saved before the tutorial panel opens. A trial
        // laser tryJGid is used only while tryCount is above 0; if tryJGid is set and tryCount is
        // 0, the current laser is kept.
        if (gamedata.isNewPlayer)
        {
            gamedata.isNewPlayer = false;
            DataManager.Instance.SaveByJson();
            ChangeJiGuang(gamedata.jiGuangID);
            UIManager.Instance.GetPanel<PanelMain>().Panel_NewPlayer.SetActive(true);
        }
        else if (tryJGid <= 0)
        {
            ChangeJiGuang(gamedata.jiGuangID);
        }
        else if (tryCount > 0)
        {
            ChangeJiGuang(tryJGid);
        }
    }
    public void ChangePlayer()
    {
        // The i-- and i++ cancel each other out, so i stays 0 and each pass despawns and removes
        // the first player until the list is empty.
        for (int i = 0; i < playerList.Count; i--, i++)
        {
            PoolManager.Pools["CreateObj"].Despawn(playerList[i].transform);
            playerList.RemoveAt(i);
        }

        LvObjTra.GetComponentInChildren<LvCtrl>().CreatePlayer();
    }

    public void ChangeJiGuang(int id)
    {
        // Child 0 is the laser's base and child 1 the current effect, which is replaced.
        if (jiGuang.childCount == 2)
        {
            Destroy(jiGuang.GetChild(1).gameObject);
        }
        jiguangTX = Instantiate(ResManager.Instance.LoadJiGuang(id), jiGuang);
        jiguangTX.transform.localPosition = new Vector3(0, 0, 0.92f);
        jiguangTX.transform.localRotation = Quaternion.identity;
        // The hit point and beam line are looked up by name; PointDown and PointMove use them.
        txPoint = jiguangTX.transform.Find("Hit");
        txLine = jiguangTX.transform.Find("L");
    }

    protected override void UnInit()
    {

    }
}
