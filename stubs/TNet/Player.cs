// Stands in for the TNet networking library (a connected player). The game's server is not rebuilt.
namespace TNet
{
	// A player. This process has exactly one: TNManager.player.
	public class Player
	{
		public int id;

		public string name;

		public Player (int id, string name)
		{
			this.id = id;
			this.name = name;
		}
	}
}
