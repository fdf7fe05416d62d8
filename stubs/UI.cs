// Stand-in for Unity's UnityEngine.UI slider and UnityEngine.SceneManagement scene loading.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value { get; set => field = Mathf.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.next = sceneName;
    }
}
