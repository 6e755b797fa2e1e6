/*
 * Offers one JG skin in exchange for a rewarded ad. _OnInit picks the first JGSkinList entry at or
 * below 100 and shows its sprite. A rewarded ad sets that entry to 200 and makes it jiGuangID, and
 * closing the panel sets a still-unclaimed entry to 0. The lower part turns the AdPage rect into
 * per-mille screen values for an express ad slot and passes them to the lygame express-ad calls.
 * Until __Calculation runs, the four percent fields are 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelNewJiGuang : BasePanel
    {
        private GameData gameData;
        private Image imgJGBg;
        private Text txtAddGold;

        /// <summary>
        /// 广告领按钮
        /// </summary>
        private Button btnADLing;
        private Button btnClose;

        /// <summary>
        /// Chosen once in _OnInit; __ADLing and __CloseSelf both use this same index.
        /// </summary>
        int skinId;

        /// <summary>
        /// These hold thousandths of the screen width or height, filled by __Calculation and read
        /// by the express-ad calls.
        /// </summary>
        private int percentWidth;
        private int percentHeight;
        private int percentLeft;
        private int percentTop;

        public PanelNewJiGuang() => ABpath("Panel/PanelNewJiGuang");

        protected override void _OnInit()
        {
            gameData = Singleton<DataManager>.Instance.data;
            imgJGBg = m_myTran.Find("Panel/imgJGBg").GetComponent<Image>();
            txtAddGold = m_myTran.Find("Panel/imGoldBg/txtAddGold").GetComponent<Text>();
            btnADLing = m_myTran.Find("Panel/btnADLing").GetComponent<Button>();
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();
            // If no entry is at or below 100, skinId stays 0. For example, [200, 200, 50, 0]
            // selects 2.
            skinId = 0;

            for (int i = 0; i < gameData.JGSkinList.Count; i++)
            {
                if (gameData.JGSkinList[i] <= 100)
                {
                    skinId = i;
                    break;
                }
            }
            imgJGBg.overrideSprite = Singleton<ResManager>.Instance.LoadJGSprits(skinId);
            Singleton<DataManager>.Instance.SaveByJson();
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnADLing.onClick.AddListener(__BtnADLing);
            btnClose.onClick.AddListener(__BtnClose);

        }
        private void __BtnADLing()
        {
            ToolsManager.Instance.PlayAudio(0);
            lygame.OpenAdResultCallback _OpenAdResultCallback = delegate (bool isSucces) {
                if (!isSucces)
                {
                    lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            lygame.OnAdClosedCallback _OnAdClosedCallback = delegate (bool isReward) {
                if (isReward)
                {
                    __ADLing();
                }
            };
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], _OpenAdResultCallback, _OnAdClosedCallback);
        }
        private void __ADLing()
        {
            // 200 is written before __CloseSelf runs, so its at-or-below-100 check leaves the
            // claimed entry alone.
            gameData.JGSkinList[skinId] = 200;
            gameData.jiGuangID = skinId;
            Singleton<DataManager>.Instance.SaveByJson();
            __CloseSelf();

            // Spawns a Tip object from the UIPool pool and shows message 3 on it.
            GameObject go = PathologicalGames.PoolManager.Pools["UIPool"].Spawn("Tip").gameObject;
            go.GetComponent<UITipCol>().TxtId(3);
        }
        private void __BtnClose()
        {
            // Closing without the reward opens the ad at AdList[1], with no callbacks.
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);

            ToolsManager.Instance.PlayAudio(0);
            __CloseSelf();
        }
        private void __CloseSelf()
        {
            // Only an unclaimed entry is reset to 0. A claimed value of 200, or an entry already
            // above 100 when nothing qualified, stays as it is.
            if (gameData.JGSkinList[skinId] <= 100)
            {
                gameData.JGSkinList[skinId] = 0;
                Singleton<DataManager>.Instance.SaveByJson();
            }
            UIManager.Instance.HidePanel<PanelNewJiGuang>();
        }
        protected override void _RemoveAtAll()
        {
        }
        protected override void _OnDestroy()
        {
            base._OnDestroy();
        }
        /**********************************广告相关**************************************/
        /// <summary>
        /// 算出当前屏幕占1080*2248屏幕转换值
        /// </summary>
        private void __Calculation()
        {
            RectTransform adPageRectTransform = m_myTran.Find("AdPage").GetComponent<RectTransform>();
            Vector2 _screenSize = new Vector2(Screen.width, Screen.height);


            // Screen.width cancels out of the width and height results, so percentWidth is
            // sizeDelta.x/1080·1000 and percentHeight is sizeDelta.y/2248·1000. For a 1080×1920
            // screen (ratio 1.78, so the else branch) and an AdPage of 900×600, the values are
            // width 833, height 266, left 83 and top (960+106)/1920·1000 = 555.
            if ((float)Screen.height / Screen.width < 1.77f)
            {//屏幕长宽比小于 16：9.长宽比值越大，高度越大

                percentWidth = (int)((adPageRectTransform.sizeDelta.x * (Screen.width / 1080f)) / Screen.width * 0.9f * 1000);
                percentHeight = (int)((adPageRectTransform.sizeDelta.y * (Screen.height / 2248f)) / Screen.height * 1000);
                // On wider screens the slot is narrowed to 90% and shifted right by 62 pixels. It
                // also sits 16 pixels above mid-height, instead of 106 below it as in the other
                // branch.
                percentLeft = (int)(((_screenSize.x - adPageRectTransform.sizeDelta.x * (Screen.width / 1080f)) / 2 + 62) / Screen.width * 1000);//长度Widt
                percentTop = (int)((_screenSize.y / 2 - 16) / Screen.height * 1000);//高度Height
            }
            else
            {
                percentWidth = (int)((adPageRectTransform.sizeDelta.x * (Screen.width / 1080f)) / Screen.width * 1000);
                percentHeight = (int)((adPageRectTransform.sizeDelta.y * (Screen.height / 2248f)) / Screen.height * 1000);
                percentLeft = (int)(((_screenSize.x - adPageRectTransform.sizeDelta.x * (Screen.width / 1080f)) / 2) / Screen.width * 1000);//长度Widt
                percentTop = (int)((_screenSize.y / 2 + 106) / Screen.height * 1000);//高度Height
            }
        }
        /// <summary>
        /// 展示广告
        /// </summary>
        private void __OpenExpressAd()
        {
            lygame.OpenAdResultCallback _OpenAdResultCallback = delegate (bool isSucces) {
                if (!isSucces)
                {
                    Debug.Log("加载广告失败");
                }
                else
                {
                    Debug.Log("加载广告成功");
                }
            };
            lygame.OnAdClosedCallback _OnAdClosedCallback = delegate (bool isReward) {
            };
            // Every express-ad call uses the id express; the percent values are passed as they
            // last stood.
            lygame.LyAds.openExpressAd("express", percentWidth, percentHeight, percentLeft, percentTop, _OpenAdResultCallback, _OnAdClosedCallback);
        }
        //预加载广告
        private void __LoadExpressAd()
        {
            lygame.LyAds.loadExpressAd("express", percentWidth, percentHeight);
        }
        //关闭广告后，预加载广告
        private void __CloseExpressAd()
        {
            lygame.LyAds.closeAd("express");
            Debug.Log("关闭广告后直接再加载广告");
            // Right after closing, the same slot is loaded again with the current width and
            // height.
            __LoadExpressAd();
        }
    }
}
