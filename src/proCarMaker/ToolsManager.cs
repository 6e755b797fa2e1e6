/*
 * Sound and delayed calls. Each sound effect index gets its own AudioSource on this object, playing
 * Resources clip Audio/<index>; the music plays Audio/Bg<index>. The saved yinXiaoValue and
 * yinYueValue (1 on, 0 off) say whether effects and music play. DelayCall runs an action after some
 * seconds of game time, unless RemoveAllDelay cancels it first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace proCarMaker
{
    public enum AUDIONAME
    {
        射线 = 8,
        击中小怪 = 9
    }

    public class strDelay
    {
        public float time;
        public Action action;
    }

    public class ToolsManager : MonoSingleton<ToolsManager>
    {
        private Dictionary<int, AudioSource> audioSources = new Dictionary<int, AudioSource>();
        private AudioSource bgSource;
        private List<strDelay> delays = new List<strDelay>();

        void Start()
        {
            if (Singleton<DataManager>.Instance.data.yinYueValue == 1)
            {
                PlayBgAudio(0);
            }
        }

        void Update()
        {
            foreach (strDelay d in delays.ToArray())
            {
                d.time -= Time.deltaTime;
                if (d.time <= 0 && delays.Remove(d))
                {
                    d.action();
                }
            }
        }

        public void PlayAudio(int index = 0, bool isLoop = false)
        {
            if (Singleton<DataManager>.Instance.data.yinXiaoValue == 0)
            {
                return;
            }
            if (!audioSources.TryGetValue(index, out AudioSource source))
            {
                source = gameObject.AddComponent<AudioSource>();
                source.clip = Resources.Load<AudioClip>("Audio/" + index);
                audioSources[index] = source;
            }
            source.loop = isLoop;
            source.Play();
        }

        public void StopAudio(int index)
        {
            if (audioSources.TryGetValue(index, out AudioSource source))
            {
                source.Stop();
            }
        }

        // Off stops the effects that loop.
        public void SwitchAudio(bool isOn)
        {
            foreach (AudioSource source in audioSources.Values)
            {
                if (!isOn && source.loop)
                {
                    source.Stop();
                }
            }
        }

        public void PlayBgAudio(int index, bool isLoop = true)
        {
            if (bgSource == null)
            {
                bgSource = gameObject.AddComponent<AudioSource>();
            }
            bgSource.clip = Resources.Load<AudioClip>("Audio/Bg" + index);
            bgSource.loop = isLoop;
            bgSource.Play();
        }

        // Off stops the music.
        public void SwitchBgAudio(bool isOn)
        {
            if (!isOn && bgSource != null)
            {
                bgSource.Stop();
            }
        }

        public strDelay DelayCall(float time, Action action)
        {
            strDelay delay = new strDelay { time = time, action = action };
            delays.Add(delay);
            return delay;
        }

        public void RemoveAllDelay(strDelay delay)
        {
            delays.Remove(delay);
        }
    }
}
