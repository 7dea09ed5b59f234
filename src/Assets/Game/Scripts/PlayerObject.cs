namespace Assets.Game.Scripts
{
    /// <summary>
    /// A player in the scene; controller is the object that moves (the car body).
    /// </summary>
    public class PlayerObject : ExtensionMonoBehaviour
    {
        public ExtensionMonoBehaviour controller;
    }
}
