/*
 * Red envelope popup with four views under grids: unopened, new-player, opened with its amount,
 * and small reward. ChooseHDType picks a view, and some types open at once; unopened views wait
 * for a rewarded video through __ADOpen. Opening adds the amount to a balance in the shared HD
 * data, advances tasks and saves. Closing either flies a pooled reward icon to a target or, for an
 * unopened type 0, may show another ad. An express ad is placed at a rectangle computed from the
 * screen, and it is closed and reloaded on destroy.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace proCarMaker
{
    public class Panel_HD : BasePanel
    {
        private Button btnBack;                                 //返回按钮        
        private Button btnADOpen;                               //领取的原2倍红包
        private Button btnNewADOpen;                            //领取的先保底红包
        private Button btnGet;                                  //直接领取红包
        private Button btnGetXj;                                //获取小奖励

        /// <summary>
        /// Read only in _OnDestroy: the value 1 shows PanelPass after this panel is destroyed.
        /// </summary>
        public int NextPanelType;                               //下一个Type = 1是通关页面

        private Transform grids;
        private Transform hdQuanPos;
        private Transform xjPos;

        private HD_JsonData hD_JsonData;
        private Text txtMoney;
        private Text txtMoneyXj;

        /// <summary>
        /// Express-ad rectangle set by __Calculation, as fractions of the screen multiplied by
        /// 1000.
        /// </summary>
        private int percentWidth;
        private int percentHeight;
        private int percentLeft;
        private int percentTop;

        private int hd_Type;
        private bool isOpenHD;                                  //是否开启过红包

        /// <summary>
        /// 更换面板类型
        /// </summary>
        /// <param name="type">0红包 1通关 2在线红包 3寻宝小额奖励 4摇奖小额奖励5幸运红包</param>
        public void ChooseHDType(int type = 0,int count = 0)
        {
            // The flag is reset first so that each call starts unopened; only the branches that
            // open immediately set it to true, and the back button then flies the reward instead
            // of counting a skipped envelope.
            isOpenHD = false;
            hd_Type = type;
            switch (type)
            {
                // Types 0 and 7 only show the unopened envelope at grid 0; the granted amount is
                // rolled later by btnADOpen.
                case 0:
                    count = Random.Range(100, 301);
                    grids.GetChild(0).gameObject.SetActive(true);
                    grids.GetChild(1).gameObject.SetActive(false);
                    grids.GetChild(2).gameObject.SetActive(false);
                    grids.GetChild(3).gameObject.SetActive(false);
                    break;
                
                // Type 1 shows the new-player envelope at grid 1, whose button grants a fixed 600
                // after a rewarded video.
                case 1:
                    count = 600;
                    grids.GetChild(0).gameObject.SetActive(false);
                    grids.GetChild(1).gameObject.SetActive(true);
                    grids.GetChild(2).gameObject.SetActive(false);
                    grids.GetChild(3).gameObject.SetActive(false);
                    break;
                // Types 2 to 4 open with the caller's count. Types 5 and 6 roll their own amount;
                // Random.Range with int bounds excludes the upper bound, giving 300 to 500 and 200
                // to 400.
                case 2:
                    __OpenHD(count);
                    isOpenHD = true;
                    break;
                case 3:
                    __OpenXJ_XunBao(count);
                    isOpenHD = true;
                    break;
                case 4:
                    __OpenXJ_YaoJiang(count);
                    isOpenHD = true;
                    break;
                case 5:
                    count = Random.Range(300, 501);
                    __OpenHD(count);
                    isOpenHD = true;
                    break;
                case 6:
                    count = Random.Range(200, 401);
                    __OpenHD(count);
                    isOpenHD = true;
                    break;
                case 7://红包
                    count = Random.Range(100, 301);
                    grids.GetChild(0).gameObject.SetActive(true);
                    grids.GetChild(1).gameObject.SetActive(false);
                    grids.GetChild(2).gameObject.SetActive(false);
                    grids.GetChild(3).gameObject.SetActive(false);
                    break;
            }
        }
        public Panel_HD()
        {
            ABpath("Panel_HD/Panel_HD");
        }
        protected override void _OnInit()
        {
            isOpenHD = false;
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            btnBack = m_myTran.Find("Panel/btnBack").GetComponent<Button>();
            btnADOpen = m_myTran.Find("Panel/grids/imgXingYun/btnADOpen").GetComponent<Button>();
            btnNewADOpen = m_myTran.Find("Panel/grids/imgNewPlayer/btnNewADOpen").GetComponent<Button>();
            btnGet = m_myTran.Find("Panel/grids/imgOpend/btnGet").GetComponent<Button>();
            grids = m_myTran.Find("Panel/grids");
            txtMoney = m_myTran.Find("Panel/grids/imgOpend/txtMoney").GetComponent<Text>();
            txtMoneyXj = m_myTran.Find("Panel/grids/imgOpendXJ/txtMoneyXj").GetComponent<Text>();
            btnGetXj = m_myTran.Find("Panel/grids/imgOpendXJ/btnGetXj").GetComponent<Button>();
            hdQuanPos = m_myTran.Find("Panel/hdQuanPos");
            xjPos = m_myTran.Find("Panel/xjPos");
            // Every init starts in type 0, so callers that want another type call ChooseHDType
            // after the panel is shown.
            this.ChooseHDType();
            // Must run before __OpenExpressAd, which passes these fields.
            __Calculation();
            __OpenExpressAd();
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnBack.onClick.AddListener(delegate { __CloseSelf_Quan(isOpenHD); });
            // The amount, 100 to 300, is rolled when the button is pressed, and it is granted only
            // if the video closes with a reward.
            btnADOpen.onClick.AddListener(() => {
                __ADOpen(Random.Range(100,301)); });
            btnNewADOpen.onClick.AddListener(() => {
                __ADOpen(600, isNew:true); });
            btnGet.onClick.AddListener(() => {
                __CloseSelf_Quan();
            });
            btnGetXj.onClick.AddListener(__CloseSelf_XJ);
        }
        private void __UpdataGrids(int count)
        {
            for (int i = 0; i < grids.childCount; i++)
            {
                grids.GetChild(i).GetChild(2).gameObject.SetActive(i < count);
            }
        }
        private bool __CanSign() {
            return !Singleton<HD_DataManager>.Instance.JudgeTime(hD_JsonData.lastSignDate);
        }

        //广告红包
        private void __ADOpen(int money,bool isNew = false)
        {
            ToolsManager.Instance.PlayAudio();
            lygame.OpenAdResultCallback loadResultCallback = delegate (bool isSucces)
            {
                if (!isSucces)
                {
                    lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            lygame.OnAdClosedCallback closeCallback = delegate (bool isReward)
            {
                // hd_Type is read when the ad closes, so it reflects the type active at that
                // moment.
                if (isReward)
                {
                    if(hd_Type == 7)
                        lygame.LyAnalytics.eventNum("zx_second");
                    __OpenHD(money,isNewPlayer:isNew);
                    isOpenHD = true;
                }
            };
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], loadResultCallback, closeCallback);
        }

        /// <summary>
        /// Switches to the opened view, adds money to moneyQuan and displays it. isNewPlayer is
        /// cleared only when the call comes from the new-player button. UpdateTask(1) matches the
        /// open-envelopes entry's position in PanelTask_HD's list.
        /// </summary>
        private void __OpenHD(int money,bool isNewPlayer = false) {
            grids.GetChild(0).gameObject.SetActive(false);
            grids.GetChild(1).gameObject.SetActive(false);
            grids.GetChild(2).gameObject.SetActive(true);
            grids.GetChild(3).gameObject.SetActive(false);
            if (isNewPlayer)
            {
                hD_JsonData.isNewPlayer = false;
            }
            hD_JsonData.moneyQuan += money;
            txtMoney.text = money.ToString();
            Singleton<HD_DataManager>.Instance.UpdateTask(1);
            // Type 7 also advances the online-envelope entry at position 4 and adds a withdraw
            // requirement, while type 0 only logs an analytics event.
            if (hd_Type == 7)
            {
                Singleton<HD_DataManager>.Instance.UpdateTask(4);
                Singleton<HD_DataManager>.Instance.AddWithdrawReq(0);
            }            

            if(hd_Type == 0)
                lygame.LyAnalytics.eventNum("gg_second");
            Singleton<HD_DataManager>.Instance.SaveByJson();
        }

        /// <summary>
        /// Small-reward opens share grid 3 and the txtMoneyXj label. This one adds to money_xunbao,
        /// and __OpenXJ_YaoJiang adds to money_yaojiang.
        /// </summary>
        private void __OpenXJ_XunBao(int money)
        {
            grids.GetChild(0).gameObject.SetActive(false);
            grids.GetChild(1).gameObject.SetActive(false);
            grids.GetChild(2).gameObject.SetActive(false);
            grids.GetChild(3).gameObject.SetActive(true);
            Singleton<HD_DataManager>.Instance.UpdateTask(1);
            txtMoneyXj.text = money.ToString();
            hD_JsonData.money_xunbao += money;
            Singleton<HD_DataManager>.Instance.SaveByJson();
        }

        private void __OpenXJ_YaoJiang(int money)
        {
            grids.GetChild(0).gameObject.SetActive(false);
            grids.GetChild(1).gameObject.SetActive(false);
            grids.GetChild(2).gameObject.SetActive(false);
            grids.GetChild(3).gameObject.SetActive(true);
            txtMoneyXj.text = money.ToString();
            Singleton<HD_DataManager>.Instance.UpdateTask(1);
            hD_JsonData.money_yaojiang += money;
            Singleton<HD_DataManager>.Instance.SaveByJson();
        }
        private void __CloseSelf_Quan(bool isOpen = true)
        {
            ToolsManager.Instance.PlayAudio();
            UIManager.Instance.HidePanel<Panel_HD>();
            if (isOpen)
            {
                GameObject hDQuan = PoolManager.Pools["UIPool"].Spawn("HD_Fly").gameObject;
                hDQuan.GetComponent<HD_FlyCtrl>().Fly(btnGet.transform.position,hdQuanPos.position);
            }
            else
            {
                // Closing an unopened type 0 envelope increments a counter held on GameCtrl. Every
                // second such close (counts 2, 4, 6) opens the AdList[1] ad.
                if (hd_Type == 0)//未打开红包
                {
                    MonoSingleton<GameCtrl>.Instance.closeHDcount++;
                    if (MonoSingleton<GameCtrl>.Instance.closeHDcount % 2 == 0)
                    {
                        UnityEngine.Debug.Log("打开关闭红包差评");
                        lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
                    }
                }
                    
            }
        }

        /// <summary>
        /// Used for types 3 and 4. The pooled icon flies from btnGetXj to xjPos.
        /// </summary>
        private void __CloseSelf_XJ()
        {
            ToolsManager.Instance.PlayAudio();
            UIManager.Instance.HidePanel<Panel_HD>();
            GameObject hDQuan = PoolManager.Pools["UIPool"].Spawn("XJ_Fly").gameObject;
            hDQuan.GetComponent<Money_FlyCtrl>().Fly(btnGetXj.transform.position, xjPos.position);
        }

        protected override void _RemoveAtAll()
        {
        }
        protected override void _OnDestroy()
        {
            // The express ad is closed before base teardown, and when NextPanelType is 1,
            // PanelPass is shown only after this panel is gone.
            __CloseExpressAd();
            base._OnDestroy();
            if(NextPanelType == 1)
                UIManager.Instance.ShowPanel<PanelPass>();
        }
        private void __Calculation()
        {
            RectTransform _adPage = m_myTran.Find("AdPage").GetComponent<RectTransform>();
            Vector2 _screenSize = new Vector2(Screen.width, Screen.height);
            // The wide branch takes screens less than 1.77 times as tall as wide, such as 1200 by
            // 1600. A 1080 by 1920 screen, with ratio 1.778, stays in the normal branch.
            if ((float)Screen.height / Screen.width < 1.77f)
            {
                // Here the width is 90 percent of the design width: with sizeDelta.x 900,
                // 900/1080*0.9*1000 gives 750. The left edge adds 62 pixels before dividing.
                percentWidth = (int)(_adPage.sizeDelta.x * (Screen.width / 1080f) / Screen.width * 0.9f * 1000f);
                percentHeight = (int)(_adPage.sizeDelta.y * (Screen.height / 2248f) / Screen.height * 1000f);
                percentLeft = (int)(((_screenSize.x - _adPage.sizeDelta.x * (Screen.width / 1080f)) / 2f + 62f) / Screen.width * 1000f);
                percentTop = (int)((_screenSize.y / 2f - 16f) / Screen.height * 1000f);
                return;
            }
            // Width scales by screen width over 1080 and height by screen height over 2248, so the
            // screen size cancels out. sizeDelta.x 900 gives 833, and sizeDelta.y 600 gives 266.
            percentWidth = (int)(_adPage.sizeDelta.x * (Screen.width / 1080f) / Screen.width * 1000f);
            percentHeight = (int)(_adPage.sizeDelta.y * (Screen.height / 2248f) / Screen.height * 1000f);
            // Left centres the ad horizontally: (1 - 900/1080)/2*1000 gives 83. Top sits 106
            // pixels below mid-height, so on a 2248-high screen (1124+106)/2248*1000 gives 547.
            percentLeft = (int)((_screenSize.x - _adPage.sizeDelta.x * (Screen.width / 1080f)) / 2f / Screen.width * 1000f);
            percentTop = (int)((_screenSize.y / 2f + 106f) / Screen.height * 1000f);
        }

        private void __OpenExpressAd()
        {
            lygame.OpenAdResultCallback loadResultCallback = delegate (bool isSucces)
            {
                if(!isSucces)
                {
                    UnityEngine.Debug.Log("加载广告失败");
                    return;
                }
                UnityEngine.Debug.Log("加载广告成功");
            };
            lygame.OnAdClosedCallback closeCallback = delegate (bool isReward)
            {
               
            };
            // Load results are only logged, and the close callback does nothing.
            lygame.LyAds.openExpressAd("express", percentWidth, percentHeight, percentLeft, percentTop, loadResultCallback, closeCallback);
        }

        private void __LoadExpressAd()
        {
            // Only the last computed width and height are passed here; the position is supplied
            // when the ad is opened.
            lygame.LyAds.loadExpressAd("express", percentWidth, percentHeight);
        }
        
        private void __CloseExpressAd()
        {
            lygame.LyAds.closeAd("express");
            //关闭后立刻加载下一个广告
            UnityEngine.Debug.Log("关闭广告后直接再加载广告");
            __LoadExpressAd();
        }
    }
}
