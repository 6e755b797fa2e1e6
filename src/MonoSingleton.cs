/*
 * MonoBehaviour singleton base. Instance is the awakened component of T; when there is none, a new
 * GameObject named after T gets one. Awake sets it and calls Init, OnDestroy calls UnInit and
 * clears it.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = (T)this;
        Init();
    }

    protected virtual void Init() { }

    protected virtual void UnInit() { }

    protected virtual void OnDestroy()
    {
        UnInit();
        if (instance == this)
        {
            instance = null;
        }
    }
}
