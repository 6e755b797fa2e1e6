/*
 * Seven-day sign-in panel. On init it reads the shared HD data, checks whether today's sign is
 * still open, and lights one grid cell per signed day. Pressing sign plays a rewarded video, and
 * only a rewarded close runs Sign. Sign rechecks eligibility, stores today, increments the count,
 * saves, and then opens Panel_HD as a type 5 red envelope.
 */
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelSign_HD : BasePanel
    {
        private Button btnClose;                                //返回按钮        
        private Button btnSign;

        private Transform grids;

        private HD_JsonData hD_JsonData;
        public PanelSign_HD()
        {
            ABpath("Panel_HD/PanelSign_HD");
        }
        protected override void _OnInit()
        {
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();
            btnSign = m_myTran.Find("Panel/btnSign").GetComponent<Button>();
            grids = m_myTran.Find("Panel/grids");
            // When signing is open and the count has already reached 7, the cycle restarts: the
            // count is zeroed and saved before drawing, so a finished week shows an empty row
            // again.
            if (__CanSign())
            {               
                btnSign.gameObject.SetActive(true);
                if(hD_JsonData.signCount < 7)
                {
                    __UpdataGrids(hD_JsonData.signCount);
                }else
                {
                    hD_JsonData.signCount = 0;
                    Singleton<HD_DataManager>.Instance.SaveByJson();
                    __UpdataGrids(0);
                }
            }
            else
            {
                btnSign.gameObject.SetActive(false);
                __UpdataGrids(hD_JsonData.signCount);
            }
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnClose.onClick.AddListener(__CloseSelf);
            btnSign.onClick.AddListener(__SignAD);
        }
        /// <summary>
        /// The third child of each grid cell is its signed mark, and it is active for the first
        /// count cells: count 3 marks cells 0, 1 and 2.
        /// </summary>
        private void __UpdataGrids(int count)
        {
            for (int i = 0; i < grids.childCount; i++)
            {
                grids.GetChild(i).GetChild(2).gameObject.SetActive(i < count);
            }
        }
        /// <summary>
        /// Signing is allowed only while JudgeTime returns false for the stored last sign date;
        /// Sign replaces that date with GetToday.
        /// </summary>
        private bool __CanSign()
        {
            return !Singleton<HD_DataManager>.Instance.JudgeTime(hD_JsonData.lastSignDate);
        }

        private void __SignAD()
        {
            ToolsManager.Instance.PlayAudio();
            lygame.OpenAdResultCallback loadResultCallback = delegate (bool isSucces)
            {
                if (!isSucces)
                {
                    lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            // Only a rewarded close grants the sign; a failed load just shows a toast and changes
            // no data.
            lygame.OnAdClosedCallback closeCallback = delegate (bool isReward)
            {
                if (isReward)
                {
                    Sign();
                    lygame.LyAnalytics.eventNum("qd_second");
                }
                    
            };
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], loadResultCallback, closeCallback);            
        }
        private void Sign()
        {
            // Rechecked here so that a rewarded close arriving when signing is no longer open
            // changes nothing.
            if (__CanSign())
            {
                Singleton<HD_DataManager>.Instance.AddWithdrawReq(1);
                hD_JsonData.lastSignDate = Singleton<HD_DataManager>.Instance.GetToday();
                hD_JsonData.signCount++;
                Singleton<HD_DataManager>.Instance.SaveByJson();
                __UpdataGrids(hD_JsonData.signCount);
                btnSign.gameObject.SetActive(false);
                UIManager.Instance.ShowPanel<Panel_HD>();
                // The type is set after ShowPanel because Panel_HD's init resets it to type 0; the
                // 5 passed to UpdateTask matches the sign-in entry's position in PanelTask_HD's
                // task list.
                UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(5);
                Singleton<HD_DataManager>.Instance.UpdateTask(5);
            }
        }

        private void __CloseSelf()
        {
            ToolsManager.Instance.PlayAudio();
            UIManager.Instance.HidePanel<PanelSign_HD>();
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
