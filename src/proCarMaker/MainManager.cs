/*
 * Gives plain classes (the panels) an Update: every registered action runs once a frame.
 */
using System;
using System.Collections.Generic;

namespace proCarMaker
{
    public class MainManager : MonoSingleton<MainManager>
    {
        private List<Action> updates = new List<Action>();

        public void RegisterUpdate(Action action)
        {
            updates.Add(action);
        }

        public void UnregisterUpdate(Action action)
        {
            updates.Remove(action);
        }

        void Update()
        {
            // A copy, as the actions may unregister themselves.
            foreach (Action action in updates.ToArray())
            {
                action();
            }
        }
    }
}
