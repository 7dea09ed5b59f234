namespace Assets.Game.Scripts.Model
{
    /// <summary>
    /// One row of the car table (Config/Car).
    /// </summary>
    public class CarModel
    {
        public int id;
        public string name_EN;
        // Debris needed to exchange for this car.
        public int debris;
        public int starLevel;
        // Prefab name under TNetGame/Car/.
        public string path_TNet;
        // Store product that buys this car.
        public string productID;
    }
}
