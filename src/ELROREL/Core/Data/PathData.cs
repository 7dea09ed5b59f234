/*
 * Folder prefixes for sound, UI and config paths, each ending in a slash.
 */
namespace ELROREL.Core.Data
{
    public class PathData
    {
        public const string SOUND_PATH = "Sound/";

        public const string UI_PATH = "UI/";

        public const string CONFIG_PATH = "Config/";
    }
}
