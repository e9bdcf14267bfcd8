// Stand-in for UnityEngine's Resources (Unity engine, not available here): there is no engine content;
// Load answers what the host registered with EngineHost.AddResource, else null.
namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return EngineHost.resources.TryGetValue(path, out Object asset) && asset != null ? asset : null;
        }

        /// <summary>Nothing to unload here; the operation is done on the next frame.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(Time.frameCount + 1); }
    }
}
