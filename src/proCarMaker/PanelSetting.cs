/*
 * Shows the music and sound-effect toggles. Each switch's state is kept in PlayerPrefs as the
 * string "true" or "false" and mirrored on two child indicators per button. Opening the panel
 * shows an ad and sets Time.timeScale to 0, which stays paused until _OnDestroy restores 1. The
 * close button hides the panel and closes all banner ads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using lygame;
using DG.Tweening;

namespace proCarMaker
{
    public class PanelSetting : BasePanel
    {
        Button btnYinYue;
        Button btnYinXiao;
        /// <summary>
        /// Child 0 of each background is shown when its switch is on, and child 1 when it is off.
        /// </summary>
        Transform btnYinYueBg;
        Transform btnYinXiaoBg;

        Button m_btnClose;
        public PanelSetting()
        {
            ABpath("Panel/PanelSetting");
        }

        protected override void _OnInit()
        {
            btnYinYueBg = m_myTran.Find("bg/btnYinYueBg");
            btnYinXiaoBg = m_myTran.Find("bg/btnYinXiaoBg");

            btnYinYue = m_myTran.Find("bg/btnYinYueBg/btnYinYue").GetComponent<Button>();
            btnYinXiao = m_myTran.Find("bg/btnYinXiaoBg/btnYinXiao").GetComponent<Button>();
            m_btnClose = m_myTran.Find("bg/btnClose").GetComponent<Button>();

            // Only the exact string "true" counts as on; any other stored value, or an absent key,
            // shows the off state.
            if (PlayerPrefs.GetString("BGSoundSwitch") == "true")
            {
                btnYinYueBg.GetChild(0).gameObject.SetActive(true);
                btnYinYueBg.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                btnYinYueBg.GetChild(0).gameObject.SetActive(false);
                btnYinYueBg.GetChild(1).gameObject.SetActive(true);
            }
            if (PlayerPrefs.GetString("FMouseSwitch") == "true")
            {
                btnYinXiaoBg.GetChild(0).gameObject.SetActive(true);
                btnYinXiaoBg.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                btnYinXiaoBg.GetChild(0).gameObject.SetActive(false);
                btnYinXiaoBg.GetChild(1).gameObject.SetActive(true);
            }
            // Time is paused after the ad call. The matching restore is in _OnDestroy, not in
            // __OnClick.
            LyAds.openAd(Singleton<Const>.Instance.AdList[0]);
            Time.timeScale = 0f;
        }

        protected override void _AddEvent()
        {
            base._AddEvent();


            m_btnClose.onClick.AddListener(__OnClick);
            btnYinYue.onClick.AddListener(BtnYinYueClick);
            btnYinXiao.onClick.AddListener(BtnYinXiaoClick);
        }


        void BtnYinYueClick()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            // The stored string and the indicators flip together, so the saved value and the
            // visible state stay in step after each click.
            if (PlayerPrefs.GetString("BGSoundSwitch") == "true")
            {
                PlayerPrefs.SetString("BGSoundSwitch", "false");
                ToolsManager.Instance.SwitchBgAudio(false);
                btnYinYueBg.GetChild(0).gameObject.SetActive(false);
                btnYinYueBg.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                PlayerPrefs.SetString("BGSoundSwitch", "true");
                // Turning music on first starts background clip 0 and then enables the channel;
                // turning it off only disables the channel.
                ToolsManager.Instance.PlayBgAudio(0, false);
                ToolsManager.Instance.SwitchBgAudio(true);
                btnYinYueBg.GetChild(0).gameObject.SetActive(true);
                btnYinYueBg.GetChild(1).gameObject.SetActive(false);
            }
        }
        void BtnYinXiaoClick()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            // Same flip for sound effects, but switching on only calls SwitchAudio and plays no
            // clip.
            if (PlayerPrefs.GetString("FMouseSwitch") == "true")
            {
                PlayerPrefs.SetString("FMouseSwitch", "false");
                ToolsManager.Instance.SwitchAudio(false);
                btnYinXiaoBg.GetChild(0).gameObject.SetActive(false);
                btnYinXiaoBg.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                PlayerPrefs.SetString("FMouseSwitch", "true");
                ToolsManager.Instance.SwitchAudio(true);
                btnYinXiaoBg.GetChild(0).gameObject.SetActive(true);
                btnYinXiaoBg.GetChild(1).gameObject.SetActive(false);
            }
        }

        void __Tog1Change1(bool bo)
        {
            ToolsManager.Instance.PlayAudio(3, false);
            PlayerPrefs.SetString("FMouseSwitch", bo ? "true" : "false");
            if (!bo)
                ToolsManager.Instance.SwitchAudio(false);
        }
        void __Tog1Change2(bool bo)
        {
            ToolsManager.Instance.PlayAudio(3, false);
            PlayerPrefs.SetString("BGSoundSwitch", bo ? "true" : "false");
            ToolsManager.Instance.PlayBgAudio(0, false);
            if (!bo)
                ToolsManager.Instance.SwitchBgAudio(false);
        }
        void __OnClick()
        {
            ToolsManager.Instance.PlayAudio(0, false);
            UIManager.Instance.HidePanel<PanelSetting>();
            // Banner ads are closed after the hide call; the time scale is not changed here.
            LyAds.closeAllBannerAd();
        }
        protected override void _RemoveAtAll()
        {
        }
        protected override void _OnDestroy()
        {
            base._OnDestroy();
            // Restores normal time after the base cleanup, undoing the pause set in _OnInit.
            Time.timeScale = 1f;
        }
    }
}
