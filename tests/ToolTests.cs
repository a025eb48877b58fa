/*
 * Loads each debug or editor tool scene and works it through its GUI buttons, text field, keys and
 * context menus. It then checks labels, object state and private fields. Build.Get and Build.Set
 * reach private fields, so a test can empty a list and see a menu fill it again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The debug and editor tools: jobs 18 and 19.</summary>
public class ToolTests : GameTest
{
	/// <summary>
	/// The limb count expected from a bake, the same 19 that the dismember labels count against.
	/// </summary>
	const int SkinCount = 19;

	/// <summary>
	/// Returns the first shown label that starts with the given text. First throws when none is
	/// shown, which fails the test.
	/// </summary>
	static string Label(string start) { return Player.Show().First(l => l.StartsWith("[label] " + start)); }

	[Fact]
	public void DismemberTestPopsALimbAClickAndCountsDollsAndLimbs()
	{
		Player.Load("dismember_test");
		Player.Frame();
		Assert.Equal("[label] Dolls:1", Label("Dolls"));
		// Each Pop tap pops one limb, so two taps show 2/19. A reload restores a single whole
		// doll.
		Player.Tap("Pop");
		Player.Tap("Pop");
		Assert.Equal("[label] Limbs:2/19", Label("Limbs"));
		Player.Tap("New doll");
		Assert.Equal("[label] Dolls:2", Label("Dolls"));
		Player.Tap("Reload scene");
		Assert.Equal("[label] Dolls:1", Label("Dolls"));
		Assert.Equal("[label] Limbs:0/19", Label("Limbs"));
	}

	[Fact]
	public void PopAllGoesInPartOrderAndWrapsRoundAcrossDollsAndLimbs()
	{
		Player.Load("dismember_test");
		Player.Frame();
		DismemberDoll doll = Player.Find("Doll").GetComponent<DismemberDoll>();
		// PopAll is called once per part, and ?. turns a call that pops nothing into null. The
		// head goes first and the left hand second.
		string[] popped = Enumerable.Range(0, 19).Select(i => doll.PopAll()?.name).ToArray();
		Assert.Equal("Limb Bip01 Head(Clone)", popped[0]);
		Assert.Equal("Limb Bip01 L Hand(Clone)", popped[1]);
		// A thigh takes its calf and foot with it, so those pop nothing more.
		Assert.Equal("Limb Bip01 R Thigh(Clone)", popped[16]);
		Assert.Null(popped[17]);
		Assert.Null(popped[18]);
		// The forearm limb popped after the hand hides the hand it would have carried.
		GameObject forearm = Player.Objects(false).First(o => o.name == "Limb Bip01 L Forearm(Clone)");
		Assert.False(forearm.transform.Find("Bip01 L Hand").GetComponent<Renderer>().enabled);
		// Round again: every part is gone.
		Assert.Null(doll.PopAll());

		// The GUI takes the dolls in turn, and a limb of the list each click.
		Player.Load("dismember_test");
		Player.Frame();
		Player.Tap("New doll");
		Player.Tap("Pop");
		Player.Tap("Pop");
		DismemberDoll[] dolls = Player.Objects(false).Select(o => o.GetComponent<DismemberDoll>()).Where(d => d != null).ToArray();
		Assert.Equal(2, dolls.Length);
		Assert.All(dolls, d => Assert.Equal(DismemberLimbStatus.STATUS.POPPED, d.transform.Find("Bip01 Head").GetComponent<DismemberLimbStatus>().Status));
		// Two taps popped the head of each doll in turn, so this third tap returns to the first
		// doll and pops only its left hand.
		Player.Tap("Pop");
		Assert.Equal(DismemberLimbStatus.STATUS.POPPED, dolls[0].transform.Find("Bip01 L Hand").GetComponent<DismemberLimbStatus>().Status);
		Assert.Equal(DismemberLimbStatus.STATUS.ATTACHED, dolls[1].transform.Find("Bip01 L Hand").GetComponent<DismemberLimbStatus>().Status);
	}

	[Fact]
	public void FpsShowsItsFigures()
	{
		Player.Load("fps");
		Player.Wait(1f);
		// After one second, the current and average labels are expected to start with 50, with no
		// drops below 30.
		Assert.StartsWith("[label] FPS:50", Label("FPS"));
		Assert.Equal("[label] Drops below 30 FPS: 0", Label("Drops"));
		Assert.StartsWith("[label] AVERAGE FPS:50", Label("AVERAGE"));
	}

	[Fact]
	public void ATypedSliceForceIsTakenUpByTheNextZombieAndBadTextChangesNothing()
	{
		Player.Load("slice_force");
		Player.Frame();
		// The tap at (100, 690) focuses the field and Backspace empties it, so typing 9 sets the
		// force to 9.
		Player.Tap(100f, 690f);
		Player.Key(KeyCode.Backspace);
		Player.TypeText("9");
		Assert.Equal(9f, SpawnZombie.SliceForce);
		// The field now reads 9x, which does not parse, so the force stays at 9.
		Player.TypeText("x");
		Assert.Contains("[field] 9x", Player.Show());
		Assert.Equal(9f, SpawnZombie.SliceForce);

		// A zombie spawned afterwards passes the force into its gore parts' _sliceForce.
		Player.Find("GoreSpawner").GetComponent<ObjectSpawner>().Spawn();
		Player.Wait(0.5f);
		GoreSliceable part = Player.Objects(false).Select(o => o.GetComponent<GoreSliceable>()).First(p => p != null);
		Assert.Equal(9f, Build.Get<float>(part, "_sliceForce"));
	}

	[Fact]
	public void SetRagdollDragTunesTheRagdollsOfItsOwnScene()
	{
		Player.Load("ragdoll_drag");
		Player.Wait(0.1f);
		// Loading the scene is enough: within 0.1 s the force is 7, and the spawned ragdoll has
		// drag 0.5 and force factor 1.2.
		Assert.Equal(7f, SpawnZombie.SliceForce);
		SpawnableRagdoll ragdoll = Player.Find("GoreZombie(Clone)").GetComponent<SpawnableRagdoll>();
		Assert.Equal(0.5f, Build.Get<float>(ragdoll, "_drag"));
		Assert.Equal(1.2f, Build.Get<float>(ragdoll, "_forceFactor"));
	}

	[Fact]
	public void TestForcesLaunchesAndLetsItsBoneChildrenGo()
	{
		Player.Load("test_forces");
		Player.Wait(0.5f);
		GameObject launch = Player.Find("LaunchBody");
		// The launched body stays kinematic while its bone child BipArm is freed and thrown more
		// than 1 unit above it. The non-bone Prop stays kinematic.
		Assert.True(launch.GetComponent<Rigidbody>().isKinematic);
		Assert.False(launch.transform.Find("BipArm").GetComponent<Rigidbody>().isKinematic);
		Assert.True(launch.transform.Find("BipArm").position.y > launch.transform.position.y + 1f);
		Assert.True(launch.transform.Find("Prop").GetComponent<Rigidbody>().isKinematic);

		GameObject go = Player.Find("GoBody");
		// GoBody and its bone child are both freed, yet after 0.5 s the body is still above y =
		// -2.
		Assert.False(go.GetComponent<Rigidbody>().isKinematic);
		Assert.False(go.transform.Find("BipLeg").GetComponent<Rigidbody>().isKinematic);
		Assert.True(go.transform.position.y > -2f);
	}

	[Fact]
	public void EscapeQuits()
	{
		Player.Load("quitter");
		Player.Frame();
		Player.Key(KeyCode.Escape);
		Assert.True(Player.Quitting);
	}

	[Fact]
	public void BakeJoinsTheSkinnedZombiesLimbsAndGivesThemGoreParts()
	{
		Player.Load("baker");
		Player.Frame();
		// BAKE runs twice, yet only one Limbs child with 19 sliceables is expected, so a repeated
		// bake does not duplicate limbs.
		Assert.True(Player.Menu("ZombieSkin", "BAKE"));
		Assert.True(Player.Menu("ZombieSkin", "BAKE"));
		Transform limbs = Player.Find("BakedZombie").transform.Find("Limbs");
		Assert.Equal(SkinCount, limbs.GetComponentsInChildren<GoreSliceable>().Length);
		Assert.Single(Player.Tree("BakedZombie"), l => l.Trim().StartsWith("Limbs"));

		GoreSliceable head = limbs.Find("mesh_Head").GetComponent<GoreSliceable>();
		// The head sits at y 1.7 to two decimals and is jointed to mesh_L_Spine1. The left pelvis
		// links first to the right pelvis and then to the left spine.
		Assert.Equal(1.7f, head.transform.position.y, 2);
		Assert.Same(limbs.Find("mesh_L_Spine1").GetComponent<Rigidbody>(), head.GetComponent<FixedJoint>().connectedBody);
		FixedJoint[] pelvis = limbs.Find("mesh_L_Pelvis").GetComponents<FixedJoint>();
		Assert.Same(limbs.Find("mesh_R_Pelvis").GetComponent<Rigidbody>(), pelvis[0].connectedBody);
		Assert.Same(limbs.Find("mesh_L_Spine").GetComponent<Rigidbody>(), pelvis[1].connectedBody);
		// A spine is given the joint that links its neighbour to it, not that neighbour's first joint.
		Assert.Contains(pelvis[1], Build.Get<Joint[]>(limbs.Find("mesh_L_Spine").GetComponent<GoreSliceable>(), "_joints"));
		Assert.Contains(limbs.Find("mesh_R_Spine").GetComponents<FixedJoint>()[1],
			Build.Get<Joint[]>(limbs.Find("mesh_R_Spine1").GetComponent<GoreSliceable>(), "_joints"));
		// The head's sliced parts are top then bottom, with the top placed at the head. It has one
		// slice effect, and its brain child holds a Brain clone and a GoldenLimb.
		Assert.Equal(new[] { "mesh_L_Spine1", "mesh_R_Spine1" }, head.Bodies.Select(b => b.name));
		Assert.Equal(new[] { "HeadTop", "HeadBottom" }, head.SlicedParts.Select(p => p.name));
		Assert.Equal(head.transform.position, head.SlicedParts[0].transform.position);
		Assert.Single(Build.Get<GameObject[]>(head, "_sliceEffectPrefab"));
		Assert.NotNull(head.transform.Find("brain/Brain(Clone)"));
		Assert.NotNull(head.transform.Find("brain").GetComponent<GoldenLimb>());
	}

	[Fact]
	public void ContextMenusRunInTheScenesThatHoldThem()
	{
		Player.Load("game");
		Player.Wait(0.1f);
		// Spawn5 queues five spawn requests, and WAKE UP has woken the barrel after a short wait.
		Assert.True(Player.Menu("TargetSpawner", "Spawn5"));
		Assert.Equal(5, Build.Get<int>(Get<SpawnerManager>("TargetSpawner"), "_spawnRequests"));
		Assert.True(Player.Menu("Barrel(Clone)", "WAKE UP"));
		Player.Wait(0.1f);
		Assert.False(Player.Find("Barrel(Clone)").GetComponent<SpawnableObject>().IsSleeping());
		Assert.True(Player.Menu("BarrelSpawner", "SPAWN"));
		Vector3 rig = Player.Find("CameraRig").transform.position;
		Assert.True(Player.Menu("CameraRig", "NUDGE"));
		Assert.True(Player.Menu("BladeMessage", "GO"));
		Assert.True(Player.Menu("DigitGO", "GO"));
		Player.Wait(0.1f);
		Assert.NotEqual(rig, Player.Find("CameraRig").transform.position);
		// The messages are read a second after their GO menus ran, and the NUDGE menu has moved
		// the camera rig.
		Player.Wait(1f);
		Assert.True(Shows("BladeMessage: Wide blade!"));
		Assert.True(Shows("DigitGOText: GO!"));

		Player.Find("GoreSpawner").GetComponent<ObjectSpawner>().Spawn();
		Player.Wait(0.2f);
		FiletZombie filet = Player.Find("GoreRagdoll(Clone)").GetComponent<FiletZombie>();
		// Emptying _limbs shows that FIND fills it again, here with 6 limbs.
		Build.Set(filet, "_limbs", new MeshModifier[0]);
		Assert.True(Player.Menu("GoreRagdoll(Clone)", "FIND"));
		Assert.Equal(6, Build.Get<MeshModifier[]>(filet, "_limbs").Length);
	}

	[Fact]
	public void DollLimbAndGoldenLimbMenusPop()
	{
		Player.Load("dismember_test");
		GoldenLimbs gold = Player.Find("Doll").GetComponent<GoldenLimbs>();
		// With the chance set to 1 before the first frame, POP is expected to leave two bonus
		// sliceables at the root.
		gold.ChanceForGoldenLimb = 1f;
		Player.Frame();
		Assert.True(Player.Menu("Doll", "POP"));
		Assert.Equal(2, Player.Objects(false).Count(o => o.GetComponent<BonusSliceable>() != null && o.transform.parent == null));

		DismemberDoll doll = Player.Find("Doll").GetComponent<DismemberDoll>();
		// SETUP refills an emptied _sliceables with the doll's 19 parts.
		Build.Set(doll, "_sliceables", new DismemberSliceable[0]);
		Assert.True(Player.Menu("Doll", "SETUP"));
		Assert.Equal(19, Build.Get<DismemberSliceable[]>(doll, "_sliceables").Length);
		Assert.True(Player.Menu("Doll", "PopLeftUpperArm"));
		// The frame lets the popped upper arm appear. PopPart1 on it splits off the forearm as its
		// own limb, and PopRoot then hides the upper arm's own mesh.
		Player.Frame();
		GameObject arm = Player.Find("Limb Bip01 L UpperArm(Clone)");
		Assert.True(Player.Menu("Limb Bip01 L UpperArm(Clone)", "PopPart1"));
		Assert.NotNull(Player.Find("Limb Bip01 L Forearm(Clone)"));
		Assert.True(Player.Menu("Limb Bip01 L UpperArm(Clone)", "PopRoot"));
		Assert.False(arm.transform.Find("Bip01 L UpperArm").GetComponent<Renderer>().enabled);
	}
}
