/*
 * Runs a board of tiles 0 to 18 under grids. Each turn spins the imgZhuan wheel, maps its stop
 * angle to a step count from 1 to 6, then moves the imgChoose marker one tile every half second
 * and applies the reward of the tile it stops on. Turns are paid from xunBaoCount, or by a
 * rewarded video ad when that count is zero. isZhuan stays true from the spin until __GetAward,
 * and it blocks new spins and the back button. Board progress lives in the shared HD_JsonData and
 * is saved with SaveByJson. delay and delay_1 hold pending delayed calls so _OnDestroy can cancel
 * them.
 */
using System.Collections.Generic;
using DG.Tweening;
using DataBase;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;


namespace proCarMaker
{
    /// <summary>
    /// 寻宝界面
    /// </summary>
    public class PanelXunBao_HD : BasePanel
    {

        HD_JsonData hd_JsonData;
        #region UI变量定义

        private Button btnBack; //返回
        private Button btnTX;   //提现
        private Button btnXunBao;   //寻宝,点击turn操作

        private Button btnWithdraw; //提现
        private Transform imgZhuan; 

        private Transform grids;    //背景遥控器按钮
        private Transform imgChoose;//背景遥控器按钮

        private Transform imgTXBg;
        private Text txtMoney;      //可以显示的钱数

        private Text txtCount;      //寻宝次数
        private Text txtMoneyQuan;  //总的现金券数量


        /// <summary>
        /// Set in __XunBao and cleared in __GetAward, except for type 1 tiles, which keep it set
        /// while the extra moves run.
        /// </summary>
        bool isZhuan;   //是否正在旋转

        /// <summary>
        ///  获得钥匙的界面
        /// </summary>
        private GameObject Panel_GetYaoJiang;

        private Button btnClose;    //关闭
        private Button btnYaoJiang; //摇奖跳转按钮
        #endregion

        /// <summary>
        /// Tile buttons in child order of grids; a tile's index here is also its XunBaoConfig row
        /// index and a valid xunBaoIndex value.
        /// </summary>
        List<Button> lu_Btns;
        public PanelXunBao_HD()
        {
            ABpath("Panel_HD/PanelXunBao_HD");
        }
        #region 初始化操作与事件监听

        /// <summary>
        /// Handle of the latest pending step or chained move, kept so _OnDestroy can remove it.
        /// </summary>
        private strDelay delay;
        protected override void _OnInit()
        {
            delay = null;
            hd_JsonData = Singleton<HD_DataManager>.Instance.data;

            lu_Btns = new List<Button>();

            btnBack = m_myTran.Find("Panel/btnBack").GetComponent<Button>();
            btnTX = m_myTran.Find("Panel/imgDi/btnTX").GetComponent<Button>();
            btnXunBao = m_myTran.Find("Panel/btnXunBao").GetComponent<Button>();

            txtCount = m_myTran.Find("Panel/btnXunBao/img/txtCount").GetComponent<Text>();
            txtMoney = m_myTran.Find("Panel/imgDi/txtMoney").GetComponent<Text>();

            imgZhuan = m_myTran.Find("Panel/Image/imgZhuan");

            imgTXBg = m_myTran.Find("Panel/imgTXBg");
            txtMoneyQuan = m_myTran.Find("Panel/imgTXBg/txtMoneyQuan").GetComponent<Text>();
            btnWithdraw = m_myTran.Find("Panel/imgTXBg/btnWithdraw").GetComponent<Button>();




            grids = m_myTran.Find("Panel/grids");
            imgChoose = m_myTran.Find("Panel/imgChoose");

            Panel_GetYaoJiang = m_myTran.Find("Panel_GetInfo").gameObject;
            btnClose = m_myTran.Find("Panel_GetInfo/imgGetInfo/btnClose").GetComponent<Button>();
            btnYaoJiang = m_myTran.Find("Panel_GetInfo/imgGetInfo/btnYaoJiang").GetComponent<Button>();

            isZhuan = false;
            // Puts the marker back on the saved tile, so the saved xunBaoIndex must be a valid
            // child index of grids.
            imgChoose.transform.position = grids.GetChild(hd_JsonData.xunBaoIndex).transform.position;
           
            __UpdataInfo();
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnBack.onClick.AddListener(__BtnBack);


            btnXunBao.onClick.AddListener(__BtnXunBao);

            btnClose.onClick.AddListener(() => { ToolsManager.Instance.PlayAudio(0, false); Panel_GetYaoJiang.SetActive(false); });
            // Closes this panel before opening the 摇奖 panel.
            btnYaoJiang.onClick.AddListener(() => { ToolsManager.Instance.PlayAudio(0, false); __CloseSelf(); UIManager.Instance.ShowPanel<PanelYaoJiang_HD>(); });


            // Shows the pooled tip with text id 9 instead of opening the withdraw panel;
            // btnWithdraw below does that.
            btnTX.onClick.AddListener(() => { ToolsManager.Instance.PlayAudio(0, false); PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(9); });

            btnWithdraw.onClick.AddListener(() => { ToolsManager.Instance.PlayAudio(0, false); UIManager.Instance.ShowPanel<PanelWithdraw_HD>(); });


            for (int i = 0; i < grids.childCount; i++)
            {
                Button btn = grids.GetChild(i).GetComponent<Button>();
                lu_Btns.Add(btn);
                // btn is declared inside the loop, so each listener reports its own tile.
                btn.onClick.AddListener(() => { __LuBtnInfo(btn); });
            }
        }
       
