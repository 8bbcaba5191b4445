// Stand-in for Unity's UnityEngine.UI and UnityEngine.SceneManagement (see UnityEngine.cs).
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every object of the scene and builds the scene again.
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject g in Host.objects.ToList())
            {
                Host.DestroyNow(g);
            }
            Host.scenes[sceneBuildIndex]();
        }
    }
}
