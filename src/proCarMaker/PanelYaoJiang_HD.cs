/*
 * Runs a number-pick draw panel for the shared data held by HD_DataManager. Toggling the number
 * buttons under btnGrids spends or refunds one yaoJiangCount per button, up to five picks. A spin
 * (btnYaoJiang or btnYaoGan) picks three result indices and computes the reward at once, then
 * animates three reels with DOTween; the last reel's callback shows Panel_Jiang. Claiming adds the
 * reward to hd_JsonData, doubled after a rewarded ad, and clears the picks. The isZhuan flag
 * blocks picking, re-spinning and closing during a spin, while __Update, registered in _OnInit and
 * removed in _RemoveAtAll, refreshes counters and culls reel faces every frame.
 */
using lygame;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using DG.Tweening;
namespace proCarMaker
{
    public class PanelYaoJiang_HD : BasePanel
    {
        /// <summary>
        /// Shared persistent record from HD_DataManager; every change this panel makes to counts or
        /// money is followed by SaveByJson so it is stored at once.
        /// </summary>
        private HD_JsonData hd_JsonData;
        Button btnClose;
        Button btnYaoJiang;
        Button btnCloseTip;
        Button btnTip;
        Button btnAddCount;
        /// <summary>
        /// 广告领取奖励
        /// </summary>
        private Button btnADLing;
        /// <summary>
        /// 领取
        /// </summary>
        private Button btnLing;
        /// <summary>
        /// 提现
        /// </summary>
        private Button btnTX;
        private Button btnAddCount_2;
        private Button btnCloseAdd;
        /// <summary>
        /// 现金提现
        /// </summary>
        private Button btnWithdraw;
        /// <summary>
        /// 摇杆按钮
        /// </summary>
        private Button btnYaoGan;

        GameObject Panel_Tip;
        GameObject Panel_Jiang;
        GameObject Panel_AddCount;
        GameObject Panel_New;

        Transform btnGrids;
        /// <summary>
        /// 提现面板背景图
        /// </summary>
        private Transform imgTXBg;
        /// <summary>
        /// Filled by _AddEvent in btnGrids child order, so a button's position here is the 0-based
        /// number it stands for; that index goes into chooseNumList and is shown plus one.
        /// </summary>
        List<Button> btnNums = new List<Button>();

        Text txtCount;
        private Text txtXJ;
        private Text txtHD;
        private Text txtAward_1;
        private Text txtAward_2;
        private Text txtAward_3;
        private Text txtMyNum;
        private Text txtAwardCount;
        private Text txtMoney;
        private Text txtMoneyQuan;

        /// <summary>
        /// Indices of the picked buttons; each entry has already cost one yaoJiangCount, which is
        /// refunded on deselect or in _OnDestroy.
        /// </summary>
        List<int> chooseNumList = new List<int>();
        /// <summary>
        /// Rebuilt on every spin as all button indices minus the picked ones; non-winning reel
        /// results are drawn from it.
        /// </summary>
        List<int> noChooseNumList = new List<int>();

        Transform zhuan_1;
        Transform zhuan_2;
        Transform zhuan_3;
        /// <summary>
        /// True from spin start until one second after the third reel stops; while set, number
        /// buttons, spin and close only show tip 7.
        /// </summary>
        bool isZhuan = false;

        /// <summary>
        /// Result index per reel, each a btnNums index.
        /// </summary>
        int num_1, num_2, num_3;
        /// <summary>
        /// Additive rotation in degrees for each reel, derived from the matching num_ value.
        /// </summary>
        int rotate_1, rotate_2, rotate_3;

        /// <summary>
        /// How many reels landed on a picked number; only reels one and two can, so it is 0, 1 or
        /// 2.
        /// </summary>
        int awardCount;
        /// <summary>
        /// Rewards are rolled when the spin starts and only paid out when they are claimed.
        /// </summary>
        private int moneyQuan;
        private double money;
        /// <summary>
        /// Picked numbers joined 1-based with a trailing comma, e.g. picks {0,4} give "1,5,".
        /// </summary>
        string myNum;

