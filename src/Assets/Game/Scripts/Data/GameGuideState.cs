namespace Assets.Game.Scripts.Data
{
    /// <summary>
    /// Steps of the first-run guide, kept in GameLocalData.guid.
    /// </summary>
    public static class GameGuideState
    {
        // The step at which the start screen points to the garage.
        public const int ENTER = 3;
    }
}
