/*
 * Shows the player's 现金券 balance and a row of withdrawal options, and only the first option can
 * start a real withdrawal. _OnInit caches the UI nodes and the shared HD_JsonData record.
 * _AddEvent turns each child of grids into an option button and preselects the first or second
 * option depending on isWithdraw3. __BtnWithdraw checks the selection and balance, then runs a
 * chain of asynchronous callbacks: WeChat login for an openId, a server login that returns a user
 * id and total, and a server payout. isWithdrawing is set before the chain starts and cleared on
 * each failure branch and when the payout reply arrives, so taps are ignored while a request is in
 * flight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    /// <summary>
    /// 提现界面
    /// </summary>
    public class PanelWithdraw_HD : BasePanel
    {
        /// <summary>
        /// Shared save record from HD_DataManager; the panel reads and writes its fields directly
        /// and calls SaveByJson after a change so the change persists.
        /// </summary>
        private HD_JsonData hD_JsonData;
        #region UI变量定义

        private Button btnClose;        //关闭
        private Button btnWithdraw;     //提现
        private Button btnCeShi;  //测试检验

        private Text txtMoneyQuan;  
        private Text txtMoney;      //可以提现的钱
        private Text txtYaoQiu;     //达成条件

        private Transform grids;    //所有提现条件
        /// <summary>
        /// Option buttons in the child order of grids; a button's position here is the value stored
        /// in currentIndex and matched by the switch in __UpdateUI.
        /// </summary>
        List<Button> btnTXs = new List<Button>();

        #endregion
        //当前选中的项
        private int currentIndex;
        /// <summary>
        /// 微信登录返回的openId
        /// </summary>
        private string m_strMyOpenId;

        /// <summary>
        /// 请求Wechat服务器返回的用户ID
        /// </summary>
        private int m_intMyUserId;

        /// <summary>
        /// 提现请求进行中
        /// </summary>
        private bool isWithdrawing;

        /// <summary>
        /// Only records the panel's asset path; all node lookups happen later in _OnInit through
        /// m_myTran.
        /// </summary>
        public PanelWithdraw_HD()
        {
            ABpath("Panel_HD/PanelWithdraw_HD");
        }

        #region 初始化操作与事件监听
        protected override void _OnInit()
        {
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;

            // Paths are relative to the panel root; if a node is renamed, Find returns null and
            // the GetComponent call throws.
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();
            btnWithdraw = m_myTran.Find("Panel/btnWithdraw").GetComponent<Button>();

            txtMoneyQuan = m_myTran.Find("Panel/txtMoneyQuan").GetComponent<Text>();
            txtMoney = m_myTran.Find("Panel/txtMoney").GetComponent<Text>();
            txtYaoQiu = m_myTran.Find("Panel/txtYaoQiu").GetComponent<Text>();
            btnCeShi = m_myTran.Find("Panel/btnCeShi").GetComponent<Button>();

            grids = m_myTran.Find("Panel/grids");
        }

        protected override void _AddEvent()
        {
            base._AddEvent();
            //依次监听
            for (int i = 0; i < grids.childCount; i++)
            {
                // btn is declared inside the loop, so each lambda captures its own button rather
                // than the last one.
                Button btn = grids.GetChild(i).GetComponent<Button>();
                btnTXs.Add(btn);
                btn.onClick.AddListener(()=> { __BtnTX(btn); });
            }

            // Preselects an option, which sets currentIndex and draws the UI; the second option is
            // chosen once isWithdraw3 is true, so grids needs at least two children.
            if (hD_JsonData.isWithdraw3)
            {
                __BtnTX(btnTXs[1]);
            }else
            {
                __BtnTX(btnTXs[0]);
            }
           

            btnClose.onClick.AddListener(__BtnClose);
            btnWithdraw.onClick.AddListener(__BtnWithdraw);
            // Re-runs only the requirement text, leaving highlights and balances as they are.
            btnCeShi.onClick.AddListener(() => { __UpdateTxtYaoQiu(); });
        }
        #endregion

        /// <summary>
        /// 更新UI 显示
        /// </summary>
        void __UpdateUI()
        {
            // Child 0 of an option is its highlight and child 1 its label; only the current option
            // is highlighted and has a white label.
            for (int i = 0; i < btnTXs.Count; i++)
            {
                if (currentIndex == i)
                {
                    btnTXs[i].transform.GetChild(0).gameObject.SetActive(true);
                    btnTXs[i].transform.GetChild(1).GetComponent<Text>().color = Color.white;
                }else
                {
                    btnTXs[i].transform.GetChild(0).gameObject.SetActive(false);
                    btnTXs[i].transform.GetChild(1).GetComponent<Text>().color = new Color(0.24f,0.4f,0.76f,1);
                }
            }
            txtMoneyQuan.text = hD_JsonData.moneyQuan + "现金券";
            // Balance is divided by 10000 and shown with two decimals; for example, 3000 shows as
            // 约0.30元.
            txtMoney.text = string.Format("{0}{1:F2}{2}", "约", hD_JsonData.moneyQuan / 10000.0f, "元");

            // Once isWithdraw3 is true, the first option stays non-interactable; nothing in this
            // panel sets it back.
            if (hD_JsonData.isWithdraw3)
            {
                btnTXs[0].interactable = false;
            }
            switch (currentIndex)
            {
               
                case 0:
                    txtYaoQiu.text = "达到指定金额";
                    break;
                case 1:
                    // Option 1 shows dynamic requirement progress instead of a fixed string.
                    __UpdateTxtYaoQiu();
                    break;
                case 2:
                    txtYaoQiu.text = "提现5元";
                    break;
                case 3:
                    txtYaoQiu.text = "提现20元";
                    break;
                case 4:
                    txtYaoQiu.text = "提现30元";

                    break;
                case 5:
                    txtYaoQiu.text = "提现50元";
                    break;
               

            }
        }

        void __UpdateTxtYaoQiu()
        {
            // Before isWithdraw3 is set, the text is fixed; after that, the progress list is only
            // shown once moneyQuan reaches 5000.
            if (!hD_JsonData.isWithdraw3)
            {
                txtYaoQiu.text = "提现0.3元";
            }
            else
            {
                if (hD_JsonData.moneyQuan >= 5000)
                {
                    // A negative req_Index is raised to 0 and saved the first time this threshold
                    // is seen here.
                    if (hD_JsonData.req_Index < 0)
                    {
                        hD_JsonData.req_Index = 0;
                        Singleton<HD_DataManager>.Instance.SaveByJson();
                    }
                   
                    // Shows the first requirement still below its target. For example,
                    // requirements {3,1} against targets {3,5} gives tip 1 with (1/5). If every
                    // requirement is met, the text keeps its previous value. withdrawTargets and
                    // withdrawTips must be at least as long as requirements.
                    for (int i = 0; i < hD_JsonData.requirements.Length; i++)
                    {
                        if (hD_JsonData.requirements[i] < Singleton<HD_DataManager>.Instance.withdrawTargets[i])
                        {
                            txtYaoQiu.text = string.Format(Singleton<HD_DataManager>.Instance.withdrawTips[i] + "({0}/{1})",
                                hD_JsonData.requirements[i], Singleton<HD_DataManager>.Instance.withdrawTargets[i]);
                            break;
                        }
                    }
                }else
                {
                    txtYaoQiu.text = "达到指定金额";
                }
               
            }
        }
        /// <summary>
        /// 点击选中的按钮
        /// </summary>
        /// <param name="btn"></param>
        void __BtnTX(Button btn)
        {
            // Looks the button up by reference to get its index; a button not in btnTXs changes
            // nothing.
            for (int i = 0; i < btnTXs.Count; i++)
            {
                if (btnTXs[i] == btn)
                {
                    currentIndex = i;
                    __UpdateUI();
                    break;
                }
            }
        }
        void __BtnClose()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            __CloseSelf();
        }
        /// <summary>
        /// 点击提现按钮判断
        /// </summary>
        void __BtnWithdraw()
        {
            // Guards against a second request while the login and payout callbacks are still
            // pending.
            if (isWithdrawing)
            {
                return;
            }
            if (currentIndex< 0)
            {
                lygame.LyGames.showToast("选择提现金额");
                Debug.Log("选择提现金额");
                return;
            }

            // The only path that starts a withdrawal: option 0, isWithdraw3 still false, and at
            // least 3000 in moneyQuan. Every other case falls through to the 未达到提现标准 toast.
            if (currentIndex == 0 && !hD_JsonData.isWithdraw3 && hD_JsonData.moneyQuan >=3000)
            {
                isWithdrawing = true;
                __LoginWeChat();
                return;
            }

            lygame.LyGames.showToast("未达到提现标准");
            Debug.Log("未达到提现标准");

        }
        #region 微信服务器登录、提现操作
        /// <summary>
        /// 登录微信账户
        /// </summary>
        void __LoginWeChat()
        {
            // When the platform reports no WeChat login support, the flag is cleared at once and
            // no callback will run.
            if (lygame.LyAccount.isSupportLogin("wx"))
            {
                lygame.OnLoginSuccessListener onLoginSuccessListener = (data) =>
                {
                    //data.openId 获取openId;
                    m_strMyOpenId = data.openId;
                    // The openId is kept on the panel and passed on to the server login;
                    // isWithdrawing stays true through this step.
                    __UsedOpenId2Server(m_strMyOpenId);
                };

                lygame.OnLoginFailListener onLoginFailListener = (data) =>
                {
                    isWithdrawing = false;
                    lygame.LyGames.showToast("登录微信失败");
                    Debug.Log("登录微信失败:" + data);
                };

                lygame.LyAccount.login("wx", onLoginSuccessListener, onLoginFailListener);
            }
            else
            {
                isWithdrawing = false;
                lygame.LyGames.showToast("本机不支持登录微信");
            }
        }
        /// <summary>
        /// 登录服务器  请求userId Begin
        /// </summary>
        /// <param name="openId"></param>
        void __UsedOpenId2Server(string openId)
        {
            // A null reply and a non-zero code both end the flow and clear the flag; only code 0
            // continues to the payout.
            WeChatNetwork.WeChatSingleton.Instance.WeChatLogin(openId, (info) =>
            {
                if (info != null)
                {
                    Debug.Log("服务器登录返回：" + info.code + "  id: " + info.data.user_id +"  Msg:"+info.msg);
                    // Checked before info.code, so a total_amount of 190 or more stops the flow
                    // even when the code is 0.
                    if (info.data.total_amount >= 190)
                    {
                        isWithdrawing = false;
                        lygame.LyGames.showToast("提现超过总额");
                        return;
                    }
                    if (info.code == 0)
                    {
                        __ServerTakeBonus(info.data.user_id);
                    }
                    else
                    {
                        isWithdrawing = false;
                        lygame.LyGames.showToast("错误码" + info.code);
                    }
                }
                else
                {
                    isWithdrawing = false;
                    lygame.LyGames.showToast("登录返回无数据");
                }

            });
        }
        /// <summary>
        /// 服务器提现
        /// </summary>
        /// <param name="userId"></param>
        void __ServerTakeBonus(int userId)
        {
            // Each request sends 30 as the amount; on success the local balance is reduced by
            // 3000.
            int amount = 30;
            Debug.Log("开始提现");
            WeChatNetwork.WeChatSingleton.Instance.WeChatTakeBonus(userId, amount, true, (info) =>
            {
                // Cleared before anything else, so any reply, success or failure, ends the
                // in-flight state.
                isWithdrawing = false;
                if (info == null)
                {
                    lygame.LyGames.showToast("提现失败");
                    return;
                }
                Debug.Log("服务器登录返回：" + info.code  + "  Msg:" + info.msg);
                if (info.code == 0)
                {
                    lygame.LyGames.showToast("提现成功");
                    // On success, isWithdraw3 is set and the balance is reduced and saved before
                    // the UI refresh. The refresh then disables option 0 and rewrites the
                    // requirement text.
                    hD_JsonData.isWithdraw3 = true;
                    hD_JsonData.moneyQuan -= 3000;
                    Singleton<HD_DataManager>.Instance.SaveByJson();
                    __UpdateUI();
                }
                else
                {
                    lygame.LyGames.showToast("提现失败");
                }
            });
        }
        #endregion

        private void __CloseSelf()
        {
            // Hides the panel through UIManager rather than destroying it.
            UIManager.Instance.HidePanel<PanelWithdraw_HD>();
        }
        protected override void _RemoveAtAll()
        {

        }

        protected override void _OnDestroy()
        {
            base._OnDestroy();

        }
    }
}
