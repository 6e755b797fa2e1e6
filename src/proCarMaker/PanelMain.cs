/*
 * Drives the main menu panel. _OnInit looks up its widgets by path under m_myTran and caches the
 * shared GameData and HD_JsonData. _AddEvent wires the button handlers. __Update, registered with
 * MainManager, refreshes the labels and badges every 30 frames until _RemoveAtAll unregisters it.
 * Most handlers play click sound 0 and then open another panel through UIManager or flip a 0/1
 * audio flag in GameData and call SaveByJson. Reset and skip both reload the level through
 * GameCtrl, but skip does so only after a rewarded ad reports a reward and currentLV has been
 * raised.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace proCarMaker
{
    public class PanelMain : BasePanel
    {
        public Button btnSkin;
        public GameObject Panel_NewPlayer;

        private GameData gamedata;

        private Image imgSetBg;
        private Image imgYYOpen;
        private Image imgYYClose;
        private Image imgYXOpen;
        private Image imgYXClose;

        private Button btnYinYue;
        private Button btnYinXiao;
        private Button btnSet;

        public Text txtGold;
        public Text txtLv;

        private Button btnProtocol;
        private Button btnPrivacy;
        private Button btnFeedBack;
        private Button btnSkip;
        private Button btnRes;

        GameObject feedBackPanel;

        /* 活动相关的代码 */
        private HD_JsonData hD_JsonData;
        /// <summary>
        /// 提现按钮
        /// </summary>
        private Button btnTX;
        /// <summary>
        /// 签到按钮
        /// </summary>
        private Button btnSign;
        /// <summary>
        /// 每日任务按钮
        /// </summary>
        private Button btnTask;
        /// <summary>
        /// 摇奖按钮
        /// </summary>
        private Button btnYaoJiang;
        /// <summary>
        /// 寻宝按钮
        /// </summary>
        private Button btnXunBao;
        /// <summary>
        /// 在线奖励
        /// </summary>
        private Button btnOnlineHD;

        private Text txtMoney;
        private Text txtJiShi;

        private strDelay delay;
        private int time;

        public PanelMain() => ABpath("Panel/PanelMain");

        protected override void _OnInit()
        {
            gamedata = Singleton<DataManager>.Instance.data;
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;

            Panel_NewPlayer = m_myTran.Find("Panel_NewPlayer").gameObject;

            btnTX = m_myTran.Find("Panel/imgTXBg/btnTX").GetComponent<Button>();
            txtMoney = m_myTran.Find("Panel/imgTXBg/txtMoney").GetComponent<Text>();
            btnSign = m_myTran.Find("Panel/imgHDBtns/btnSign").GetComponent<Button>();
            btnTask = m_myTran.Find("Panel/imgHDBtns/btnTask").GetComponent<Button>();
            btnXunBao = m_myTran.Find("Panel/imgHDBtns/btnXunBao").GetComponent<Button>();
            btnYaoJiang = m_myTran.Find("Panel/imgHDBtns/btnYaoJiang").GetComponent<Button>();

            imgSetBg = m_myTran.Find("Panel/imgSetBg").GetComponent<Image>();
            btnYinYue = m_myTran.Find("Panel/imgSetBg/btnYinYue").GetComponent<Button>();
            imgYYOpen = m_myTran.Find("Panel/imgSetBg/btnYinYue/imgYYOpen").GetComponent<Image>();
            imgYYClose = m_myTran.Find("Panel/imgSetBg/btnYinYue/imgYYClose").GetComponent<Image>();

            btnYinXiao = m_myTran.Find("Panel/imgSetBg/btnYinXiao").GetComponent<Button>();
            imgYXOpen = m_myTran.Find("Panel/imgSetBg/btnYinXiao/imgYXOpen").GetComponent<Image>();
            imgYXClose = m_myTran.Find("Panel/imgSetBg/btnYinXiao/imgYXClose").GetComponent<Image>();

            btnSet = m_myTran.Find("Panel/btnSet").GetComponent<Button>();
            txtJiShi = m_myTran.Find("Panel/btnOnlineHD/txtJiShi").GetComponent<Text>();
            btnOnlineHD = m_myTran.Find("Panel/btnOnlineHD").GetComponent<Button>();
            txtGold = m_myTran.Find("Panel/imgGoldBg/txtGold").GetComponent<Text>();
            txtLv = m_myTran.Find("Panel/lvBg/txtLv").GetComponent<Text>();

            btnProtocol = m_myTran.Find("Panel/btnProtocol").GetComponent<Button>();
            btnPrivacy = m_myTran.Find("Panel/btnPrivacy").GetComponent<Button>();
            btnFeedBack = m_myTran.Find("Panel/btnFeedBack").GetComponent<Button>();
            btnRes = m_myTran.Find("Panel/btnReset").GetComponent<Button>();
            btnSkin = m_myTran.Find("Panel/btnSkin").GetComponent<Button>();
            btnSkip = m_myTran.Find("Panel/btnSkip").GetComponent<Button>();

            feedBackPanel = m_myTran.Find("Panel/feedBackPanel").gameObject;

            // Opens the ad at AdList[0] as soon as the panel initialises, with no result or close
            // callbacks.
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[0]);

            // When lygame reports the agreement button should not be shown, the protocol, privacy
            // and feedback buttons are hidden. Their listeners are still attached in _AddEvent,
            // but the buttons can't be clicked.
            if (!lygame.LyGames.isShowUserAgreementBtn())
            {
                btnProtocol.gameObject.SetActive(false);
                btnPrivacy.gameObject.SetActive(false);
                btnFeedBack.gameObject.SetActive(false);
            }

            // Fills the labels and badges once right away, so they are not blank until the first
            // 30-frame tick of __Update.
            __UpdateUI();
            // Pairs with the UnregisterUpdate call in _RemoveAtAll; without that, MainManager
            // would keep calling __Update after the panel is removed.
            MainManager.Instance.RegisterUpdate(__Update);
            ToolsManager.Instance.SwitchAudio(true);

            // For a new player, opens Panel_HD at Window level and calls ChooseHDType(1, 0) on it.
            // ShowPanel runs before GetPanel so the panel exists when it is fetched.
            if (hD_JsonData.isNewPlayer)
            {
                UIManager.Instance.ShowPanel<Panel_HD>(panelLevel.Window);
                UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(1,0);
            }
        }
        protected override void _AddEvent()
        {
            // Runs the base registration before adding this panel's own listeners.
            base._AddEvent();

            btnYinYue.onClick.AddListener(__BtnYinYue);
            btnYinXiao.onClick.AddListener(__BtnYinXiao);
            btnSet.onClick.AddListener(__BtnSet);
            btnProtocol.onClick.AddListener(__BtnProtocol);
            btnPrivacy.onClick.AddListener(__BtnPrivacy);
            btnFeedBack.onClick.AddListener(__BtnFeedBack);
            btnRes.onClick.AddListener(__BtnRes);
            btnSkin.onClick.AddListener(__BtnSkin);
            btnSkip.onClick.AddListener(__BtnSkip);

            btnTX.onClick.AddListener(__BtnTXClick);
            btnSign.onClick.AddListener(__BtnSignClick);
            btnTask.onClick.AddListener(__BtnTaskClick);
            btnYaoJiang.onClick.AddListener(__BtnYaoJiangClick);
            btnXunBao.onClick.AddListener(__BtnXunBaoClick);
            btnOnlineHD.onClick.AddListener(__BtnOnlineHD);
        }
        protected override void _OnShow()
        {
            base._OnShow();
            // The settings popup starts closed every time the panel is shown; __BtnSet toggles it
            // from there.
            imgSetBg.gameObject.SetActive(false);
        }
        private void __BtnOnlineHD()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<Panel_HD>();
            UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(7,0);
        }
        public void __Update()
        {
            // Throttles the refresh to frames whose count is a multiple of 30, so at 60 fps the UI
            // updates twice per second.
            if (Time.frameCount % 30 == 0)
            {
                __UpdateUI();
            }
        }
        private void __UpdateUI()
        {
            // Builds the level label from currentLV; for example, currentLV 5 gives 第5关.
            txtLv.text = "第" + gamedata.currentLV + "关";
            txtMoney.text = hD_JsonData.moneyQuan + "";
            txtGold.text = gamedata.golds + "";
            __UpdateRedTip();
            UpdateJGRed();
        }
        /// <summary>
        /// On each activity button, child 0 is its badge, shown together with the button's Animator
        /// when there is something to claim. When the Animator is turned off, localScale is set
        /// back to one so the button does not stay at whatever scale the animation last left it.
        /// </summary>
        private void __UpdateRedTip()
        {
            // JudgeTime is called three times with the same lastSignDate; badge and Animator are
            // on exactly when it returns false.
            btnSign.transform.GetChild(0).gameObject.SetActive(!Singleton<HD_DataManager>.Instance.JudgeTime(hD_JsonData.lastSignDate));
            btnSign.GetComponent<Animator>().enabled = !Singleton<HD_DataManager>.Instance.JudgeTime(hD_JsonData.lastSignDate);
            if (Singleton<HD_DataManager>.Instance.JudgeTime(hD_JsonData.lastSignDate))
            {
                btnSign.transform.localScale = Vector3.one;
            }

            bool isHasGetReward = false;
            // The loop bound comes from taskArray while the values come from taskType, so taskType
            // needs at least as many entries. It stops at the first task whose type equals 1.
            for (int i = 0; i < Singleton<HD_DataManager>.Instance.taskArray.Length; i++)
            {
                if (hD_JsonData.taskType[i] == 1)
                {
                    isHasGetReward = true;
                    break;
                }
            }
            btnTask.transform.GetChild(0).gameObject.SetActive(isHasGetReward);
            btnTask.GetComponent<Animator>().enabled = isHasGetReward;
            if (!isHasGetReward)
            {
                btnTask.transform.localScale = Vector3.one;
            }

            // Any positive yaoJiangCount lights the badge; zero or a negative count clears it.
            if (hD_JsonData.yaoJiangCount > 0)
            {
                btnYaoJiang.transform.GetChild(0).gameObject.SetActive(true);
                btnYaoJiang.GetComponent<Animator>().enabled = true;
            }
            else
            {
                btnYaoJiang.transform.GetChild(0).gameObject.SetActive(false);
                btnYaoJiang.GetComponent<Animator>().enabled = false;
                btnYaoJiang.transform.localScale = Vector3.one;
            }

            if (hD_JsonData.xunBaoCount > 0)
            {
                btnXunBao.transform.GetChild(0).gameObject.SetActive(true);
                btnXunBao.GetComponent<Animator>().enabled = true;
            }
            else
            {
                btnXunBao.transform.GetChild(0).gameObject.SetActive(false);
                btnXunBao.GetComponent<Animator>().enabled = false;
                btnXunBao.transform.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// The skin badge is child 1 of btnSkin, not child 0. It lights when any JGSkinList entry
        /// above 100 (PanelNewJiGuang writes 200 on a claim) has a false xuanYongSkinList flag.
        /// JGSkinList needs at least as many entries as xuanYongSkinList.
        /// </summary>
        private void UpdateJGRed()
        {
            for (int i = 0; i < gamedata.xuanYongSkinList.Count; i++)
            {
                if (gamedata.JGSkinList[i] > 100 && gamedata.xuanYongSkinList[i] == false)
                {
                    btnSkin.transform.GetChild(1).gameObject.SetActive(true);
                    // Returns at the first match, so the hide call below only runs when no entry
                    // qualifies.
                    return;
                }
            }

            btnSkin.transform.GetChild(1).gameObject.SetActive(false);
        }
        private void __BtnTXClick()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelWithdraw_HD>();
        }
        private void __BtnSignClick()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelSign_HD>();
        }
        private void __BtnTaskClick()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelTask_HD>();
        }
        private void __BtnYaoJiangClick()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelYaoJiang_HD>();
        }
        private void __BtnXunBaoClick()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelXunBao_HD>();
        }
        private void __CloseSelf() => UIManager.Instance.HidePanel<PanelMain>();
        private void __BtnYinYue()
        {
            ToolsManager.Instance.PlayAudio(0);
            // Only the value 1 counts as on; any other value is treated as off and becomes 1 on
            // the next click. Turning music on also restarts background track 0.
            if (gamedata.yinYueValue == 1)
            {
                gamedata.yinYueValue = 0;
                ToolsManager.Instance.SwitchBgAudio(false);
            }
            else
            {
                gamedata.yinYueValue = 1;
                ToolsManager.Instance.SwitchBgAudio(true);
                ToolsManager.Instance.PlayBgAudio(0);
            }
            Singleton<DataManager>.Instance.SaveByJson();
            imgYYOpen.gameObject.SetActive(gamedata.yinYueValue == 1);
            // The two icons always show opposite states, driven by the value just saved.
            imgYYClose.gameObject.SetActive(gamedata.yinYueValue != 1);
        }
        private void __BtnYinXiao()
        {
            // The click sound plays before the switch, so turning effects off still plays this
            // click and turning them on may not.
            ToolsManager.Instance.PlayAudio(0);
            if (gamedata.yinXiaoValue == 1)
            {
                gamedata.yinXiaoValue = 0;
                ToolsManager.Instance.SwitchAudio(false);
            }
            else
            {
                gamedata.yinXiaoValue = 1;
                ToolsManager.Instance.SwitchAudio(true);
            }
            Singleton<DataManager>.Instance.SaveByJson();
            imgYXOpen.gameObject.SetActive(gamedata.yinXiaoValue == 1);
            imgYXClose.gameObject.SetActive(gamedata.yinXiaoValue != 1);
        }
        private void __BtnSet()
        {
            ToolsManager.Instance.PlayAudio(0);
            // Flips the popup against its own activeSelf, so repeated clicks alternate between
            // open and closed.
            imgSetBg.gameObject.SetActive(!imgSetBg.gameObject.activeSelf);
        }
        private void __BtnSkin()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.ShowPanel<PanelSkin>();
        }
        private void __BtnProtocol()
        {
            ToolsManager.Instance.PlayAudio(0);
            lygame.LyGames.openUserAgreement();
        }
        private void __BtnPrivacy()
        {
            ToolsManager.Instance.PlayAudio(0);
            lygame.LyGames.openPrivacyPolicy();
        }
        private void __BtnFeedBack()
        {
            ToolsManager.Instance.PlayAudio(0);
            feedBackPanel.SetActive(true);
        }
        /// <summary>
        /// 重置
        /// </summary>
        private void __BtnRes()
        {
            // i_count starts at 1 and is incremented before the check, so the ad at AdList[1]
            // opens on the 2nd, 5th, 8th press and so on.
            i_count++;
            if (i_count%3==0)
            {
                lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
            }

            ToolsManager.Instance.PlayAudio(0);

            // The current level is reloaded without changing currentLV.
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
        }
        private int i_count = 1;
        /// <summary>
        /// 跳关
        /// </summary>
        private void __BtnSkip()
        {
            ToolsManager.Instance.PlayAudio(0);
            // Shows a toast when the rewarded ad at AdList[2] fails to open.
            lygame.OpenAdResultCallback _OpenAdResultCallback = delegate (bool isSucces) {
                if (!isSucces)
                {
                    lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            // Only a close that reports a reward skips the level; closing the ad early does
            // nothing.
            lygame.OnAdClosedCallback _OnAdClosedCallback = delegate (bool isReward) {
                if (isReward)
                {
                    Skip();
                }
            };
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], _OpenAdResultCallback, _OnAdClosedCallback);
        }
        private void Skip()
        {
            // currentLV is raised and saved before LoadNewLv runs, so the reload already sees the
            // next level.
            gamedata.currentLV++;
            Singleton<DataManager>.Instance.SaveByJson();
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
        }
        protected override void _RemoveAtAll() => MainManager.Instance.UnregisterUpdate(__Update);
        protected override void _OnDestroy()
        {
            base._OnDestroy();
        }
    }
}
