// Stand-in for UnityEngine.SceneManagement (a single always-loaded scene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return "Main"; } }
        public int buildIndex { get { return 0; } }
        public bool isLoaded { get { return true; } }
        /// <summary>
        /// Always true here; in Unity a default Scene value is not valid.
        /// </summary>
        public bool IsValid() { return true; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
