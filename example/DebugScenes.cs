using UnityEngine;
using static Build;

/// <summary>The scenes for the game's debug and editor tools.</summary>
public static class DebugScenes
{
	/// <summary>A doll to pop limbs off, one a click, with a prefab for more dolls.</summary>
	public static void DismemberTest()
	{
		Transform prefabs = Prefabs();
		Camera("Main Camera", -1);
		DismemberDoll dollPrefab = new Spawning(prefabs).Doll().GetComponent<DismemberDoll>();
		DismemberDoll doll = Object.Instantiate(dollPrefab, new Vector3(-5f, 0f, 0f), Quaternion.identity);
		doll.name = "Doll";
		Add<DismemberTestGUI>(Obj("DismemberTestGUI"), "_doll", doll, "_dollPrefab", dollPrefab);
	}

	public static void Fps()
	{
		Camera("Main Camera", -1);
		Obj("FPS").AddComponent<FPS>();
	}

	/// <summary>A round with the slice force and launch fields over it.</summary>
	public static void SliceForce()
	{
		GameScene.Game();
		Add<SliceForceUI>(Obj("SliceForceUI"), "image", new Texture { name = "panel" });
	}

	/// <summary>
	/// A round whose ragdoll drag and forces come from SetRagdollDrag, made first so that it updates
	/// before the spawners, as the engine's script order places a tuning script.
	/// </summary>
	public static void RagdollDrag()
	{
		Add<SetRagdollDrag>(Obj("SetRagdollDrag"), "Drag", 0.5f, "ForceFactor", 1.2f, "SliceForce", 7f);
		GameScene.Game();
	}

	/// <summary>Two bodies thrown up at start: one lets its 'B' children go by Launch, one by Go.</summary>
	public static void TestForces()
	{
		Camera("Main Camera", -1);
		foreach ((string name, float x, bool launch) in new[] { ("LaunchBody", -3f, true), ("GoBody", 3f, false) })
		{
			GameObject root = Obj(name, null, x, -2f);
			Rigidbody body = root.AddComponent<Rigidbody>();
			foreach ((string child, float dx) in new[] { ("BipArm", -0.5f), ("BipLeg", 0.5f), ("Prop", 0f) })
				Add<Rigidbody>(Obj(child, root.transform, dx, 0.5f), "isKinematic", true, "useGravity", false);
			Add<TestForces>(root, "_body", body, "Force", 8f, "mode", ForceMode.Impulse, "Launch", launch, "Go", !launch);
		}
	}

	public static void Quitter()
	{
		Camera("Main Camera", -1);
		Obj("FastQuitter").AddComponent<FastQuitter>();
	}

	// A skinned zombie's pieces by the names the baker joins, with their places in the pose.
	static readonly string[] SkinNames = { "mesh_Head", "mesh_L_Spine1", "mesh_L_Spine", "mesh_R_Spine1", "mesh_R_Spine", "mesh_L_Pelvis", "mesh_R_Pelvis",
		"mesh_L_Hand", "mesh_L_Forearm", "mesh_L_UpperArm", "mesh_R_Hand", "mesh_R_Forearm", "mesh_R_UpperArm",
		"mesh_L_Foot", "mesh_L_Calf", "mesh_L_Thigh", "mesh_R _Foot", "mesh_R _Calf", "mesh_R_Thigh" };
	static readonly float[] SkinPlaces = { 0f, 1.7f, -0.15f, 1.4f, -0.15f, 1.1f, 0.15f, 1.4f, 0.15f, 1.1f, -0.15f, 0.9f, 0.15f, 0.9f,
		-1.1f, 1.4f, -0.8f, 1.4f, -0.5f, 1.4f, 1.1f, 1.4f, 0.8f, 1.4f, 0.5f, 1.4f,
		-0.15f, 0.05f, -0.15f, 0.35f, -0.15f, 0.65f, 0.15f, 0.05f, 0.15f, 0.35f, 0.15f, 0.65f };
	static readonly string[] GoreNames = { "Head", "LeftSpine1", "LeftSpine", "RightSpine1", "RightSpine", "LeftPelvis", "RightPelvis", "LeftForeArm",
		"LeftUpperArm", "RightForeArm", "RightUpperArm", "LeftCalf", "LeftThigh", "RightCalf", "RightThigh" };

	/// <summary>A skinned zombie for SkinnedMeshBaker's BAKE, and the root it bakes into.</summary>
	public static void Baker()
	{
		Transform prefabs = Prefabs();
		Camera("Main Camera", -1);
		Material skin = new Material("skin"), gore = new Material("gore");
		GameObject blood = Effect("BloodEffect", prefabs);
		GameObject goreParts = Obj("GoreParts", prefabs);
		foreach (string name in GoreNames)
		{
			foreach (string half in new[] { "Top", "Bottom" })
			{
				GameObject part = Obj(name + half, goreParts.transform);
				MeshFilter filter = part.AddComponent<MeshFilter>();
				MeshRenderer renderer = Add<MeshRenderer>(part, "sharedMaterial", gore, "enabled", false);
				Add<GoreSlicedPart>(part, "_meshes", Arr(Box("gore", 0.2f)), "_meshFilter", filter, "_renderer", renderer,
					"_rigidbody", Add<Rigidbody>(part, "isKinematic", true), "_particlePrefab", blood);
			}
		}
		GameObject brain = Obj("Brain", prefabs);
		Add<MeshFilter>(brain, "sharedMesh", Box("brain", 0.2f));
		Add<MeshRenderer>(brain, "sharedMaterial", new Material("brain"));

		GameObject zombie = Obj("ZombieSkin", null, -3f, 0f);
		for (int i = 0; i < SkinNames.Length; i++)
		{
			// Modelled standing along z, as the baker's final turn about x expects.
			Vector3 place = new Vector3(SkinPlaces[i * 2], 0f, SkinPlaces[i * 2 + 1]);
			Add<SkinnedMeshRenderer>(Obj(SkinNames[i], zombie.transform), "sharedMesh", Box("skin_" + SkinNames[i], place, Vector3.one * 0.25f), "sharedMaterial", skin);
		}
		Add<SkinnedMeshBaker>(zombie, "_targetRoot", Obj("BakedZombie", null, 3f, 0f), "_bloodPrefab", blood, "_partsPrefab", goreParts, "_brainPrefab", brain);
	}
}
