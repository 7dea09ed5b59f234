namespace Assets.Game.Scripts.TNetGame.Enumeration
{
    /// <summary>
    /// Rules a match is played by; the room keeps the chosen one for the match.
    /// </summary>
    public enum TNetGameMode
    {
        MeleeMode
    }
}
