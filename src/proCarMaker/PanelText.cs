/*
 * Bare panel loaded from Panel/PanelText. It caches the shared GameData on init and can hide
 * itself through __CloseSelf. It adds no listeners beyond the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace proCarMaker
{
    public class PanelText : BasePanel
    {
        private GameData data;

        public PanelText()
        {
            ABpath("Panel/PanelText");
        }

        protected override void _OnInit()
        {
            data = Singleton<DataManager>.Instance.data;
        }

        protected override void _AddEvent()
        {
            base._AddEvent();
        }


        private void __CloseSelf()
        {
            UIManager.Instance.HidePanel<PanelText>();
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
