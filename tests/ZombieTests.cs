using UnityEngine;
using Xunit;

/// <summary>The three zombie kinds and what they cost: jobs 7, 8 and 9.</summary>
public class ZombieTests : RoundTest
{
	[Fact]
	public void GoreZombieHeadFirstScoresTheMultiplierAndTheHeadShot()
	{
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		Assert.True(Player.Swipe("mesh_Head"));
		Player.Wait(0.1f);
		Assert.Equal(1, Score.Multiplier);
		// The multiplier times the head shot bonus, as the popup shows.
		Assert.True(Shows("Score: 2"));
		Assert.True(Shows("HeadShot(Clone): HEADSHOT!"));
		Assert.Equal(1, Count(Score, "_heads"));
		Assert.Equal(1, Count(Score, "_kills"));
	}

	[Fact]
	public void HeadShotCountsOnlyOnTheFirstCut()
	{
		Quiet();
		Launch("GoreSpawner", "mesh_Head");
		Player.Swipe("mesh_L_Leg");
		Player.Swipe("mesh_Head");
		Player.Wait(0.1f);
		Assert.Equal(3, Score.Multiplier);
		Assert.Equal(0, Count(Score, "_heads"));
		Assert.Equal(1, Count(Score, "_kills"));
		Assert.Equal(3, Count(Score, "_limbs"));
	}

	[Fact]
	public void TheCutThatReachesTheFleshCapIsPerfectAndEndsTheZombie()
	{
		Quiet();
		GameObject head = Launch("GoreSpawner", "mesh_Head");
		Score.FleshParts = 1;
		SpawnableObject zombie = head.transform.parent.parent.GetComponent<SpawnableObject>();
		Player.Swipe("mesh_Head");
		Player.Wait(0.1f);
		Assert.Equal(1, Count(Score, "_perfects"));
		Assert.True(zombie.IsSleeping());
		// The head shot and perfect bonuses both count; past the cap a flesh cut scores nothing.
		Assert.Equal(4, Score.Score);
	}

	[Fact]
	public void ABoneCutCostsALifeAndTheMultiplier()
	{
		Quiet();
		Score.FleshParts = 0;
		Score.IncreaseMultiplier();
		Launch("GoreSpawner", "mesh_Head");
		Player.Swipe("mesh_Head");
		Player.Wait(0.1f);
		Assert.Equal(2, Score.Lives);
		Assert.Equal(0, Score.Multiplier);
		Assert.True(Shows("BoneSplat(Clone): ") || Player.Find("BoneSplat(Clone)") != null);
	}

	[Fact]
	public void AnUnhitZombieLeavingTheScreenCostsALifeAndAHitOneDoesNot()
	{
		Quiet();
		// The floor is out of the way, so only the camera borders can tell.
		Player.Find("Floor").GetComponent<Collider>().enabled = false;
		Player.Find("GoreSpawner").GetComponent<ObjectSpawner>().Spawn();
		Player.Wait(4f);
		Assert.Equal(2, Score.Lives);

		Launch("GoreSpawner", "mesh_Head");
		Player.Swipe("mesh_Head");
		Player.Wait(4f);
		Assert.Equal(2, Score.Lives);
	}

	[Fact]
	public void AnUnhitZombieReachingTheFloorCostsALife()
	{
		Quiet();
		// Without the bottom border only the floor can tell.
		Player.Find("BorderBottomTrigger").GetComponent<Collider>().enabled = false;
		Player.Find("GoreSpawner").GetComponent<ObjectSpawner>().Spawn();
		Player.Wait(6f);
		Assert.Equal(2, Score.Lives);
	}

	[Fact]
	public void DismemberZombieCutPopsLimbsThatScoreTheSameWay()
	{
		Quiet();
		Launch("DismemberSpawner", "Bip01 L Thigh");
		Player.Swipe("Bip01 L Thigh");
		Player.Wait(0.2f);
		Assert.True(Score.Multiplier >= 1);
		// The cut thigh's calf and foot fly off as a limb of their own.
		Assert.NotNull(GameObject.Find("Limb Bip01 L Calf(Clone)"));
		int before = Score.Multiplier;
		Player.Swipe("Bip01 L Foot");
		Player.Wait(0.2f);
		Assert.True(Score.Multiplier > before);
		Assert.Equal(3, Score.Lives);
	}

	[Fact]
	public void SpawnZombieScoresFleshAndPaysForBone()
	{
		Quiet();
		Launch("SpawnZombieSpawner", "Bip001 Head");
		Player.Swipe("Bip001 Head");
		Player.Wait(0.1f);
		Assert.Equal(1, Score.Multiplier);
		Assert.Equal(1, Count(Score, "_heads"));

		// A fresh round, so the next zombie flies upright.
		Quiet();
		Score.FleshParts = 0;
		Launch("SpawnZombieSpawner", "Bip001 Head");
		Player.Swipe("Bip001 Head");
		Player.Wait(0.1f);
		Assert.Equal(0, Score.Multiplier);
		Assert.Equal(2, Score.Lives);
	}

	[Fact]
	public void ACutSpawnZombieSpineShowsItsLooksHalvesAndHidesTheLookAndSkin()
	{
		Quiet();
		GameObject spine = Launch("SpawnZombieSpawner", "Bip001 Spine");
		Renderer look = Assert.Single(spine.GetComponentsInChildren<Renderer>(), r => r.name.StartsWith("SpineLook") && r.enabled);
		string index = look.name.Substring("SpineLook".Length);
		Player.Swipe("Bip001 Spine");
		Player.Wait(0.1f);
		Assert.True(spine.transform.Find("SpineTop" + index).GetComponent<Renderer>().enabled);
		Assert.True(spine.transform.Find("SpineBottom" + index).GetComponent<Renderer>().enabled);
		Assert.False(look.enabled);
		Assert.False(spine.GetComponent<SkinnedMeshRenderer>().enabled);
	}
}
