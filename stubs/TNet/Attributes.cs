// Stands in for the TNet networking library (remote call attributes). The game's server is not rebuilt.
using System;

namespace TNet
{
	// Marks a method that TNObject.Send may run by name.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RFC : Attribute { }

	// Marks a static method (GameObject prefab, args...) -> GameObject that TNManager.Instantiate calls by name.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RCC : Attribute { }
}
