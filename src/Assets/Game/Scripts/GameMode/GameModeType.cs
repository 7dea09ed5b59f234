namespace Assets.Game.Scripts.GameMode
{
    /// <summary>
    /// The single-player modes; each has a scene of the same name.
    /// </summary>
    public enum GameModeType
    {
        EndlessMode,
        DestroyMode,
        CollectionMode,
        OccupyMode
    }
}