        /// <summary>
        /// Shows the Info text from the XunBaoConfig row with the same index as the tapped tile.
        /// </summary>
        void __LuBtnInfo(Button btn)
        {
            for (int i = 0; i < lu_Btns.Count; i++)
            {
                if (lu_Btns[i] == btn)
                {
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtString(Singleton<BinDataReader>.Instance.GetXunBaoConfigData(i).Info);
                    break;
                }
            }
        }

        #endregion


        /// <summary>
        /// 寻宝好，是否成功？
        /// </summary>
        void __BtnXunBao()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            if (isZhuan)
            {
                Debug.Log("正在进行中");
                PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(7);
                return;
            }
            // With no turns left, a turn is bought by watching a rewarded ad. The spin starts only
            // when the close callback reports a reward, and xunBaoCount is not decremented on this
            // path.
            if (hd_JsonData.xunBaoCount <= 0)
            {
                lygame.OpenAdResultCallback openAdResultCallback = (isSucces) =>
                {
                    if (!isSucces)
                    {
                        lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                };

                lygame.OnAdClosedCallback onAdClosedCallback = (isReward) =>
                {
                    if (isReward)
                    {
                        lygame.LyAnalytics.eventNum("xb_second");
                        __XunBao();
                    }
                };

                lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], openAdResultCallback, onAdClosedCallback);
            }           
            else
            {
                if (isZhuan)
                {
                   
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(7);
                    Debug.Log("正在进行中");
                    return;
                }
                // The turn is spent and saved before the spin starts.
                hd_JsonData.xunBaoCount--;
                Singleton<HD_DataManager>.Instance.SaveByJson();
                __XunBao();
            }


        }

      

        void __XunBao()
        {
            // Each spin, from a stored turn or an ad, reports task 3 and adds to withdraw
            // requirement 2.
            Singleton<HD_DataManager>.Instance.UpdateTask(3);
            Singleton<HD_DataManager>.Instance.AddWithdrawReq(2);

            isZhuan = true;
            int angle = 0;
            // Until isFirestLing is set, the first spin that starts on tile 12 to 17 is forced to
            // land on tile 18. 18 - xunBaoIndex is the number of steps needed, and the matching
            // angle makes __GetNumByAngle return that count. For example, index 14 needs 4 steps,
            // gets angle -180, and that maps back to 4.
            if (!hd_JsonData.isFirestLing)
            {
                if (hd_JsonData.xunBaoIndex >= 12)
                {
                    hd_JsonData.isFirestLing = true;

                    switch (18 - hd_JsonData.xunBaoIndex)
                    {
                        case 1:
                            angle = 0;
                            break;
                        case 2:
                            angle = -60;
                            break;
                        case 3:
                            angle = -120;
                            break;
                        case 4:
                            angle = -180;
                            break;
                        case 5:
                            angle = -240;
                            break;
                        case 6:
                            angle = -300;
                            break;
                    }
                }
                else
                {
                    // Integer Random.Range excludes its upper bound, so 0 + 1 makes the angle
                    // range -360 to 0 inclusive.
                    angle = Random.Range(-360, 0 + 1);
                }
            }
            else
            {
                angle = Random.Range(-360, 0 + 1);
            }
          

            // Rotation is reset first so the end pose depends only on angle: six full turns
            // (-2160) plus angle, added around the world axis over 2.5 seconds.
            imgZhuan.rotation = Quaternion.identity;

            imgZhuan.DORotate(new Vector3(0f, 0f, -2160 + angle), 2.5f, RotateMode.WorldAxisAdd).OnComplete(() =>
            {
                
                // Steps are derived from the same angle the wheel ended on, then moved one by one
                // after a 0.5 s pause.
                count = __GetNumByAngle(angle);

                delay = ToolsManager.Instance.DelayCall(0.5f,__UpdataChoose);

            });

            __UpdataInfo();
        }

        /// <summary>
        /// Steps still to move; __UpdataChoose decrements it, and a type 1 tile reloads it.
        /// </summary>
        int count;

       /// <summary>
       /// 获取点击区间
       /// </summary>
       /// <param name="ang"></param>
       /// <returns></returns>
        int __GetNumByAngle(int ang)
        {
            // Splits the circle into six 60-degree sectors centred on multiples of -60. From -30
            // up to 0, and below -330, gives 1, and each further 60 degrees adds one. For example,
            // -100 gives 3 and -300 gives 6.
            if (ang >= -30 || ang < -330)
            {
                return 1;
            }
            else if (ang < -30 && ang >= -90)
            {
                return 2;
            }
            else if (ang < -90 && ang >= -150)
            {
                return 3;
            }
            else if (ang < -150 && ang >= -210)
            {
                return 4;
            }
            else if(ang < -210 && ang >= -270)
            {
                return 5;
            }
            return 6;
        }

       /// <summary>
       /// 格子的转圈位置
       /// </summary>
        void __UpdataChoose()
        {
            // Moves the marker one tile, then either schedules the next step 0.5 s later or, after
            // the last step, starts the reward sequence.
            ToolsManager.Instance.PlayAudio(5, false);
            hd_JsonData.xunBaoIndex++;

            // Task 10 is reported whenever a step lands on 18 or steps on from it, because the
            // check runs before the wrap back to 0.
            if (hd_JsonData.xunBaoIndex > 17)
            {
                Singleton<HD_DataManager>.Instance.UpdateTask(10);
            }
            if (hd_JsonData.xunBaoIndex > 18)
            {
                hd_JsonData.xunBaoIndex = 0;
            }
            imgChoose.transform.position = grids.GetChild(hd_JsonData.xunBaoIndex).transform.position;

            count--;

            if (count > 0)
            {
                delay = ToolsManager.Instance.DelayCall(0.5f,__UpdataChoose);
            }
            else
            {
                // After the last step, waits 1 s, saves the new position, then waits another 0.3 s
                // before __GetAward applies the tile.
                ToolsManager.Instance.DelayCall(1, () => {
                    ToolsManager.Instance.PlayAudio(4, false);
                    Singleton<HD_DataManager>.Instance.SaveByJson();
                    
                    delay_1 = ToolsManager.Instance.DelayCall(0.3f,__GetAward);
                });
                Debug.Log("到终点");
            }

        }

        strDelay delay_1;

        void __GetAward()
        {
            // isZhuan is cleared here; only type 1 sets it again. A type 1 tile moves the marker
            // Value[0] more steps and ends in another __GetAward call.
            isZhuan = false;
            XunBaoConfigDefine xun = Singleton<BinDataReader>.Instance.GetXunBaoConfigData(hd_JsonData.xunBaoIndex);
            switch (xun.Type)
            {
                case 1:
                    isZhuan = true;
                    count = xun.Value[0];
                    delay = ToolsManager.Instance.DelayCall(0.5f,__UpdataChoose);
                    break;
                case 3:
                    // Adds Value[0] 摇奖 chances and opens the in-panel prompt whose buttons close
                    // it or jump to the 摇奖 panel.
                    hd_JsonData.yaoJiangCount = hd_JsonData.yaoJiangCount + xun.Value[0];
                    Singleton<HD_DataManager>.Instance.SaveByJson();
                    Panel_GetYaoJiang.SetActive(true);
                    Debug.Log("摇奖+" + xun.Value[0]);
                    break;
                case 4:
                    hd_JsonData.xunBaoCount = hd_JsonData.xunBaoCount + xun.Value[0];
                    Singleton<HD_DataManager>.Instance.SaveByJson();
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(10);
                    Debug.Log("寻宝+" + xun.Value[0]);
                    break;
                case 5:
                    UIManager.Instance.ShowPanel<Panel_HD>();
                    // Random.Range with + 1 makes the amount lie anywhere from Value[0] to
                    // Value[1] inclusive.
                    UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(2, Random.Range(xun.Value[0], xun.Value[1] + 1));
                    break;
                case 6:
                    // The reward depends on money_xunbao. At 29 or more, Panel_HD gets type 2 with
                    // a random ValueFu amount. Below that, it gets type 3 with a fixed amount that
                    // drops as money_xunbao grows: 22 gives 3, 27 gives 2 and 28 gives 1.
                    // __UpdataInfo shows the same amounts on tile 18.
                    if (hd_JsonData.money_xunbao >= 29)
                    {
                        UIManager.Instance.ShowPanel<Panel_HD>();
                        UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(2, Random.Range(xun.ValueFu[0], xun.ValueFu[1] + 1));
                    }
                    else
                    {
                        UIManager.Instance.ShowPanel<Panel_HD>();
                        int money = 0;
                        if (hd_JsonData.money_xunbao < 20)
                        {
                            money = 5;
                        }
                        else if(hd_JsonData.money_xunbao >=20 && hd_JsonData.money_xunbao <26)
                        {
                            money = 3;
                        }
                        else if(hd_JsonData.money_xunbao >= 26 && hd_JsonData.money_xunbao < 28)
                        {
                            money = 2;
                        }
                        else
                        {
                            money = 1;
                        }
                        UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(3, money);
                    }
                   
                    break;
                // Type 0, and any type not listed, gives no reward beyond ending the turn.
                case 0:
                    break;
            }
            // Refreshes counters after every landing so added turns or money show at once.
            __UpdataInfo();
        }

        void __UpdataInfo()
        {
            txtCount.text = hd_JsonData.xunBaoCount + "";
            // Hides the turn badge at zero. The button's two children swap so that child 1 shows
            // when turns are zero and the next spin uses the ad path.
            txtCount.transform.parent.gameObject.SetActive(hd_JsonData.xunBaoCount != 0);

            btnXunBao.transform.GetChild(0).gameObject.SetActive(hd_JsonData.xunBaoCount != 0);
            btnXunBao.transform.GetChild(1).gameObject.SetActive(hd_JsonData.xunBaoCount == 0);

            txtMoney.text = hd_JsonData.money_xunbao + "";

            txtMoneyQuan.text = hd_JsonData.moneyQuan + "";

            // Tile 18 shows its second child once money_xunbao reaches 29, otherwise the same
            // fixed amount that a type 6 landing would give.
            if (hd_JsonData.money_xunbao >= 29)
            {
                grids.GetChild(18).GetChild(0).gameObject.SetActive(false);
                grids.GetChild(18).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                grids.GetChild(18).GetChild(0).gameObject.SetActive(true);
                grids.GetChild(18).GetChild(1).gameObject.SetActive(false);
                if (hd_JsonData.money_xunbao < 20)
                {
                    grids.GetChild(18).GetChild(0).GetChild(0).GetComponent<Text>().text = 5 + "";
                }
                else if (hd_JsonData.money_xunbao >= 20 && hd_JsonData.money_xunbao < 26)
                {
                    grids.GetChild(18).GetChild(0).GetChild(0).GetComponent<Text>().text = 3 + "";
                }
                else if (hd_JsonData.money_xunbao >= 26 && hd_JsonData.money_xunbao < 28)
                {
                    grids.GetChild(18).GetChild(0).GetChild(0).GetComponent<Text>().text = 2 + "";
                }
                else
                {
                    grids.GetChild(18).GetChild(0).GetChild(0).GetComponent<Text>().text = 1 + "";
                }
            }
        }


      
        void __BtnBack()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            // Leaving is blocked while a spin or move is in progress, so the delayed steps never
            // run against a hidden panel from this button.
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
            UIManager.Instance.HidePanel<PanelXunBao_HD>();
        }

        protected override void _RemoveAtAll()
        {

        }

        protected override void _OnDestroy()
        {
            // Cancels the stored pending calls before base cleanup so no step or reward callback
            // runs after destruction.
            if (delay != null)
            {
                ToolsManager.Instance.RemoveAllDelay(delay);
            }
            if (delay_1 != null)
            {
                ToolsManager.Instance.RemoveAllDelay(delay_1);
            }
            base._OnDestroy();
        }
    }
}
