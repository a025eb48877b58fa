/*
 * Plays short rounds with simulated pointer input and checks what slicing produces: the swipe
 * trail, the cut's flash, camera nudge and sounds, and the pieces, splats and popups left behind.
 * It also checks how long each of these lasts. Screen effects are read from scene objects and
 * sounds from the lines that Player.Show returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Slicing and what a cut leaves behind: jobs 5 and 14.</summary>
public class SliceTests : RoundTest
{
	[Fact]
	public void TheTrailFollowsTheSwipeAndFadesAfterIt()
	{
		Quiet();
		LineRenderer trail = Get<LineRenderer>("Trail");
		Camera camera = Get<Camera>("Main Camera");
		Player.Press(300f, 300f);
		Player.Frame();
		// One press frame and six moves end the swipe at x = 300 + 50 × 6 = 600. The trail's head
		// is compared with that point at depth 10.
		for (int i = 1; i <= 6; i++)
		{
			Player.Move(300f + 50f * i, 300f);
			Player.Frame();
		}
		// The trail holds 10 points with the newest first, so index 1 lies left of the head.
		Assert.Equal(10, trail.positions.Count);
		Vector3 head = camera.ScreenToWorldPoint(new Vector3(600f, 300f, 10f));
		Assert.True(Vector3.Distance(head, trail.positions[0]) < 0.01f);
		Assert.True(trail.positions[1].x < trail.positions[0].x);
		Assert.True(Shows("playing: slice"));
		Assert.Equal(0.1f, trail.startWidth);
		Player.Release();
		// 0.3 s after release, every point has drawn in to the head.
		Player.Wait(0.3f);
		Assert.All(trail.positions, p => Assert.True(Vector3.Distance(p, trail.positions[0]) < 0.01f));
	}

	[Fact]
	public void ACutFlashesTheSlashNudgesTheCameraAndSoundsAHit()
	{
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		Vector3 rest = Player.Find("CameraRig").transform.position;
		Player.Swipe("mesh_Head");
		Assert.True(Get<SpriteRenderer>("SlashEffect").enabled);
		Assert.NotEqual(rest, Player.Find("CameraRig").transform.position);
		// The gore sound is matched by its prefix, the hit sound by its full line.
		Assert.Contains(Player.Show(), l => l.StartsWith("playing: gore"));
		Assert.Contains("playing: limb_hit", Player.Show());
		Player.Wait(1.5f);
		Assert.False(Get<SpriteRenderer>("SlashEffect").enabled);
		Assert.Equal(rest, Player.Find("CameraRig").transform.position);
	}

	[Fact]
	public void OnlyTheWideBladeCutsAHeadThatASwipePassesAbove()
	{
		// Runs once with the normal blade and once with the wide one, restarting the round each
		// time. A 200-pixel swipe half a unit above the head's centre should hide its renderer
		// only with the wide blade.
		foreach (bool wide in new[] { false, true })
		{
			Quiet(true);
			GameObject head = Launch("GoreSpawner", "mesh_Head");
			if (wide) TheGame.Instance.ActivateWideBlade();
			Player.Frame();
			Vector3 above = Get<Camera>("Main Camera").WorldToScreenPoint(head.transform.position + new Vector3(0f, 0.5f, 0f));
			Player.Swipe(above.x - 100f, above.y, above.x + 100f, above.y);
			Player.Wait(0.1f);
			Assert.Equal(wide, !head.GetComponent<Renderer>().enabled);
		}
	}

	[Fact]
	public void InTheEditorTheMouseSlices()
	{
		// The platform is set before the round starts. A multiplier of 1 after one swipe shows
		// that the mouse cut.
		Player.SetPlatform(RuntimePlatform.WindowsEditor);
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		Player.Swipe("mesh_Head");
		Player.Wait(0.1f);
		Assert.Equal(1, Score.Multiplier);
	}

	[Fact]
	public void ACutLeavesSplatsGoreParticlesAndPopupsThatGoByThemselves()
	{
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		Player.Swipe("mesh_Head");
		Player.Wait(0.1f);
		Assert.Contains(Player.ActiveObjects(), o => o.name == "SplatSprite" && o.GetComponent<Renderer>().enabled);
		Assert.Contains(Player.ActiveObjects(), o => o.name == "mesh_HeadTop" && o.GetComponent<Renderer>().enabled);
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		GameObject popup = GameObject.Find("ScorePopup(Clone)");
		// A turned popup still floats towards the score.
		popup.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		float gap = Vector3.Distance(popup.transform.position, Player.Find("Score").transform.position);
		GameObject headShot = GameObject.Find("HeadShot(Clone)");
		float y = headShot.transform.position.y;
		// At 0.4 s the popup is nearer the score and the head-shot text has risen. By 1.1 s the
		// blood, popup and head top are gone, and the splat is gone only after the further 5 s.
		Player.Wait(0.4f);
		Assert.True(Vector3.Distance(popup.transform.position, Player.Find("Score").transform.position) < gap);
		Assert.True(headShot.transform.position.y > y);
		Player.Wait(0.7f);
		Assert.Null(GameObject.Find("BloodEffect(Clone)"));
		Assert.Null(GameObject.Find("ScorePopup(Clone)"));
		Assert.DoesNotContain(Player.ActiveObjects(), o => o.name == "mesh_HeadTop" && o.GetComponent<Renderer>().enabled);
		Player.Wait(5f);
		Assert.DoesNotContain(Player.ActiveObjects(), o => o.name == "SplatSprite" && o.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ParticlesKeepMovingInSlowMotion()
	{
		Quiet(true);
		TheGame.Instance.ActivateSlowMo();
		Player.Frame();
		ParticleSystem particles = UnityEngine.Object.Instantiate(Player.Find("BloodEffect")).GetComponent<ParticleSystem>();
		Player.Wait(0.5f);
		// Over 0.5 s of slow motion, at least 0.4 s of particle time is expected.
		Assert.True(particles.simulated >= 0.4f);
	}
}
