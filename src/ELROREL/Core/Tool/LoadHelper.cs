/*
 * Loads a scene by name through Unity's SceneManager, which replaces the scenes already loaded.
 */
namespace ELROREL.Core.Tool
{
    using UnityEngine.SceneManagement;

    public static class LoadHelper
    {
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }
    }
}
