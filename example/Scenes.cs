/*
 * Registers each scene builder under a name; the menu scenes load "selection_menu" and "game" by
 * these same names, so renaming one here means renaming it there too.
 */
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
		// The remaining names lead to DebugScenes' builders.
		Player.AddScene("dismember_test", DebugScenes.DismemberTest);
		Player.AddScene("fps", DebugScenes.Fps);
		Player.AddScene("slice_force", DebugScenes.SliceForce);
		Player.AddScene("ragdoll_drag", DebugScenes.RagdollDrag);
		Player.AddScene("test_forces", DebugScenes.TestForces);
		Player.AddScene("quitter", DebugScenes.Quitter);
		Player.AddScene("baker", DebugScenes.Baker);
	}
}