        /// <summary>
        /// Children of all three reels, in reel order, whose visibility __Update switches while
        /// spinning.
        /// </summary>
        List<Transform> zhuanObjs = new List<Transform>();
        /// <summary>
        /// 现金Img
        /// </summary>
        private Transform imgXJBg;
        /// <summary>
        /// 红豆Img
        /// </summary>
        private Transform imgHDBg;
        /// <summary>
        /// 现金提现，飞现金的图片
        /// </summary>
        private Transform imgXJTX;

        public PanelYaoJiang_HD()
        {
            // Hands the panel's asset path to the base class through ABpath.
            ABpath("Panel_HD/PanelYaoJiang_HD");
        }

        protected override void _OnInit()
        {
            // Cached reference; later writes to counts and money go straight into this shared
            // object.
            hd_JsonData = Singleton<HD_DataManager>.Instance.data;
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();
            btnYaoJiang = m_myTran.Find("Panel/imgBg/btnYaoJiang").GetComponent<Button>();
            btnAddCount = m_myTran.Find("Panel/imgBg/btnAddCount").GetComponent<Button>();
            zhuan_1 = m_myTran.Find("Panel/imgBg/imgBan/Image_1/zhuan_1");
            zhuan_2 = m_myTran.Find("Panel/imgBg/imgBan/Image_2/zhuan_2");
            zhuan_3 = m_myTran.Find("Panel/imgBg/imgBan/Image_3/zhuan_3");
            txtMoneyQuan = m_myTran.Find("Panel/imgTXBg/txtMoneyQuan").GetComponent<Text>();
            btnWithdraw = m_myTran.Find("Panel/imgTXBg/btnWithdraw").GetComponent<Button>();
            imgTXBg = m_myTran.Find("Panel/imgTXBg");
            imgXJBg = m_myTran.Find("Panel_Jiang/imgBg/imgXJBg");
            imgHDBg = m_myTran.Find("Panel_Jiang/imgBg/imgHDBg");
            imgXJTX = m_myTran.Find("Panel/imgDi/Image");
            btnTip = m_myTran.Find("Panel/imgBg/btnTip").GetComponent<Button>();
            Panel_Tip = m_myTran.Find("Panel_Tip").gameObject;
            Panel_New = m_myTran.Find("Panel_New").gameObject;
            Panel_Jiang = m_myTran.Find("Panel_Jiang").gameObject;
            btnCloseTip = m_myTran.Find("Panel_Tip/Image/btnCloseTip").GetComponent<Button>();
            btnGrids = m_myTran.Find("Panel/imgBg/btnGrids");
            txtCount = m_myTran.Find("Panel/imgBg/txtCount").GetComponent<Text>();
            txtXJ = m_myTran.Find("Panel_Jiang/imgBg/imgXJBg/txtXJ").GetComponent<Text>();
            txtHD = m_myTran.Find("Panel_Jiang/imgBg/imgHDBg/txtHD").GetComponent<Text>();
            btnADLing = m_myTran.Find("Panel_Jiang/imgBg/btnADLing").GetComponent<Button>();
            btnYaoGan = m_myTran.Find("Panel/imgBg/btnYaoGan").GetComponent<Button>();
            btnLing = m_myTran.Find("Panel_Jiang/imgBg/btnLing").GetComponent<Button>();
            txtAward_1 = m_myTran.Find("Panel_Jiang/imgBg/txtAward_1").GetComponent<Text>();
            txtAward_2 = m_myTran.Find("Panel_Jiang/imgBg/txtAward_2").GetComponent<Text>();
            txtAward_3 = m_myTran.Find("Panel_Jiang/imgBg/txtAward_3").GetComponent<Text>();
            txtMyNum = m_myTran.Find("Panel_Jiang/imgBg/txtMyNum").GetComponent<Text>();
            txtAwardCount = m_myTran.Find("Panel_Jiang/imgBg/txtAwardCount").GetComponent<Text>();
            txtMoney = m_myTran.Find("Panel/imgDi/Image/txtMoney").GetComponent<Text>();
            btnTX = m_myTran.Find("Panel/imgDi/Image/btnWithdraw").GetComponent<Button>();
            btnAddCount_2 = m_myTran.Find("Panel_AddCount/Image/btnAddCount_2").GetComponent<Button>();
            btnCloseAdd = m_myTran.Find("Panel_AddCount/Image/btnCloseAdd").GetComponent<Button>();
            Panel_AddCount = m_myTran.Find("Panel_AddCount").gameObject;
            // Gathers every face of reel 1, then reel 2, then reel 3 into one list for the
            // per-frame culling.
            for (int i = 0; i < zhuan_1.childCount; i++)
            {
                zhuanObjs.Add(zhuan_1.GetChild(i));
            }
            for (int i = 0; i < zhuan_2.childCount; i++)
            {
                zhuanObjs.Add(zhuan_2.GetChild(i));
            }
            for (int i = 0; i < zhuan_3.childCount; i++)
            {
                zhuanObjs.Add(zhuan_3.GetChild(i));
            }
            // First-use guide: child 0 (pick step) shows first; __BtnNum swaps it for child 1, and
            // __BtnYaoJiang hides child 1 and clears isNewYaoJiang.
            if (hd_JsonData.isNewYaoJiang)
            {
                Panel_New.SetActive(true);
                Panel_New.transform.GetChild(0).gameObject.SetActive(true);
                Panel_New.transform.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                Panel_New.SetActive(false);
            }
            // Per-frame refresh; it must be paired with UnregisterUpdate in _RemoveAtAll, or the
            // manager keeps calling into a closed panel.
            MainManager.Instance.RegisterUpdate(__Update);
        }
        protected override void _AddEvent()
        {
            btnYaoJiang.onClick.AddListener(__BtnYaoJiang);
            btnYaoGan.onClick.AddListener(__BtnYaoJiang);
            btnClose.onClick.AddListener(__BtnClose);
            btnTip.onClick.AddListener(__BtnTip);
            btnCloseTip.onClick.AddListener(__BtnCloseTip);
            btnAddCount.onClick.AddListener(__BtnADAddCount);
            // The popup hides right away, before the ad result; counts are only added if the
            // reward callback reports isReward.
            btnAddCount_2.onClick.AddListener(() => { __BtnADAddCount(); Panel_AddCount.SetActive(false); });
            btnADLing.onClick.AddListener(__BtnADLingAward);
            btnCloseAdd.onClick.AddListener(()=> { ToolsManager.Instance.PlayAudio(0); Panel_AddCount.SetActive(false); });
            btnLing.onClick.AddListener(() => { __BtnLingAward(); });
            btnTX.onClick.AddListener(() =>
            {
                ToolsManager.Instance.PlayAudio(0);
                // This withdraw button only plays a click and shows tip 9.
                PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(9);

            });
            // btn is declared inside the loop, so each lambda captures its own button; __BtnNum
            // then recovers the index by searching btnNums.
            for (int i = 0; i < btnGrids.childCount; i++)
            {
                Button btn = btnGrids.GetChild(i).GetComponent<Button>();
                btnNums.Add(btn);
                btn.onClick.AddListener(() => { __BtnNum(btn); });
            }
            btnWithdraw.onClick.AddListener(() =>
            {
                ToolsManager.Instance.PlayAudio(0);
                UIManager.Instance.ShowPanel<PanelWithdraw_HD>(panelLevel.Normal);
            });
        }
        /// <summary>
        /// 看广告领取
        /// </summary>
        void __BtnADLingAward()
        {
            ToolsManager.Instance.PlayAudio(0);
            // Called with whether the ad could be opened; on failure a toast is shown and nothing
            // else happens.
            lygame.OpenAdResultCallback adResult = (isSucces) => {
                if (!isSucces)
                {
                    LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            // Only a completed, rewarded view claims, and it claims the doubled amount through
            // __BtnLingAward(true).
            lygame.OnAdClosedCallback videoStateCallback = (isReward) => {
                if (isReward)
                {
                    LyAnalytics.eventNum("yj_Double");
                    __BtnLingAward(true);
                }
            };
            LyAds.openAd(Singleton<Const>.Instance.AdList[2], adResult, videoStateCallback);
        }
        /// <summary>
        /// 领取奖励
        /// </summary>
        void __BtnLingAward(bool isDouble = false)
        {
            ToolsManager.Instance.PlayAudio(0);
            // Doubling applies to both rewards, e.g. money 0.8 and moneyQuan 150 add 1.6 and 300.
            if (isDouble)
            {
                hd_JsonData.money_yaojiang += money * 2f;
                hd_JsonData.moneyQuan += moneyQuan * 2;
            }
            else
            {
                hd_JsonData.money_yaojiang += money;
                hd_JsonData.moneyQuan += moneyQuan;
            }
            // Saved before the fly effects so the totals persist even if the panel closes during
            // the animation.
            Singleton<HD_DataManager>.Instance.SaveByJson();
            PoolManager.Pools["UIPool"].Spawn("HD_Fly").GetComponent<HD_FlyCtrl>().Fly(imgHDBg.transform.position, imgTXBg.position);
            // money is 0 when no reel hit, so the cash fly effect only plays after at least one
            // hit.
            if (money > 0)
            {
                PoolManager.Pools["UIPool"].Spawn("XJ_Fly").GetComponent<Money_FlyCtrl>().Fly(imgXJBg.transform.position, imgXJTX.position);
            }
            Panel_Jiang.SetActive(false);
            // Clears the picks without refunding them, because the spin consumed those counts.
            __ResBtnsInfo();
        }
        void __BtnYaoJiang()
        {
            // Ends the first-use guide on the first spin after the pick step and persists that.
            if (Panel_New.transform.GetChild(1).gameObject.activeSelf)
            {
                Panel_New.transform.GetChild(1).gameObject.SetActive(false);
                hd_JsonData.isNewYaoJiang = false;
                Singleton<HD_DataManager>.Instance.SaveByJson();
            }
            // The spin itself costs nothing here; counts were already spent when numbers were
            // picked.
            if (hd_JsonData.yaoJiangCount >= 0)
            {
                if (chooseNumList.Count == 0)
                {
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(8);
                    return;
                }
                else if (isZhuan)
                {
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(7);
                    return;
                }
                else
                {
                    awardCount = 0;
                    // Lever animation: tilts -120 degrees in 0.2s, then the completion callback
                    // tilts it back 120.
                    btnYaoGan.transform.DORotate(new Vector3(-120, 0, 0), 0.2f, RotateMode.LocalAxisAdd).OnComplete(() => { btnYaoGan.transform.DORotate(new Vector3(120, 0, 0), 0.2f, RotateMode.LocalAxisAdd); });
                    ToolsManager.Instance.PlayAudio(11);
                    Singleton<HD_DataManager>.Instance.UpdateTask(6);
                    Singleton<HD_DataManager>.Instance.AddWithdrawReq(3);
                    myNum = "";
                    // Example: with 8 buttons and picks {2,5}, noChooseNumList becomes
                    // {0,1,3,4,6,7}.
                    noChooseNumList.Clear();
                    for (int i = 0; i < btnNums.Count; i++)
                    {
                        noChooseNumList.Add(i);
                    }
                    for (int i = 0; i < chooseNumList.Count; i++)
                    {
                        noChooseNumList.Remove(chooseNumList[i]);
                    }
                    // At 29 or more money_yaojiang, reels one and two are both drawn from unpicked
                    // numbers, so awardCount stays 0.
                    if (hd_JsonData.money_yaojiang >= 29)
                    {
                        num_1 = noChooseNumList[Random.Range(0, noChooseNumList.Count)];
                        num_2 = noChooseNumList[Random.Range(0, noChooseNumList.Count)];
                    }
                    else
                    {
                        // The int Random.Range yields 1 to 100, so reel one hits with 20% per
                        // pick, e.g. 3 picks give 60% and 5 picks give 100%.
                        if (Random.Range(1, 101) <= 20 * chooseNumList.Count)
                        {
                            num_1 = chooseNumList[Random.Range(0, chooseNumList.Count)];
                            awardCount++;
                        }
                        else
                        {
                            num_1 = noChooseNumList[Random.Range(0, noChooseNumList.Count)];
                        }

                        // Reel two hits with 5% per pick, e.g. 5 picks give 25%.
                        if (Random.Range(1, 101) <= 5 * chooseNumList.Count)
                        {
                            num_2 = chooseNumList[Random.Range(0, chooseNumList.Count)];
                            awardCount++;
                        }
                        else
                        {
                            num_2 = noChooseNumList[Random.Range(0, noChooseNumList.Count)];
                        }
                    }
                    // Reel three is always drawn from unpicked numbers, so it never adds to
                    // awardCount.
                    num_3 = noChooseNumList[Random.Range(0, noChooseNumList.Count)];
                    for (int i = 0; i < chooseNumList.Count; i++)
                    {
                        myNum += chooseNumList[i] + 1 + ",";
                    }
                    isZhuan = true;
                    // Two full backward turns plus 30 degrees per index, e.g. index 3 gives -720 -
                    // 90 = -810; the reels are reset to identity first so the additive turn lands
                    // on that face whatever the previous spin left.
                    rotate_1 = -720 + num_1 * (-30);
                    rotate_2 = -720 + num_2 * (-30);
                    rotate_3 = -720 + num_3 * (-30);
                    zhuan_1.rotation = Quaternion.identity;
                    zhuan_2.rotation = Quaternion.identity;
                    zhuan_3.rotation = Quaternion.identity;
                    // Rewards are rolled before the animation; GetXJCount also reports a task by
                    // hit count.
                    moneyQuan = GetHDCount(awardCount);
                    money = GetXJCount(awardCount);
                    // Looping spin sound, stopped in the final delayed callback.
                    ToolsManager.Instance.PlayAudio(6, true);
                    // Staggered durations of 2s, 2.3s and 2.6s; only reel three's completion, plus
                    // a one-second DelayCall, ends the spin, about 3.6s after it starts.
                    zhuan_1.DORotate(new Vector3(rotate_1, 0, 0), 2f, RotateMode.LocalAxisAdd).OnComplete(() => { ToolsManager.Instance.PlayAudio(7); });
                    zhuan_2.DORotate(new Vector3(rotate_2, 0, 0), 2.3f, RotateMode.LocalAxisAdd).OnComplete(() => { });
                    zhuan_3.DORotate(new Vector3(rotate_3, 0, 0), 2.6f, RotateMode.LocalAxisAdd).OnComplete(() => {
                        ToolsManager.Instance.DelayCall(1, () => {
                            ToolsManager.Instance.StopAudio(6);
                            ToolsManager.Instance.PlayAudio(10);
                            isZhuan = false;
                            Panel_Jiang.SetActive(true);
                            // Indices are 0-based, so the shown numbers add one to match the
                            // labels in myNum.
                            txtAward_1.text = (num_1 + 1).ToString();
                            txtAward_2.text = (num_2 + 1).ToString();
                            txtAward_3.text = (num_3 + 1).ToString();
                            txtMyNum.text = myNum;
                            txtAwardCount.text = awardCount.ToString();
                            txtXJ.text = money.ToString();
                            txtHD.text = moneyQuan.ToString();
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Cash reward for a spin, in tiers by the stored money_yaojiang total; a hit only happens
        /// below 29, so the top tier applies in practice only between 25 and 29.
        /// </summary>
        double GetXJCount(int _awardCount)
        {
              
            // No hit pays no cash and reports no task.
            if (_awardCount == 0)
            {
                return 0;
            }
            else if (_awardCount == 1)
            {
                Singleton<HD_DataManager>.Instance.UpdateTask(7);
                if (hd_JsonData.money_yaojiang <= 15)
                {
                    // The float Random.Range includes both ends, and ToString("f1") rounds to one
                    // decimal before converting back, e.g. 0.87 becomes 0.9.
                    return System.Convert.ToDouble((Random.Range(0.5f, 1.1f)).ToString("f1"));
                    
                }
                else if (hd_JsonData.money_yaojiang > 15 && hd_JsonData.money_yaojiang <= 25)
                {
                    return System.Convert.ToDouble((Random.Range(0.2f, 0.6f)).ToString("f1"));
                    
                }
                else
                {
                    return System.Convert.ToDouble((Random.Range(0.1f, 0.3f)).ToString("f1"));
                    
                }
            }
            else
            {
                // Two hits report task 8 and use ranges one tier higher than a single hit.
                Singleton<HD_DataManager>.Instance.UpdateTask(8);
                if (hd_JsonData.money_yaojiang <= 15)
                {
                    return System.Convert.ToDouble((Random.Range(1f, 1.6f)).ToString("f1"));
                }
                else if (hd_JsonData.money_yaojiang > 15 && hd_JsonData.money_yaojiang <= 25)
                {
                    return System.Convert.ToDouble((Random.Range(0.5f, 1.1f)).ToString("f1"));
             
                }
                else
                {
                    return System.Convert.ToDouble((Random.Range(0.2f, 0.6f)).ToString("f1"));
         
                }
            }
        }
        /// <summary>
        /// moneyQuan reward by hit count; the int Random.Range excludes its maximum, giving 30–50,
        /// 100–300 or 300–600.
        /// </summary>
        int GetHDCount(int _awardCount)
        {
            if (_awardCount == 0)
            {
                return Random.Range(30, 51);
            }
            else if (_awardCount == 1)
            {
                return Random.Range(100, 301);
            }
            else
            {
                return Random.Range(300, 601);
            }
        }
        #region 
        void __Update()
        {
            // Counters are rewritten every frame, so changes from claims, picks or ad rewards show
            // without explicit refresh calls.
            txtCount.text = "当前次数:" + hd_JsonData.yaoJiangCount + "次";
            txtMoney.text = hd_JsonData.money_yaojiang.ToString();
            txtMoneyQuan.text = hd_JsonData.moneyQuan.ToString();

            if (isZhuan)
            {
                for (int i = 0; i < zhuanObjs.Count; i++)
                {
                    // Faces whose world z lies between -1 and 0.4 are shown at scale one, others
                    // are hidden at scale zero; a face is only switched when its scale is exactly
                    // one or zero, and culling stops when the spin ends, leaving the last state.
                    if (zhuanObjs[i].position.z > -1f && zhuanObjs[i].position.z < 0.4f)
                    {
                        if (zhuanObjs[i].localScale == Vector3.zero)
                        {
                            zhuanObjs[i].localScale = Vector3.one;
                        }
                    }
                    else
                    {
                        if (zhuanObjs[i].localScale == Vector3.one)
                        {
                            zhuanObjs[i].localScale = Vector3.zero;
                        }
                    }
                }
            }
        }
        #endregion
        void __BtnADAddCount()
        {
            ToolsManager.Instance.PlayAudio(0);
            lygame.OpenAdResultCallback adResult = (isSucces) => {
                if (!isSucces)
                {
                    LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            // Only a completed, rewarded view grants the extra counts.
            lygame.OnAdClosedCallback videoStateCallback = (isReward) => {
                if (isReward)
                {
                    LyAnalytics.eventNum("yj_second");
                    AddCount();
                }
            };
            LyAds.openAd(Singleton<Const>.Instance.AdList[2],adResult, videoStateCallback);
        }
        void AddCount()
        {
            // Each rewarded ad grants three counts and saves at once.
            hd_JsonData.yaoJiangCount += 3;
            Singleton<HD_DataManager>.Instance.SaveByJson();
        }
        /// <summary>
        /// 领取奖励后 或者关闭界面，重置一些信息
        /// </summary>
        private void __ResBtnsInfo()
        {
            // Child 0 of each number button is its picked marker; hiding it keeps the buttons in
            // step with the cleared list.
            for (int i = 0; i < btnNums.Count; i++)
            {
                if (btnNums[i].transform.GetChild(0).gameObject.activeSelf)
                {
                    btnNums[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            chooseNumList.Clear();
        }
        #region 
        void __BtnNum(Button btn)
        {
            ToolsManager.Instance.PlayAudio(0);
            if (isZhuan)
            {
                PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(7);
                return;
            }
            // Advances the first-use guide from the pick step to the spin step.
            if (Panel_New.transform.GetChild(0).gameObject.activeSelf)
            {
                Panel_New.transform.GetChild(0).gameObject.SetActive(false);
                Panel_New.transform.GetChild(1).gameObject.SetActive(true);
            }
            for (int i = 0; i < btnNums.Count; i++)
            {
                if (btnNums[i] == btn)
                {
                    // An active marker means the number is picked, so this press deselects it and
                    // refunds its count.
                    if (btn.transform.GetChild(0).gameObject.activeSelf)
                    {
                        btn.transform.GetChild(0).gameObject.SetActive(false);
                        chooseNumList.Remove(i);
                        hd_JsonData.yaoJiangCount += 1;
          
                        Singleton<HD_DataManager>.Instance.SaveByJson();
                    }
                    else
                    {
                        // Count <= 4 allows a fifth pick, so at most five numbers can be picked; a
                        // sixth attempt shows tip 6.
                        if (chooseNumList.Count <= 4)
                        {
                            // Picking spends one count; with none left, the add-count popup opens
                            // instead.
                            if (hd_JsonData.yaoJiangCount > 0)
                            {
                                btn.transform.GetChild(0).gameObject.SetActive(true);
                                chooseNumList.Add(i);
                                hd_JsonData.yaoJiangCount -= 1;
   
                                Singleton<HD_DataManager>.Instance.SaveByJson();
                            }
                            else
                            {
                                Panel_AddCount.SetActive(true);
                            }
                        }
                        else
                        {
                            PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(6);
                            Debug.Log("每次最多选择五个数字");
                        }
                    }
                }
            }
        }
        #endregion
        void __BtnCloseTip()
        {
            ToolsManager.Instance.PlayAudio(0);
            Panel_Tip.SetActive(false);
        }
        void __BtnTip()
        {
            ToolsManager.Instance.PlayAudio(0);
            Panel_Tip.SetActive(true);
        }
        void __BtnClose()
        {
            ToolsManager.Instance.PlayAudio(0);
            // Closing during a spin is refused with tip 7, so the delayed reveal never runs
            // against a hidden panel.
            if (isZhuan)
            {
                PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(7);
                Debug.Log("正在进行中");
                return;
            }
            __CloseSelf();
        }
        private void __CloseSelf()
        {
            UIManager.Instance.HidePanel<PanelYaoJiang_HD>();
        }

        protected override void _RemoveAtAll()
        {
            // Stops the per-frame refresh registered in _OnInit.
            MainManager.Instance.UnregisterUpdate(__Update);
        }
        protected override void _OnDestroy()
        {
            // Picks that were never spun are refunded, e.g. three picked numbers return three
            // counts, before the base teardown.
            if (chooseNumList.Count > 0)
            {
                hd_JsonData.yaoJiangCount += chooseNumList.Count;
                Singleton<HD_DataManager>.Instance.SaveByJson();
            }
            base._OnDestroy();
        }
    }
}
