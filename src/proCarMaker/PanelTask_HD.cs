/*
 * Task list panel. Each scroll row shows one task's caption, a progress bar, a percentage and one
 * of three state views. Rows are captured once into items, so list index i stays task i even after
 * rows move on screen. A per-frame callback refreshes the rows about once a second. Claiming a
 * finished task plays a rewarded video, then marks the task claimed, saves and opens Panel_HD as a
 * type 6 envelope. The callback is registered in _AddEvent and removed in _RemoveAtAll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelTask_HD : BasePanel
    {
        private Transform content;
        private Button _btnTest;
        private Button btnClose;

        private List<Button> btnADLings;
        private List<GameObject> items;

        private Transform imgFinger;
        /// <summary>
        /// Captions by task index. The content must have no more rows than these 13 entries, and
        /// index i here is the same task as index i in taskSld, taskType and taskArray.
        /// </summary>
        private List<string> m_taskInfo = new List<string>{"累计在线5分钟","累计开启5个红包","累计通关5关",
            "前往寻宝3次","领取5次在线红包","进行一次签到","参与摇奖5次","摇奖中了1个幸运数字","摇奖中了2个幸运数字",
            "摇奖中了3个幸运数字","寻宝功能抵达终点1次","寻宝功能提现1次","摇奖功能提现1次"};
        private HD_JsonData hD_JsonData;
        private float __money;
        public PanelTask_HD()
        {
            ABpath("Panel_HD/PanelTask_HD");
        }
        protected override void _OnInit()
        {

            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            content = m_myTran.Find("Bg/ScrollView/Viewport/Content");
            btnADLings = new List<Button>();
            items = new List<GameObject>();
            btnClose = m_myTran.Find("Bg/btnClose").GetComponent<Button>();
            imgFinger = m_myTran.Find("Bg/imgFinger");
            for (int i = 0; i < content.childCount; i++)
            {
                // Child 0 of each row holds the caption. Rows are read in their current sibling
                // order, before any reordering, so row i gets caption i.
                content.GetChild(i).GetChild(0).GetComponent<Text>().text = m_taskInfo[i];
                items.Add(content.GetChild(i).gameObject);
            }
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnClose.onClick.AddListener(__BackHome);
            for (int i = 0; i < content.childCount; i++)
            {
                // Child 4 of each row is its claim button. The buttons are collected in the same
                // order as items, so btnADLings[i] and items[i] are the same task.
                Button btn = content.GetChild(i).GetChild(4).GetComponent<Button>();
                btnADLings.Add(btn);
                btn.onClick.AddListener(delegate { __BtnLingQu(btn); });
            }
            __UpdateTaskInfo();
            MainManager.Instance.RegisterUpdate(__UpdateInfo);
        }

        private void __BackHome()
        {
            ToolsManager.Instance.PlayAudio();
            UIManager.Instance.CheckTaskSchedule();
            UIManager.Instance.HidePanel<PanelTask_HD>();
        }
        private void __BtnLingQu(Button btn)
        {
            ToolsManager.Instance.PlayAudio();
            for (int i = 0; i < btnADLings.Count; i++)
            {
                if (btnADLings[i] == btn)
                {
                    UnityEngine.Debug.Log("task_完成+" + i);
                    // The index is copied because the ad-close delegate runs later; capturing the
                    // for-loop variable itself would see its value after the loop ends.
                    int temp = i;
                    lygame.OpenAdResultCallback loadResultCallback = delegate (bool isSucces)
                    {
                        if (!isSucces)
                        {
                            lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                        }
                    };
                    lygame.OnAdClosedCallback closeCallback = delegate (bool isReward)
                    {
                        if (isReward)
                        {
                            #region 任务具体完成过程请看HD_DataManager.cs
                            // State 2 is the claimed state, so the next redraw shows child 5 and
                            // moves this row to the bottom.
                            hD_JsonData.taskType[temp] = 2;
                            Singleton<HD_DataManager>.Instance.SaveByJson();
                            Singleton<HD_DataManager>.Instance.UpdataTaskType();
                            __UpdateInfo();

                            UIManager.Instance.ShowPanel<Panel_HD>();
                            UIManager.Instance.GetPanel<Panel_HD>().ChooseHDType(6);
                            #endregion
                        }
                    };
                    lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], loadResultCallback, closeCallback);                   
                }
            }

        }

        /// <summary>
        /// The refresh is tied to the frame count, not to time: at 30 fps it runs every two
        /// seconds.
        /// </summary>
        private void __UpdateInfo()
        {
            //每一秒调用一次更新任务函数
            if(Time.frameCount % 60 == 0)
            {
                __UpdateTaskInfo();
            }
        }
        private void __UpdateTaskInfo()
        {
            bool isFinger = false;
            for (int i = 0; i < items.Count; i++)
            {
                // Progress is the done count over the target, as a float. For example, 3 of 5
                // gives fill 0.6 and text 60%. The int cast truncates, so 2 of 3 shows 66%.
                float schedule = (float)hD_JsonData.taskSld[i] / Singleton<HD_DataManager>.Instance.taskArray[i];
                items[i].transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = schedule;
                items[i].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = (int)(schedule * 100) + "%";
                switch (hD_JsonData.taskType[i])
                {
                    case 0:       //未完成
                        items[i].transform.GetChild(3).gameObject.SetActive(true);
                        items[i].transform.GetChild(4).gameObject.SetActive(false);
                        items[i].transform.GetChild(5).gameObject.SetActive(false);
                        break;
                    case 1:       //完成未领取
                        items[i].transform.GetChild(4).gameObject.SetActive(true);
                        items[i].transform.GetChild(3).gameObject.SetActive(false);
                        items[i].transform.GetChild(5).gameObject.SetActive(false);
                        break;
                    case 2:        //完成已领取
                        items[i].transform.GetChild(5).gameObject.SetActive(true);
                        items[i].transform.GetChild(3).gameObject.SetActive(false);
                        items[i].transform.GetChild(4).gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }
                // Rows are moved in index order, so when several tasks are claimable, the one with
                // the highest index ends up first.
                if (hD_JsonData.taskType[i] == 1)   //已完成未领取就把它放到第一个位置
                {
                    if (!isFinger)
                        isFinger = true;
                    items[i].transform.SetAsFirstSibling();
                }
                //已领取放到最后一个位置
                else if (hD_JsonData.taskType[i] == 2)
                    items[i].transform.SetAsLastSibling();
            }
            // The finger hint shows while at least one task waits to be claimed.
            imgFinger.gameObject.SetActive(isFinger);
        }
        protected override void _RemoveAtAll()
        {
            MainManager.Instance.UnregisterUpdate(__UpdateInfo);
        }
        protected override void _OnDestroy()
        {
            base._OnDestroy();
        }
    }
}
