namespace Assets.Game.Scripts.TNetGame.Enumeration
{
    /// <summary>
    /// A room player's team; sent over the network as a byte.
    /// </summary>
    public enum TNetTeamColor : byte
    {
        Red,
        Blue
    }
}
