// Scene builders: each public static method builds the objects of the scene with its name.
using UnityEngine;

public static partial class Scenes
{
	// Their scripts are not in this project
	public static void MainMenu() { }
	public static void Gallery() { }
}
