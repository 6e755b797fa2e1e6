// Stand-in for Unity's scene loading (UnityEngine.SceneManagement) and AsyncOperation: scenes are not files; a switch clears the old objects.
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        // Loading is done at once; the switch waits for allowSceneActivation.
        public float progress => isDone ? 1 : 0.9f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // The switch happens at the end of the frame in which allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.pendingScene = new AsyncOperation { sceneName = sceneName };

        internal static void Loaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        internal static void Reset() => sceneLoaded = null;
    }
}
