/*
 * The skin panel chooses the laser and the player skin, both kept in GameData. Opening it marks
 * every owned laser as seen, hides PanelMain's skin-button red dot, saves, and has GameCtrl show
 * the saved skin. Buttons map by child index to laser and skin ids. A locked laser opens
 * PanelShiYongJG instead, and any other pick is saved at once, passed to GameCtrl and, for lasers,
 * redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelSkin : BasePanel
    {
        private GameData gamedata;
        private Transform jgGrids;
        private Transform skinGrids;
        private Button btnClose;

        public PanelSkin() => ABpath("Panel/PanelSkin");

        protected override void _OnInit()
        {
            gamedata = Singleton<DataManager>.Instance.data;
            jgGrids = m_myTran.Find("Panel/jgGrids");
            skinGrids = m_myTran.Find("Panel/skinGrids");
            btnClose = m_myTran.Find("Panel/btnClose").GetComponent<Button>();

            // Every owned laser counts as seen now, so PanelMain's red dot goes.
            for (int i = 0; i < gamedata.JGSkinList.Count; i++)
            {
                // Only values above 100 count as owned: with the default {200, 0, 0, 0, 0, 0},
                // only laser 0 is marked, and a laser at 100 stays unmarked.
                if (gamedata.JGSkinList[i] > 100)
                {
                    gamedata.xuanYongSkinList[i] = true;
                }
            }
            // PanelMain must be open, since GetPanel gives null otherwise and this line would
            // throw.
            UIManager.Instance.GetPanel<PanelMain>().btnSkin.transform.GetChild(1).gameObject.SetActive(false);
            Singleton<DataManager>.Instance.SaveByJson();
            MonoSingleton<GameCtrl>.Instance.LoadPlayerSkin(gamedata.skinID);
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnClose.onClick.AddListener(__BtnClose);
            for (int i = 0; i < jgGrids.childCount; i++)
            {
                // Each lambda needs its own copy: capturing i itself would hand every button the
                // final loop value, childCount.
                int index = i;
                jgGrids.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { __BtnJG(index); });
            }
            for (int i = 0; i < skinGrids.childCount; i++)
            {
                int index = i;
                skinGrids.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { __BtnSkin(index); });
            }
        }
        protected override void _OnShow()
        {
            base._OnShow();
            __UpdateUI();
        }
        // Child 0 of a laser button is its lock mark, child 1 its selected mark.
        private void __UpdateUI()
        {
            for (int i = 0; i < jgGrids.childCount; i++)
            {
                // This needs no more laser buttons than JGSkinList has entries (six by default),
                // or indexing throws.
                jgGrids.GetChild(i).GetChild(0).gameObject.SetActive(gamedata.JGSkinList[i] <= 100);
                jgGrids.GetChild(i).GetChild(1).gameObject.SetActive(gamedata.jiGuangID == i);
            }
        }
        private void __BtnJG(int index)
        {
            ToolsManager.Instance.PlayAudio(0);
            // A laser at progress 100 is still locked and opens the trial panel rather than being
            // chosen.
            if (gamedata.JGSkinList[index] <= 100)
            {
                UIManager.Instance.ShowPanel<PanelShiYongJG>();
                return;
            }
            gamedata.jiGuangID = index;
            Singleton<DataManager>.Instance.SaveByJson();
            MonoSingleton<GameCtrl>.Instance.ChangeJiGuang(index);
            __UpdateUI();
        }
        private void __BtnSkin(int index)
        {
            ToolsManager.Instance.PlayAudio(0);
            // The skin index is not checked against any list, and nothing is redrawn, since
            // __UpdateUI draws only the laser marks.
            gamedata.skinID = index;
            Singleton<DataManager>.Instance.SaveByJson();
            MonoSingleton<GameCtrl>.Instance.LoadPlayerSkin(index);
            MonoSingleton<GameCtrl>.Instance.ChangePlayer();
        }
        private void __BtnClose()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.HidePanel<PanelSkin>();
        }
        protected override void _RemoveAtAll()
        {
        }
    }
}
