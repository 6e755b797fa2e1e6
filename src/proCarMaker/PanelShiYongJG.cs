/*
 * Offers a trial of a skin that is still locked. On init it gathers every JGSkinList index whose
 * value is at or below 100, picks one at random and shows its sprite, then places an express ad
 * sized by __Calculation. Watching the ad from btnADYong hands that index to GameCtrl as tryJGid
 * with tryCount 3, loads a new level and closes the panel; the back and close buttons only close
 * it. Destroying the panel closes the express ad and preloads the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace proCarMaker
{
    public class PanelShiYongJG : BasePanel
    {
        private GameData gamedata;
        Button btnBack;
        Button btnClose;
        Button btnADYong;
        Image imgJG;
        /// <summary>
        /// JGSkinList index chosen in _OnInit; __TryYongJG reads it when the reward arrives.
        /// </summary>
        int lockIndex;

        /// <summary>
        /// Indices of skins whose stored value is at or below 100, rebuilt on each init.
        /// </summary>
        private List<int> lockJGSkinList = new List<int>();


        // 广告宽和高
        int percentWidth;
        int percentHeight;
        // 广告位置
        int percentLeft;
        int percentTop;
        public PanelShiYongJG()
        {
            ABpath("Panel/PanelShiYongJG");
        }

        protected override void _OnInit()
        {
            // Cleared first so the list holds only this init's scan.
            lockJGSkinList.Clear();

            gamedata = Singleton<DataManager>.Instance.data;

            btnBack = m_myTran.Find("Panel/btnBack").GetComponent<Button>();
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();
            btnADYong = m_myTran.Find("Panel/btnADYong").GetComponent<Button>();

            imgJG = m_myTran.Find("Panel/imgJG").GetComponent<Image>();

            for (int i = 0; i < gamedata.JGSkinList.Count; i++)
            {
                if (gamedata.JGSkinList[i] <= 100)
                {
                    lockJGSkinList.Add(i);
                }
            }

            // Random.Range with int bounds excludes the upper bound, so every collected index can
            // be picked. For locked skins [2, 4, 5], the roll is 0, 1 or 2.
            lockIndex=lockJGSkinList[UnityEngine.Random.Range(0, lockJGSkinList.Count)]; 
            imgJG.overrideSprite= Singleton<ResManager>.Instance.LoadJGSprits(lockIndex);

            // Geometry is computed before the express ad opens, because the open call reads the
            // percent fields.
            __Calculation();
            __OpenExpressAd();
        }

        protected override void _AddEvent()
        {
            base._AddEvent();

            btnBack.onClick.AddListener(__CloseBtn);
            btnClose.onClick.AddListener(__CloseBtn );
            btnADYong.onClick.AddListener(__ADYong);
        }

        void __CloseBtn()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            __CloseSelf();
        }

        void __ADYong()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            // A failed ad only shows a toast. The trial is granted only by the close callback, and
            // only when isReward is true.
            lygame.OpenAdResultCallback adResultCallback = delegate (bool isSucces)
            {
                if (!isSucces)
                {
                    lygame.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            lygame.OnAdClosedCallback onAdClosedCallback = delegate (bool isReward)
            {
                if (isReward)
                {
                    __TryYongJG();
                }
            };
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], adResultCallback, onAdClosedCallback);
        }
        void __TryYongJG()
        {
            // GameCtrl receives the skin and a count of 3 before LoadNewLv, so the new level is
            // requested with the trial values already set.
            MonoSingleton<GameCtrl>.Instance.tryJGid = lockIndex;
            MonoSingleton<GameCtrl>.Instance.tryCount = 3;
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
            __CloseSelf();
        }
        void __CloseSelf()
        {
            UIManager.Instance.HidePanel<PanelShiYongJG>();
        }
        protected override void _RemoveAtAll()
        {

        }
        protected override void _OnDestroy()
        {
            __CloseExpressAd();
            base._OnDestroy();
        }

        // 计算广告的大小与位置
        void __Calculation()
        {
            // Same conversion as the pass screen: the AdPage rect is scaled by Screen.width/1080
            // and Screen.height/2248, then expressed in thousandths of the screen.
            RectTransform adPageRectTransform = m_myTran.Find("AdPage").GetComponent<RectTransform>();
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            // 长框实际象素
            float adWidthOnScreen = adPageRectTransform.sizeDelta.x * (Screen.width / 1080f);
            float adHeightOnScreen = adPageRectTransform.sizeDelta.y * (Screen.height / 2248f);
            // 高宽比 <1.77
            if ((float)Screen.height / Screen.width < 1.77)
            {
                // Runs when height/width is below 1.77, e.g. 1080x1800 (ratio about 1.667). Here
                // the width is cut to 90%, the left edge gains 62 pixels and the top value loses
                // 16.
                percentWidth = (int)(adWidthOnScreen / Screen.width * 0.9f * 1000);
                percentHeight = (int)(adHeightOnScreen / Screen.height * 1000f);
                percentLeft = (int)((((screenSize.x - adWidthOnScreen) / 2f) + 62f) / Screen.width * 1000);
                percentTop = (int)(((screenSize.y / 2f) - 16f) / Screen.height * 1000f);
            }
            else
            {
                // Otherwise the box keeps full width and is centered horizontally, and its top
                // value is 106 pixels past the screen's vertical middle.
                percentWidth = (int)(adWidthOnScreen / Screen.width * 1000f);
                percentHeight = (int)(adHeightOnScreen / Screen.height * 1000f);
                percentLeft = (int)(((screenSize.x - adWidthOnScreen) / 2f) / Screen.width * 1000);
                percentTop = (int)(((screenSize.y / 2f) + 106f) / Screen.height * 1000f);
            }
        }

        private void __OpenExpressAd()
        {
            lygame.OpenAdResultCallback adResultCallback = delegate (bool isSucces)
            {
                if (!isSucces)
                {
                    Debug.Log("加载广告失败");
                    return;
                }
                Debug.Log("加载广告成功");
            };
            lygame.OnAdClosedCallback onAdClosedCallback = delegate (bool isReward)
            {
            };
            // Uses the "express" slot name shared with the pass screen; results are only logged.
            lygame.LyAds.openExpressAd("express", percentWidth, percentHeight, percentLeft, percentTop, adResultCallback, onAdClosedCallback);
        }
        private void __LoadExpressAd()
        {
            lygame.LyAds.loadExpressAd("express", percentWidth, percentHeight);
        }
        private void __CloseExpressAd()
        {
            // Closing and at once reloading with this panel's width and height keeps an express ad
            // preloaded.
            lygame.LyAds.closeAd("express");
            Debug.Log("关闭广告后直接再加载广告");
            __LoadExpressAd();
        }
    }
}
