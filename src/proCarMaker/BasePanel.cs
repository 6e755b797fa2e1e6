/*
 * Base of every panel. The constructor names the view prefab with ABpath; UIManager instantiates it,
 * sets m_myTran to the view's root and runs the steps below through the internal wrappers.
 */
using UnityEngine;

namespace proCarMaker
{
    public abstract class BasePanel
    {
        internal string m_abPath;
        protected Transform m_myTran;

        protected void ABpath(string path)
        {
            m_abPath = path;
        }

        protected abstract void _OnInit();
        protected virtual void _AddEvent() { }
        protected virtual void _OnShow() { }
        protected abstract void _RemoveAtAll();
        protected virtual void _OnDestroy() { }

        internal Transform Tran => m_myTran;

        internal void Open(Transform tran)
        {
            m_myTran = tran;
            _OnInit();
            _AddEvent();
            _OnShow();
        }

        internal void Show() => _OnShow();

        internal void Close()
        {
            _RemoveAtAll();
            Object.Destroy(m_myTran.gameObject);
            _OnDestroy();
        }
    }
}
