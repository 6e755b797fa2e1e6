/*
 * Runs the level-clear screen. On init it raises the JGSkinList value of any skin whose level
 * threshold has been reached, advances the first still-locked skin's bar by 20 with a tween, then
 * increments the level and pass counter, saves, and places an express ad. The pass counter read at
 * init also decides the ad-reward multiplier that __ADLing pays later. Both buttons credit gold,
 * close the panel through __CloseSelf and load the next level. Destroying the panel closes the
 * express ad and preloads another.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using PathologicalGames;

namespace proCarMaker
{
    public class PanelPass : BasePanel
    {
        /// <summary>
        /// Shared save data. JGSkinList entries at or below 100 are treated as locked progress
        /// values, and the level check below sets an entry to 150.
        /// </summary>
        private GameData gameData;
        private HD_JsonData hD_JsonData;
        Image imgJGBg;
        Image imgJGSld;

        Text txtAddGold;
        Button btnADLing;
        Button btnNext;
        /// <summary>
        /// Index of the first JGSkinList entry at or below 100, or 0 when none is; __CloseSelf
        /// reads it again.
        /// </summary>
        int skinId;

        GameObject img3Bei;
        GameObject img10Bei;

        // 广告宽和高
        int percentWidth;
        /// <summary>
        /// Both pairs are set by __Calculation as thousandths of screen width or height and passed
        /// to the express ad calls.
        /// </summary>
        int percentHeight;
        // 广告位置
        int percentLeft;
        int percentTop;

        public PanelPass()
        {
            ABpath("Panel/PanelPass");
        }

        protected override void _OnInit()
        {
            ToolsManager.Instance.PlayAudio(2, false);
            gameData = Singleton<DataManager>.Instance.data;
            hD_JsonData = Singleton<HD_DataManager>.Instance.data;
            imgJGBg = m_myTran.Find("Panel/imgJGBg").GetComponent<Image>();

            imgJGSld = m_myTran.Find("Panel/imgJGBg/imgJGSld").GetComponent<Image>();

            txtAddGold= m_myTran.Find("Panel/imGoldBg/txtAddGold").GetComponent<Text>();

            btnADLing=m_myTran.Find("Panel/btnADLing").GetComponent<Button>();
            btnNext= m_myTran.Find("Panel/btnNext").GetComponent<Button>();

            img3Bei= btnADLing.transform.Find("img3Bei").gameObject;
            img10Bei = btnADLing.transform.Find("img10Bei").gameObject;
            // The level is reported before currentLV is incremented further down, so the cleared
            // level is the one logged.
            lygame.LyAnalytics.finishLevel("Level_" + gameData.currentLV, "");

            // Each jgSkinLvList entry is the level threshold for the skin at the same index.
            // Reaching it on a skin still at or below 100 sets it to 150 and spawns tip 3, which
            // also removes that skin from the progress search below.
            for (int i = 0; i < Singleton<Const>.Instance.jgSkinLvList.Count; i++)
            {
                if (gameData.currentLV >= Singleton<Const>.Instance.jgSkinLvList[i] && gameData.JGSkinList[i] <= 100)
                {
                    Debug.Log("关卡达到 解锁 皮肤" + i);
                    gameData.JGSkinList[i] = 150;
                    PoolManager.Pools["UIPool"].Spawn("Tip").GetComponent<UITipCol>().TxtId(3);
                }     
            }
            // Saves the level unlocks before the progress update; a second save follows once the
            // counters change.
            Singleton<DataManager>.Instance.SaveByJson();

            // 得到 与图片与滚动条
            skinId = 0;
            // The first entry at or below 100 is the skin whose bar advances. If none qualifies,
            // skinId stays 0, which is the same value as when entry 0 itself is found.
            for (int i = 0; i < gameData.JGSkinList.Count; i++)
            {
                if (gameData.JGSkinList[i] <= 100)
                {
                    skinId = i;
                    break;
                }
            }

            // Index 0 is handled as no skin in progress: sprite 6 is shown with an empty bar and
            // no progress is added.
            if(skinId==0)
            {
                imgJGBg.overrideSprite = Singleton<ResManager>.Instance.LoadJGSprits(6);
                imgJGSld.fillAmount = 0;
            }
            else
            {
                imgJGBg.overrideSprite = Singleton<ResManager>.Instance.LoadJGSprits(skinId);
                // The bar shows remaining progress. A stored 60 gives fill 0.4; adding 20 makes
                // 80, and the tween runs to 0.2 over 1.3 seconds.
                imgJGSld.fillAmount = 1 - gameData.JGSkinList[skinId] / 100f;

                gameData.JGSkinList[skinId] += 20;
                // The cap keeps the fill from going below 0 and makes the reach-100 check in the
                // tween callback match.
                if (gameData.JGSkinList[skinId] > 100)
                {
                    gameData.JGSkinList[skinId] = 100;
                }

                imgJGSld.DOFillAmount(1- gameData.JGSkinList[skinId]/100f, 1.3f).OnComplete(() =>
                {
                    // Runs when the tween ends and opens the new-skin panel once the stored value
                    // has reached 100.
                    if(gameData.JGSkinList[skinId] >= 100)
                    {
                        Debug.Log("打开新激光皮肤界面");
                        UIManager.Instance.ShowPanel<PanelNewJiGuang>(panelLevel.Normal);
                    }            
                });
            }


            // Incremented after the skin logic and analytics, which used the cleared level's
            // number.
            gameData.currentLV++;
            MonoSingleton<GameCtrl>.Instance.passLvCount++;
            // The count after this increment picks the badge: every third pass (3, 6, 9...) shows
            // the 10x image and the others show the 3x image. __ADLing checks the same count to
            // pay 1000 or 300.
            if (MonoSingleton<GameCtrl>.Instance.passLvCount%3==0)
            {
                img10Bei.SetActive(true);
                img3Bei.SetActive(false);
            }
            else
            {
                img10Bei.SetActive(false);
                img3Bei.SetActive(true);
            }
            // Every fifth pass (5, 10, 15...) adds one to yaoJiangCount; pass 15 triggers both
            // this and the 10x badge.
            if (MonoSingleton<GameCtrl>.Instance.passLvCount % 5 == 0)
            {
                hD_JsonData.yaoJiangCount++;
            }
            Singleton<HD_DataManager>.Instance.UpdateTask(2);
            Singleton<DataManager>.Instance.SaveByJson();
            // The ad geometry must be computed before the express ad is opened with it.
            __Calculation();
            __OpenExpressAd();
        }
        protected override void _AddEvent()
        {
            base._AddEvent();

            btnADLing.onClick.AddListener(__BtnADLing);
            btnNext.onClick.AddListener(__BtnNext);

        }
        void __BtnADLing()
        {
            ToolsManager.Instance.PlayAudio(0, false);

            // A failed ad only raises a toast. The reward path runs only from the close callback,
            // and only when isReward is true.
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
                    __ADLing();
                }
            };
            // AdList[2] is also the slot used by PanelShiYongJG's ad button.
            lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[2], adResultCallback, onAdClosedCallback);
        }

        void __ADLing()
        {
            // Pays 1000 gold when the pass count is divisible by 3 and 300 otherwise, matching the
            // badge set in _OnInit.
            if (MonoSingleton<GameCtrl>.Instance.passLvCount % 3 == 0)
            {
                gameData.golds += 1000;
            }
            else
            {
                gameData.golds += 300;
            }

            Singleton<DataManager>.Instance.SaveByJson();
            // The panel closes and the next level loads before the gold-fly effect spawns. The
            // effect moves from btnNext's position to PanelMain's gold text.
            __CloseSelf();
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
            PoolManager.Pools["UIPool"].Spawn("Gold_Fly").GetComponent<HD_FlyCtrl>().Fly(btnNext.transform.position,UIManager.Instance.GetPanel<PanelMain>().txtGold.transform.position);
        }

        void __BtnNext()
        {
            ToolsManager.Instance.PlayAudio(0, false);
                // The plain continue pays a flat 100 gold with no ad.
                gameData.golds += 100;
            Singleton<DataManager>.Instance.SaveByJson();
            __CloseSelf();
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
            PoolManager.Pools["UIPool"].Spawn("Gold_Fly").GetComponent<HD_FlyCtrl>().Fly(btnNext.transform.position, UIManager.Instance.GetPanel<PanelMain>().txtGold.transform.position);
        }
        void __CloseSelf()
        {
            // Reopens the new-skin panel when the skin at skinId sits at exactly 100. This check
            // uses skinId from _OnInit, including index 0 when nothing was in progress.
            if (gameData.JGSkinList[skinId] == 100)
            {
                UIManager.Instance.ShowPanel<PanelNewJiGuang>(panelLevel.Normal);
            }        
            UIManager.Instance.HidePanel<PanelPass>();
        }
        protected override void _RemoveAtAll()
        {

        }
        protected override void _OnDestroy()
        {
            // Closing the express ad here also triggers a preload of the next one.
            __CloseExpressAd();
            base._OnDestroy();
        }


        // 计算广告的大小与位置
        void __Calculation()
        {
            // Converts the AdPage rect into thousandths of the screen for the ad calls. sizeDelta
            // is scaled by Screen.width/1080 and Screen.height/2248, then each value is divided by
            // the screen size and multiplied by 1000.
            RectTransform adPageRectTransform = m_myTran.Find("AdPage").GetComponent<RectTransform>();
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            // 长框实际象素
            float adWidthOnScreen = adPageRectTransform.sizeDelta.x * (Screen.width / 1080f);
            float adHeightOnScreen = adPageRectTransform.sizeDelta.y * (Screen.height / 2248f);
            // 高宽比 <1.77
            if ((float)Screen.height / Screen.width < 1.77)
            {
                // In this branch the width is reduced to 90%, the left edge gains 62 pixels and
                // the top value loses 16 pixels before conversion.
                percentWidth = (int)(adWidthOnScreen / Screen.width * 0.9f * 1000);
                percentHeight = (int)(adHeightOnScreen / Screen.height * 1000f);
                percentLeft = (int)((((screenSize.x - adWidthOnScreen) / 2f) + 62f) / Screen.width * 1000);
                percentTop = (int)(((screenSize.y / 2f) - 16f) / Screen.height * 1000f);
            }
            else
            {
                // Example on 1080x1920: the ratio 1.778 is not below 1.77, so this branch runs. A
                // 900x600 AdPage gives 900 by 512.5 pixels, so width is 833, height 266, left 83
                // and top (960+106)/1920*1000 = 555.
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
            // Opens the ad in the "express" slot, which PanelShiYongJG also uses. Results only go
            // to the log, and the close callback does nothing.
            lygame.LyAds.openExpressAd("express", percentWidth, percentHeight, percentLeft, percentTop, adResultCallback, onAdClosedCallback);
        }
        private void __LoadExpressAd()
        {
            lygame.LyAds.loadExpressAd("express", percentWidth, percentHeight);
        }
        private void __CloseExpressAd()
        {
            // Closing and then loading at once keeps an ad ready in the "express" slot, sized with
            // this panel's width and height.
            lygame.LyAds.closeAd("express");
            Debug.Log("关闭广告后直接再加载广告");
            __LoadExpressAd();
        }
    }
}
