/*
 * Runs the loading scene and stays alive after it. Start starts the ad and leaderboard SDK, sets a
 * default leaderboard user and begins a rank update every 60 seconds. If the user agreement is
 * required and not yet accepted, only LoadPanel is shown. Otherwise an express ad is requested and
 * LoadNextScence runs. That method resets daily tasks on a new day, saves, and loads "GameScene"
 * in the background while a progress bar counts to 100. The object also handles the Android back
 * button through the SDK exit dialog.
 */
using lygame;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLoder : MonoBehaviour
{
    // 用于显示进度滑动条
    public Image _proSlider;
    // 用于显示进度文本
    public Text txtLoad;

    HD_JsonData hD_JsonData;

    private AsyncOperation _async = null;
    private int _currProgress = 0;

    public GameObject LoadPanel;

    public RectTransform adTrans;

    int onLineTime;

    #region 结构体
    //准备结构体  
    public struct ResultObj
    {
        //返回code、data字段  
        public string code;
        public string data;
    }

    private class AcceptAllCertificatesSignedWithASpecificPublicKey : CertificateHandler
    {
        protected override bool ValidateCertificate(byte[] certificateData)
        {
            return base.ValidateCertificate(certificateData);
        }
    }

    #endregion
    void Start()
    {
        // Keeping this object through the scene change keeps the rank timer and back-button
        // handling running in GameScene.
        DontDestroyOnLoad(this);
        Screen.orientation = ScreenOrientation.Portrait;

        hD_JsonData = HD_DataManager.Instance.data;



        Init();
        __ShowUI();
    }

    void Init()
    {
        SdkLoader.init();

        QualitySettings.vSyncCount = 0; //不开启垂直同步
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //屏幕常亮

        InitRank();
        StartCoroutine("UpdateRankInfoDelay");
    }

    void __ShowUI()
    {
        if (!LyGames.isAgreeUserAgreement() && LyGames.isAppMustUserAgreement())
        {
            LoadPanel.SetActive(true);
            return;
        }

        // Screen.width cancels out, so the width is sizeDelta.x/1080*0.9*1000 and the height is
        // sizeDelta.y/2248*1000. A width of 540 gives 450, and a height of 337.2 gives 150.
        int adwidth = (int)(adTrans.sizeDelta.x * ((float)Screen.width / 1080) / Screen.width * 0.9f * 1000);
        int adheight = (int)(adTrans.sizeDelta.y * ((float)Screen.height / 2248) / Screen.height * 1000);

        LyAds.loadExpressAd("express", adwidth, adheight);

        LoadPanel.SetActive(false);
        StartGame();
    }
    /// <summary>
    /// 点击开始游戏,加载下一个场景
    /// </summary>
    public void StartGame()
    {
        StartCoroutine("LoadNextScence");
    }

    #region 微格相关
    /**
     * 输入你游戏的排行榜上显示的用户名
     * 性别： 1：男性，2：女性
     * 头像: headImg
     * 历史总分:score_all
     * 每周总分（周榜为周一重置）：score_week
     */
    void InitRank()
    {
        UserInfo info = new UserInfo();
        // Default name is a guest prefix plus a random number from 1000 to 9998.
        info.userName = "游客" + Random.Range(1000, 9999);
        info.sex = 1;
        info.headImgUrl = 1 + "";
        info.score_all = 0 + "";
        info.score_week = 0 + "";
        //初始化-默认用户信息,直接写在Start或Awake中
        GameRank.setDefaultUserInfo(Const.Instance.modeId, info);
    }
    #endregion

    IEnumerator UpdateRankInfoDelay()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(60);//60s一次
            // The loop ends once UpdateTask(0) returns false.
            if (!HD_DataManager.Instance.UpdateTask(0))//判断是否需要暂停循环
                StopCoroutine("UpdateRankInfoDelay");
        }
    }

    void LoadNextScence()
    {
        // On a new day, task progress and task states are zeroed, one extra xunBaoCount is granted
        // and the stored day is updated.
        if (!HD_DataManager.Instance.JudgeTime(hD_JsonData.dayLoadDate)) // 上次进来时间为第一天
        {
            Debug.Log("不是同一天");
            for (int i = 0; i < hD_JsonData.taskSld.Length; i++)
            {
                hD_JsonData.taskSld[i] = 0;
            }
            for (int i = 0; i < hD_JsonData.taskType.Length; i++)
            {
                hD_JsonData.taskType[i] = 0;
            }
            hD_JsonData.xunBaoCount++;

            HD_DataManager.Instance.UpdateTime(1);
        }

        // Saved on every launch, whether or not it is a new day.
        HD_DataManager.Instance.SaveByJson();

        StartCoroutine("LoadSceneAsync");
    }

    void Update()
    {
        #region 加载进度条显示
        if (_proSlider != null)
        {
            // Maps a percentage from 0 to 100 onto the 0 to 1 fill.
            _proSlider.fillAmount = _currProgress / 100f;
            txtLoad.text = _currProgress + "%";
        }
        #endregion

        // 安卓返回
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnGameExit();
            }
        }
    }

    float delaty = 0.3f;

    public void OnGameExit()
    {
        // The game quits only if the player confirms in the SDK's exit dialog.
        LyGames.openExitGame(isConfirmExit =>
        {
            if (isConfirmExit)
            {
                Application.Quit();
            }
        });
    }

    IEnumerator SendGet()
    {
        yield return new WaitForSeconds(0.2f);
        LoadNextScence();
        StopCoroutine("SendGet");
    }

    IEnumerator LoadSceneAsync()
    {
        _async = SceneManager.LoadSceneAsync("GameScene");
        // Holding activation keeps the load at 0.9 until the bar has counted up, one percent per
        // frame.
        _async.allowSceneActivation = false;
        while (_async.progress < 0.9f)
        {
            int tmp = (int)(_async.progress * 100);
            while (_currProgress < tmp)
            {
                _currProgress++;
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }

        // The bar finishes from 90 to 100 before the scene is allowed to activate.
        while (_currProgress < 100)
        {
            _currProgress++;
            yield return new WaitForEndOfFrame();
        }

        _async.allowSceneActivation = true;

    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
