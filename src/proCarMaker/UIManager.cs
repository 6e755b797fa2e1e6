/*
 * Opens and closes the panels. Each open panel's view sits under the root Canvas, in the layer of
 * its level (Window above Normal), in an object named after the panel class. A scene switch takes
 * the canvas and the views away: a panel whose view is gone counts as closed, and the canvas is
 * made again when it is gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace proCarMaker
{
    public enum panelLevel
    {
        Normal,
        Window
    }

    public class UIManager : Singleton<UIManager>
    {
        private Dictionary<Type, BasePanel> panels = new Dictionary<Type, BasePanel>();
        private Transform canvas;

        public void ShowPanel<T>(panelLevel level = panelLevel.Normal) where T : BasePanel, new()
        {
            T panel = GetPanel<T>();
            if (panel != null)
            {
                panel.Show();
                return;
            }
            if (canvas == null)
            {
                canvas = new GameObject("Canvas").AddComponent<RectTransform>().transform;
                foreach (panelLevel l in Enum.GetValues(typeof(panelLevel)))
                {
                    new GameObject(l.ToString()).AddComponent<RectTransform>().transform.SetParent(canvas, false);
                }
            }
            panel = new T();
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(panel.m_abPath), canvas.Find(level.ToString()));
            go.name = typeof(T).Name;
            panels[typeof(T)] = panel;
            panel.Open(go.transform);
        }

        public T GetPanel<T>() where T : BasePanel
        {
            if (panels.TryGetValue(typeof(T), out BasePanel panel))
            {
                if (panel.Tran != null)
                {
                    return (T)panel;
                }
                panels.Remove(typeof(T));
            }
            return null;
        }

        public void HidePanel<T>() where T : BasePanel
        {
            T panel = GetPanel<T>();
            if (panel != null)
            {
                panels.Remove(typeof(T));
                panel.Close();
            }
        }

        // Brings the task states up to date and saves them.
        public void CheckTaskSchedule()
        {
            Singleton<HD_DataManager>.Instance.UpdataTaskType();
            Singleton<HD_DataManager>.Instance.SaveByJson();
        }
    }
}
