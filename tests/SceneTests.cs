/*
 * Checks sound playback, screen fitting and the looks picked for each spawn. It covers the reuse
 * of sources within a sound group, moans and mouth movement, letterboxing and border angles on a
 * 4:3 screen, HUD placement and follow links, and the per-spawn materials and meshes. Private
 * SoundManager arrays and MouthAnimator fields are read by name through Build.Get.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sound, screen fitting and looks: jobs 15, 16 and 17.</summary>
public class SceneTests : RoundTest
{
	[Fact]
	public void ASoundGroupReusesItsOldestSourceAndALoopIsNotRestarted()
	{
		Quiet();
		SoundManager sounds = Get<SoundManager>("SoundManager");
		// The group index is 1 plus the sound's enum value modulo 9. The next read uses the same
		// formula so both reads reach the same group.
		AudioSource[] group = Build.Get<AudioSource[][]>(sounds, "_sourceGroup")[1 + (int)SoundManager.SOUND.CLICK % 9];
		for (int i = 0; i < 6; i++) SoundManager.Play(SoundManager.SOUND.CLICK);
		Assert.All(group, s => Assert.True(s.isPlaying));
		// After six plays every source in the group is playing, and the group's rotation index
		// stands at 1.
		Assert.Equal(1, Build.Get<int[]>(sounds, "_groupSourceIndex")[1 + (int)SoundManager.SOUND.CLICK % 9]);

		AudioSource background = sounds.Sounds[(int)SoundManager.SOUND.BACKGROUND].CurrentSource;
		SoundManager.Play(SoundManager.SOUND.BACKGROUND);
		// Playing the loop again must keep its current source rather than start another.
		Assert.Same(background, sounds.Sounds[(int)SoundManager.SOUND.BACKGROUND].CurrentSource);
	}

	[Fact]
	public void MoansPlayWhileSoundIsOnAndTheMouthKeepsRetargeting()
	{
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		MouthAnimator mouth = Player.FindShown("Mouth").GetComponent<MouthAnimator>();
		Vector3[] targets = new Vector3[100];
		for (int i = 0; i < targets.Length; i++)
		{
			Player.Frame();
			targets[i] = Build.Get<Vector3>(mouth, "_target");
		}
		// Over 100 frames the mouth target must take more than three distinct values.
		Assert.True(targets.Distinct().Count() > 3);
		Until(() => Player.Show().Any(l => l.StartsWith("playing: moan")), 6f);

		PDSound.SetSoundOn(false);
		Player.Frame();
		// Turning sound off stops moans that are already playing, and new sounds are not started.
		Assert.DoesNotContain(Player.Show(), l => l.StartsWith("playing: moan"));
		SoundManager.Play(SoundManager.SOUND.HEADSHOT);
		Assert.DoesNotContain("playing: headshot", Player.Show());
	}

	[Fact]
	public void ANarrowScreenIsLetterboxedAndTheBordersFollowTheView()
	{
		Screen.width = 1024;
		Screen.height = 768;
		Quiet();
		Camera main = Get<Camera>("Main Camera");
		// At 16:9 a 1024-wide view is 576 high, and 576 / 768 = 0.75. That leaves (1 - 0.75) / 2 =
		// 0.125 as a bar above and below.
		Assert.Equal(0.125f, main.rect.y, 3);
		Assert.Equal(0.75f, main.rect.height, 3);
		Assert.Equal(60f, main.fieldOfView, 1);
		// With a 60 degree vertical field of view, tan 30° × 16/9 ≈ 1.026 gives about 46 degrees
		// each side. On the left that reads as 360 - 46 = 314.
		Assert.InRange(Player.Find("BorderLeft").transform.rotation.eulerAngles.y, 313.5f, 314.5f);
		Assert.InRange(Player.Find("BorderRight").transform.rotation.eulerAngles.y, 45.5f, 46.5f);
		// The top and bottom borders sit at plus and minus 30 degrees, half of the 60 degree field
		// of view.
		Assert.Equal(330f, Player.Find("BorderTop").transform.rotation.eulerAngles.x, 1);
		Assert.Equal(30f, Player.Find("BorderBottom").transform.rotation.eulerAngles.x, 1);
	}

	[Fact]
	public void HudItemsSitAtTheirScreenPlacesAndLinksFollow()
	{
		Quiet(true);
		Vector3 score = Player.ScreenPoint(Player.Find("Score")).Value;
		Assert.Equal(128f, score.x, 0);
		Assert.Equal(662f, score.y, 0);
		Vector3 pause = Player.ScreenPoint(Player.Find("PauseButton")).Value;
		Assert.Equal(1152f, pause.x, 0);

		Player.Find("SpinningBlade").transform.position = new Vector3(2f, 3f, 0f);
		Player.Frame();
		// After one frame BladeGlow must have copied SpinningBlade's position.
		Assert.Equal(new Vector3(2f, 3f, 0f), Player.Find("BladeGlow").transform.position);
	}

	[Fact]
	public void EachSpawnPicksItsLooks()
	{
		Quiet();
		GameObject barrel = Launch("BarrelSpawner", "Barrel(Clone)");
		// Each barrel gets one of three materials.
		Assert.Contains(barrel.GetComponent<Renderer>().sharedMaterial.name, new[] { "red", "green", "rust" });

		GameObject head = Launch("GoreSpawner", "mesh_Head");
		Assert.Equal("hair", Player.FindShown("Hair").GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
		GameObject spine = Launch("SpawnZombieSpawner", "Bip001 Spine");
		// Exactly one spine look renderer is enabled.
		Assert.Single(spine.GetComponentsInChildren<Renderer>(), r => r.name.StartsWith("SpineLook") && r.enabled);
		foreach (GoreSliceable limb in spine.transform.parent.GetComponentsInChildren<GoreSliceable>())
			Assert.Equal(limb.IsBone ? "bone" : "flesh", limb.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);

		GameObject fluffy = Launch("FluffySpawner", "Bip001 Body");
		Assert.StartsWith("fluffy", fluffy.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);

		GameObject dollHead = Launch("DismemberSpawner", "Bip01 Head");
		DismemberDoll doll = dollHead.transform.parent.GetComponent<DismemberDoll>();
		// The doll's head must use the doll's NewMaterial.
		Assert.Equal(doll.NewMaterial, dollHead.GetComponent<Renderer>().sharedMaterial);
	}
}
