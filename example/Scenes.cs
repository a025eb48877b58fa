using UnityEngine;

/// <summary>The scenes by the names the game loads, in build order.</summary>
public static class Scenes
{
	public static void Register()
	{
		Player.AddScene("splash", MenuScenes.Splash);
		Player.AddScene("selection_menu", MenuScenes.SelectionMenu);
		Player.AddScene("loading", MenuScenes.Loading);
		Player.AddScene("game", GameScene.Game);
	}
}
