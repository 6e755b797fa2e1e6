/*
 * A failure panel with one button: restart plays click sound 0, closes this panel and has GameCtrl
 * load a new level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelFail : BasePanel
    {
        private Button btnRestart;

        public PanelFail() => ABpath("Panel/PanelFail");

        protected override void _OnInit()
        {
            // The path is relative to the view's root; if the prefab has no Panel/btnRestart, Find
            // gives null and GetComponent throws a NullReferenceException.
            btnRestart = m_myTran.Find("Panel/btnRestart").GetComponent<Button>();
        }
        protected override void _AddEvent()
        {
            base._AddEvent();
            btnRestart.onClick.AddListener(__BtnRestart);
        }
        private void __BtnRestart()
        {
            ToolsManager.Instance.PlayAudio(0);
            UIManager.Instance.HidePanel<PanelFail>();
            MonoSingleton<GameCtrl>.Instance.LoadNewLv();
        }
        protected override void _RemoveAtAll()
        {
        }
    }
}
