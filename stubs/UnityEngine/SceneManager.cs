// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): scenes by build index, with
// no content of their own (the host builds what the first scene holds). Scene 0 is loaded at the start.
// Loading and unloading complete over one frame (the AsyncOperation is done on the next frame).
// New root objects belong to the active scene; unloading a scene destroys its root objects, except
// those moved to DontDestroyOnLoad.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly int buildIndexRaw;

        internal Scene(int buildIndex) { buildIndexRaw = buildIndex; }
    }

    public class SceneManager
    {
        internal const int DontDestroyOnLoadScene = -1;

        static readonly List<int> s_loaded = new List<int> { 0 };
        internal static int activeSceneIndex;

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_loaded.Count) throw new System.ArgumentException("Invalid scene index " + index);
            return new Scene(s_loaded[index]);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!s_loaded.Contains(scene.buildIndexRaw)) return false;
            activeSceneIndex = scene.buildIndexRaw;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int index in s_loaded.ToArray()) Unload(index);
                activeSceneIndex = sceneBuildIndex;
            }
            if (!s_loaded.Contains(sceneBuildIndex)) s_loaded.Add(sceneBuildIndex);
            return new AsyncOperation(Time.frameCount + 1);
        }

        /// <summary>Null when the scene is not loaded, as in Unity.</summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            if (!s_loaded.Contains(sceneBuildIndex)) return null;
            Unload(sceneBuildIndex);
            if (activeSceneIndex == sceneBuildIndex && s_loaded.Count > 0) activeSceneIndex = s_loaded[0];
            return new AsyncOperation(Time.frameCount + 1);
        }

        static void Unload(int index)
        {
            s_loaded.Remove(index);
            EngineHost.DestroyScene(index);
        }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_loaded.Add(0);
            activeSceneIndex = 0;
        }
    }
}
