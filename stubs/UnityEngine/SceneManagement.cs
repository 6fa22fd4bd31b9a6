// Stand-in for the Unity engine (UnityEngine.dll): scene loading. There are no scene files: a load
// (done at the start of the next frame, as in Unity) destroys the scene's objects except those
// kept by DontDestroyOnLoad, and sceneLoaded lets the host build the new scene's objects.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName ?? "";
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        internal static void Load()
        {
            var sceneName = Engine.pendingScene;
            Engine.pendingScene = null;
            foreach (var go in Engine.gameObjects.Where(g => !g.destroyed && !g.isAsset && !g.dontDestroy && g.transform.parent == null).ToArray())
                Engine.DestroyNow(go);
            active = new Scene { sceneName = sceneName };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            active = default;
            sceneLoaded = null;
        }
    }
}
