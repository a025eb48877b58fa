/*
 * Builds the game scene's prefabs and the spawners that launch them. The constructor makes the
 * shared effect prefabs first; Spawners then builds every zombie, decoy and power-up, puts each
 * under a launch spawner, and groups the launchers into three spawner managers. Every prefab is
 * placed under the holder passed in, and one set of materials and meshes is shared by all of them.
 * In the dismember doll, each part that pops becomes a limb prefab, which can pop further limbs in
 * turn.
 */
using System;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>
/// The game scene's spawner managers with their launch spawners, and the prefabs they pool: the
/// three zombie kinds, the decoys, the power-up and the effects they make.
/// </summary>
public class Spawning
{
	/// <summary>
	/// These stay null until Spawners runs; the game scene reads all three after that call.
	/// </summary>
	public SpawnerManager Targets, Decoys, PowerUps;

	readonly Transform _prefabs;
	/// <summary>
	/// Made once per Spawning and shared by every prefab built here.
	/// </summary>
	readonly Material _flesh = new Material("flesh"), _bone = new Material("bone"), _gore = new Material("gore"), _fur = new Material("fur");
	readonly Mesh _fleshMesh = Box("flesh", 0.4f), _boneMesh = Box("bone", 0.4f), _goreMesh = Box("gore", 0.2f);
	/// <summary>
	/// Effect prefabs, set by Effects from the constructor, so they exist before any zombie that
	/// needs them is built.
	/// </summary>
	GameObject _blood, _boneSplat, _headShot, _perfect, _explosion, _animalHit, _powerUpHit, _goldHit, _goldMiss;
	UINumber _score;

	/// <summary>The effects every piece here uses.</summary>
	public Spawning(Transform prefabs)
	{
		_prefabs = prefabs;
		Effects();
	}

	public void Spawners()
	{
		// Targets launch from x -5, 0 and 5. The left launcher pushes only rightwards (0.3 to
		// 1.2), the right only leftwards (-1.2 to -0.3), and the middle either way. Each pools
		// two.
		Targets = Manager("TargetSpawner",
			Launcher("GoreSpawner", -5f, 0.3f, 1.2f, GoreZombie(), 2),
			Launcher("DismemberSpawner", 0f, -0.5f, 0.5f, DismemberZombie(), 2),
			Launcher("SpawnZombieSpawner", 5f, -1.2f, -0.3f, SpawnZombie(), 2));
		// Decoys launch from x -3 and 3, each pooling one, and both push toward the middle.
		Decoys = Manager("DecoySpawner",
			Launcher("FluffySpawner", -3f, 0.2f, 0.8f, Fluffy(), 1),
			Launcher("BarrelSpawner", 3f, -0.8f, -0.2f, Barrel(), 1));
		PowerUps = Manager("PowerUpSpawner", Launcher("PowerUpLauncher", 0f, -0.5f, 0.5f, PowerUp(), 1));
		// The power-up launcher uses the barrel's launch sound.
		PowerUps.LaunchSound = SoundManager.SOUND.BARREL_LAUNCH;
	}

	SpawnerManager Manager(string name, params GameObject[] launchers)
	{
		GameObject go = Obj(name);
		// Launchers are made without a parent and moved under their manager here. The manager's
		// random range runs from 0 to the number of launchers, which is 3 for targets.
		foreach (GameObject launcher in launchers) launcher.transform.parent = go.transform;
		return Add<SpawnerManager>(go, "_random", new RandomRangeCacheInt { Min = 0, Max = launchers.Length });
	}

	/// <summary>Below the screen, flinging its pool up with a sideways push.</summary>
	GameObject Launcher(string name, float x, float minPushX, float maxPushX, GameObject prefab, int pool)
	{
		// Every launcher sits at y -7 and spawns within 1 unit either side of its x, with
		// MyRandom's Min at 12.5 and Max at 14.5.
		GameObject go = Obj(name, null, x, -7f);
		Add<LaunchSpawner>(go, "_prefab", prefab, "_maxObjects", pool, "_spawnRangeMin", new Vector3(-1f, 0f, 0f),
			"_spawnRangeMax", new Vector3(1f, 0f, 0f), "MinPushX", minPushX, "MaxPushX", maxPushX,
			"MyRandom", new RandomRangeCacheFloat { Min = 12.5f, Max = 14.5f });
		return go;
	}

	void Effects()
	{
		// Bone splats and the gold hit remove themselves after 1 second; the gold hit and the
		// score popup do so with IgnoreTimeScale set.
		_blood = Effect("BloodEffect", _prefabs);
		_explosion = Effect("Explosion", _prefabs);
		_animalHit = Effect("AnimalHit", _prefabs);
		_powerUpHit = Effect("PowerUpHit", _prefabs);
		_boneSplat = Obj("BoneSplat", _prefabs);
		Add<SpriteRenderer>(_boneSplat, "sprite", Sprite("bone splat"));
		Add<SelfDestruct>(_boneSplat, "LifespanInSeconds", 1f);
		_headShot = Popup("HeadShot", _prefabs, "HEADSHOT!");
		_perfect = Popup("Perfect", _prefabs, "PERFECT!");
		_goldMiss = Popup("GoldMiss", _prefabs, "miss");
		_goldHit = Obj("GoldHit", _prefabs);
		Add<SelfDestruct>(_goldHit, "LifespanInSeconds", 1f, "IgnoreTimeScale", true);
		Add<FloatTo>(Text("GoldHitText", _goldHit.transform, "x2", 0f, 0f, 0).gameObject, "_floatSpeed", 4f);

		// The score popup builds numbers from ten digit sprites, where index i holds the sprite
		// named for digit i, with MaxDigits 3.
		GameObject score = Obj("ScorePopup", _prefabs);
		Sprite[] numbers = new Sprite[10];
		for (int i = 0; i < numbers.Length; i++) numbers[i] = Sprite("digit" + i, 0.3f);
		_score = Add<UINumber>(score, "Numbers", numbers, "MaxDigits", 3);
		Add<FloatTo>(score, "_floatSpeed", 3f);
		Add<SelfDestruct>(score, "LifespanInSeconds", 1f, "IgnoreTimeScale", true);
	}

	/// <summary>The root that flies: a body and a trigger box, both sleeping until launched.</summary>
	GameObject Root<T>(string name, GameObject ragdoll, params object[] fields) where T : SpawnableRagdoll
	{
		GameObject root = Obj(name, _prefabs);
		// The root's body is kinematic, and its 1.4 by 2.2 by 1 trigger box starts disabled.
		Add<Rigidbody>(root, "isKinematic", true);
		Add<BoxCollider>(root, "isTrigger", true, "size", new Vector3(1.4f, 2.2f, 1f), "enabled", false);
		// The extra fields go to the T component as name and value pairs, and the ragdoll is then
		// set on it as a one-element _ragdollPrefab array.
		T zombie = Add<T>(root, fields);
		Set(zombie, "_ragdollPrefab", Arr(ragdoll));
		return root;
	}

	/// <summary>A limb that is flesh or bone, with the gore halves that fly when it is cut.</summary>
	GoreSliceable GoreLimb(string name, Transform ragdoll, Transform goreParts, float x, float y, float size, out MeshModifier modifier)
	{
		GameObject limb = Obj(name, ragdoll, x, y);
		// Each limb's body is kinematic with no gravity, and its box is a cube of the given size.
		Add<Rigidbody>(limb, "isKinematic", true, "useGravity", false);
		Add<BoxCollider>(limb, "size", Vector3.one * size);
		SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(limb, "sharedMesh", _fleshMesh, "sharedMaterial", _flesh);
		GoreSlicedPart[] halves = new GoreSlicedPart[2];
		for (int i = 0; i < 2; i++)
		{
			// Halves are children of goreParts, not of the limb. Top gets PopForce (-2.5, 5, 0)
			// and Bottom (2.5, 5, 0), so the two halves part sideways and rise.
			GameObject half = Obj(name + (i == 0 ? "Top" : "Bottom"), goreParts);
			MeshFilter filter = half.AddComponent<MeshFilter>();
			MeshRenderer renderer = Add<MeshRenderer>(half, "sharedMaterial", _gore, "enabled", false);
			Rigidbody body = Add<Rigidbody>(half, "isKinematic", true, "useGravity", false);
			halves[i] = Add<GoreSlicedPart>(half, "_meshes", Arr(_goreMesh), "_meshFilter", filter, "_renderer", renderer, "_rigidbody", body,
				"_particlePrefab", _blood, "PopForce", new Vector3(i == 0 ? -2.5f : 2.5f, 5f, 0f));
		}
		// Bodies starts empty; GoreRagdoll fills it once all limbs exist.
		GoreSliceable sliceable = Add<GoreSliceable>(limb, "Bodies", new Rigidbody[0], "_renderer", Arr<Renderer>(skin), "SlicedParts", halves,
			"_sliceEffectPrefab", Arr(_blood));
		// The modifier holds the flesh and bone meshes, flesh first, and is returned through
		// modifier so FiletZombie can receive every limb's.
		modifier = Add<MeshModifier>(limb, "_sliceAble", sliceable, "_renderer", skin, "_meshes", Arr(_fleshMesh, _boneMesh));
		return sliceable;
	}

	/// <summary>A ragdoll of gore limbs; FiletZombie picks which are flesh and which bone.</summary>
	GameObject GoreRagdoll(string name, string[] limbs, float[] layout)
	{
		GameObject ragdoll = Obj(name, _prefabs);
		Transform goreParts = Obj("GoreParts", ragdoll.transform).transform;
		MeshModifier[] modifiers = new MeshModifier[limbs.Length];
		GoreSliceable[] parts = new GoreSliceable[limbs.Length];
		// layout holds x, y and box size for each limb, so it needs three entries per limb. Index
		// 1 is taken as the torso, so every caller lists the torso second; the torso's list comes
		// from dropping it from parts.
		for (int i = 0; i < limbs.Length; i++)
			parts[i] = GoreLimb(limbs[i], ragdoll.transform, goreParts, layout[i * 3], layout[i * 3 + 1], layout[i * 3 + 2], out modifiers[i]);
		// A cut pushes the torso, and a cut torso pushes every other limb.
		for (int i = 0; i < parts.Length; i++)
			parts[i].Bodies = i == 1 ? Array.ConvertAll(Array.FindAll(parts, p => p != parts[1]), p => p.GetComponent<Rigidbody>()) : Arr(parts[1].GetComponent<Rigidbody>());
		Add<FiletZombie>(ragdoll, "_limbs", modifiers);
		return ragdoll;
	}

	/// <summary>
	/// Head at (0, 0.85) with size 0.4, torso at (0, 0.2) with size 0.6, arms at x -0.6 and 0.6,
	/// legs at x -0.25 and 0.25 with y -0.6.
	/// </summary>
	static readonly float[] HumanLayout = { 0f, 0.85f, 0.4f, 0f, 0.2f, 0.6f, -0.6f, 0.3f, 0.35f, 0.6f, 0.3f, 0.35f, -0.25f, -0.6f, 0.4f, 0.25f, -0.6f, 0.4f };

	GameObject GoreZombie()
	{
		GameObject ragdoll = GoreRagdoll("GoreRagdoll", new[] { "mesh_Head", "mesh_Torso", "mesh_L_Arm", "mesh_R_Arm", "mesh_L_Leg", "mesh_R_Leg" }, HumanLayout);
		// Find works because GoreLimb names each limb object after its entry in the names list.
		Transform head = ragdoll.transform.Find("mesh_Head");
		GameObject hair = Obj("Hair", head, 0f, 0.2f);
		Add<BodyPart>(hair, "_meshes", Arr(Box("hair", 0.3f)), "_renderer", Add<SkinnedMeshRenderer>(hair, "sharedMaterial", _fur));
		Add<MouthAnimator>(Obj("Mouth", head, 0f, -0.1f, -0.2f), "MinX", 0f, "MaxX", 20f);
		// The gore limbs are not named as bones ('B…'), so every body is let go at launch.
		return Root<GoreZombie>("GoreZombie", ragdoll, "AllTheBodies", true, "_perfectPrefab", _perfect, "_headShotPrefab", _headShot,
			"_scorePrefab", _score, "_boneSplatPrefab", _boneSplat);
	}

	GameObject SpawnZombie()
	{
		// Same layout and torso-second order as the gore zombie, but with different object names.
		GameObject ragdoll = GoreRagdoll("SpawnZombieRagdoll", new[] { "Bip001 Head", "Bip001 Spine", "Bip001 L UpperArm", "Bip001 R UpperArm", "Bip001 L Thigh", "Bip001 R Thigh" }, HumanLayout);
		// The torso comes in three looks, each with its own sliced halves.
		Transform spine = ragdoll.transform.Find("Bip001 Spine");
		Renderer[] looks = new Renderer[3], tops = new Renderer[3], bottoms = new Renderer[3];
		for (int i = 0; i < 3; i++)
		{
			looks[i] = Add<MeshRenderer>(Obj("SpineLook" + i, spine), "sharedMaterial", _flesh, "enabled", false);
			tops[i] = Add<MeshRenderer>(Obj("SpineTop" + i, spine), "sharedMaterial", _gore, "enabled", false);
			bottoms[i] = Add<MeshRenderer>(Obj("SpineBottom" + i, spine), "sharedMaterial", _gore, "enabled", false);
		}
		// The look takes slot 0 of the spine's renderers, so the skin keeps a slot of its own and is hidden on a cut too.
		Set(spine.GetComponent<GoreSliceable>(), "_renderer", Arr(looks[0], spine.GetComponent<SkinnedMeshRenderer>()));
		// The looks line up index for index with their top and bottom halves, and a SlicedPart is
		// added to the spine here for this component.
		Add<RandomizeBodyPart>(spine.gameObject, "_renderers", looks, "_sliceable", spine.GetComponent<GoreSliceable>(),
			"_part", spine.gameObject.AddComponent<SlicedPart>(), "_slicedTopRenderers", tops, "_slicedBottomRenderers", bottoms);
		return Root<SpawnZombie>("SpawnZombie", ragdoll, "_perfectPrefab", _perfect, "_headShotPrefab", _headShot, "_scorePrefab", _score,
			"_boneSplatPrefab", _boneSplat);
	}

	// The doll's nineteen parts, by DismemberDoll's field, object name and place; the index is the
	// part's PartIndex.
	static readonly string[] DollFields = { "Head", "LeftHand", "LeftLowerArm", "LeftUpperArm", "LeftShoulder", "LeftSpine", "LeftPelvis", "LeftThigh", "LeftCalf", "LeftFoot",
		"RightHand", "RightLowerArm", "RightUpperArm", "RightShoulder", "RightSpine", "RightPelvis", "RightThigh", "RightCalf", "RightFoot" };
	/// <summary>
	/// Index i names the same part in DollNames as in DollFields: 1 to 9 are the left side and 10
	/// to 18 the right, in the same order.
	/// </summary>
	static readonly string[] DollNames = { "Bip01 Head", "Bip01 L Hand", "Bip01 L Forearm", "Bip01 L UpperArm", "Bip01 L Clavicle", "Bip01 L Spine", "Bip01 L Pelvis", "Bip01 L Thigh", "Bip01 L Calf", "Bip01 L Foot",
		"Bip01 R Hand", "Bip01 R Forearm", "Bip01 R UpperArm", "Bip01 R Clavicle", "Bip01 R Spine", "Bip01 R Pelvis", "Bip01 R Thigh", "Bip01 R Calf", "Bip01 R Foot" };
	/// <summary>
	/// DollX and DollY hold only the head and the left side, indexes 0 to 9; the right side is
	/// mirrored from them.
	/// </summary>
	static readonly float[] DollX = { 0f, -1.05f, -0.8f, -0.55f, -0.3f, -0.12f, -0.12f, -0.15f, -0.15f, -0.15f };
	static readonly float[] DollY = { 0.85f, 0.45f, 0.45f, 0.45f, 0.5f, 0.2f, -0.15f, -0.45f, -0.75f, -1f };
	// Arms and legs, from the body outwards: a cut part takes the rest of its chain with it.
	static readonly int[][] Chains = { new[] { 3, 2, 1 }, new[] { 12, 11, 10 }, new[] { 7, 8, 9 }, new[] { 16, 17, 18 } };

	/// <summary>
	/// A right-side part uses the left entry nine below it, with x negated. Part 12, the right
	/// upper arm, gets -DollX[3] = 0.55 and DollY[3] = 0.45.
	/// </summary>
	static float X(int part) { return part < 10 ? DollX[part] : -DollX[part - 9]; }
	static float Y(int part) { return part < 10 ? DollY[part] : DollY[part - 9]; }

	static int[] Rest(int part)
	{
		foreach (int[] chain in Chains)
		{
			int at = Array.IndexOf(chain, part);
			// Returns the parts after the given one in its chain: Rest(3) is [2, 1] and Rest(1) is
			// empty. A part in no chain, such as the head, also gets an empty array.
			if (at >= 0) return chain[(at + 1)..];
		}
		return new int[0];
	}

	/// <summary>A part that hides its piece's renderer, and the bodies and boxes given, when it goes.</summary>
	static DismemberLimb.Part Part(DismemberLimbStatus status, Rigidbody[] bodies, Collider[] colliders)
	{
		// Every list not given is an empty array, not null, and the renderer hidden is the status
		// object's own.
		return new DismemberLimb.Part
		{
			BodiesToTurnOff = bodies, RenderersToTurnOff = Arr(status.GetComponent<Renderer>()), CollidersToTurnOff = colliders,
			NodesToDisable = new GameObject[0], PartsToCheckIfPopped = new int[0], PartsToDisableIfPopped = new int[0],
			PoppedPartsToDisableIfPopped = new int[0], PartsToPush = new Rigidbody[0], PartStatus = status
		};
	}

	/// <summary>One part of a doll or limb: its piece, its status and its sliceable.</summary>
	DismemberSliceable DollPiece(string name, Transform parent, float x, float y, int index, int[] partsToPop, out DismemberLimb.Part part)
	{
		// The lookups below take the rigidbody, collider and renderer from the piece that Piece
		// makes.
		GameObject piece = Piece(name, parent, x, y, 0.22f, _flesh);
		DismemberLimbStatus status = Add<DismemberLimbStatus>(piece, "PartIndex", index);
		part = Part(status, Arr(piece.GetComponent<Rigidbody>()), Arr(piece.GetComponent<Collider>()));
		return Add<DismemberSliceable>(piece, "Status", status, "PartsToPop", partsToPop, "_renderer", Arr(piece.GetComponent<Renderer>()),
			"_slicedMaterial", _gore, "_slicedParts", new GoreSlicedPart[0], "_bodies", new Rigidbody[0], "_sliceEffectPrefab", Arr(_blood));
	}

	/// <summary>
	/// The piece a popped part becomes: the part and the rest of its chain, falling, each further
	/// part able to pop as a limb of its own.
	/// </summary>
	GameObject Limb(int part, GameObject[] limbs)
	{
		// chain is the part followed by the rest of its chain: Limb(3) builds [3, 2, 1], the upper
		// arm, lower arm and hand.
		int[] chain = new[] { part }.Concat(Rest(part)).ToArray();
		GameObject root = Obj("Limb " + DollNames[part], _prefabs);
		DismemberLimb.Part[] parts = new DismemberLimb.Part[chain.Length];
		DismemberSliceable[] sliceables = new DismemberSliceable[chain.Length];
		for (int i = 0; i < chain.Length; i++)
		{
			// Pieces are placed relative to the first one. For Limb(3), the lower arm goes at X(2)
			// - X(3) = -0.8 + 0.55 = -0.25. The first piece gets PartIndex -1, and the others
			// their place in the chain.
			sliceables[i] = DollPiece(DollNames[chain[i]], root.transform, X(chain[i]) - X(part), Y(chain[i]) - Y(part), i == 0 ? -1 : i, new int[0], out parts[i]);
			// Unlike doll pieces, a limb's bodies are dynamic and fall with gravity.
			sliceables[i].GetComponent<Rigidbody>().isKinematic = false;
			sliceables[i].GetComponent<Rigidbody>().useGravity = true;
			if (i > 0)
			{
				// Each later part pops into the limb built for its own doll index, while the
				// indexes below are places in this limb's chain. For a chain of three, place 1
				// disables place 2, and in its popped limb place 1; place 2 gets empty arrays from
				// Range.
				parts[i].PopPrefab = limbs[chain[i]];
				parts[i].PartsToDisableIfPopped = Range(i + 1, chain.Length);
				parts[i].PartsToCheckIfPopped = Range(i + 1, chain.Length);
				parts[i].PoppedPartsToDisableIfPopped = Range(1, chain.Length - i);
			}
		}
		// The first piece's part is both Root and the first entry of Parts, with RootPart 0.
		Add<DismemberLimb>(root, "Root", parts[0], "_rootBody", sliceables[0].GetComponent<Rigidbody>(), "RootPart", 0, "Parts", parts,
			"_sliceables", sliceables);
		return root;
	}

	static int[] Range(int from, int to)
	{
		// The range is half-open: Range(1, 3) is [1, 2], and when to is not above from the array
		// is empty.
		int[] r = new int[Math.Max(0, to - from)];
		for (int i = 0; i < r.Length; i++) r[i] = from + i;
		return r;
	}

	GameObject DismemberZombie()
	{
		return Root<DismemberZombie>("DismemberZombie", Doll(), "_perfectPrefab", _perfect, "_headShotPrefab", _headShot, "_scorePrefab", _score,
			"_boneSplatPrefab", _boneSplat);
	}

	/// <summary>A doll of nineteen parts that pop as limbs, with golden limbs and random skins.</summary>
	public GameObject Doll()
	{
		// Limbs for the ends of chains first, so each limb can hold the ones it pops.
		GameObject[] limbs = new GameObject[DollNames.Length];
		// Rest lengths 0, 1 and 2 are taken in turn. Hands, feet and the parts in no chain come
		// first, then lower arms and calves, then upper arms and thighs.
		for (int length = 0; length < 3; length++)
			for (int i = 0; i < DollNames.Length; i++)
				if (Rest(i).Length == length) limbs[i] = Limb(i, limbs);

		GameObject doll = Obj("DismemberDoll", _prefabs);
		DismemberDoll dollComponent = doll.AddComponent<DismemberDoll>();
		DismemberSliceable[] sliceables = new DismemberSliceable[DollNames.Length];
		for (int i = 0; i < DollNames.Length; i++)
		{
			int[] rest = Rest(i);
			// A doll part pops only the next part of its chain, but when popped it disables the
			// whole rest. For the left upper arm, 3, PartsToPop is [2], the disabled parts are [2,
			// 1], and its popped limb disables places [1, 2]. Set runs after these changes, so the
			// stored part carries them.
			sliceables[i] = DollPiece(DollNames[i], doll.transform, X(i), Y(i), i, rest.Length > 0 ? new[] { rest[0] } : new int[0], out DismemberLimb.Part part);
			part.PopPrefab = limbs[i];
			part.PartsToDisableIfPopped = rest;
			part.PartsToCheckIfPopped = rest;
			part.PoppedPartsToDisableIfPopped = Range(1, rest.Length + 1);
			Set(dollComponent, DollFields[i], part);
		}
		// The pelvis is made outside the tables and gets PartIndex 19, one past the nineteen table
		// parts.
		Piece("Bip01 Pelvis", doll.transform, 0f, -0.05f, 0.2f, _flesh);
		// The pelvis only hides when it goes: it has no body or box of its own to turn off.
		DismemberLimb.Part pelvis = Part(Add<DismemberLimbStatus>(doll.transform.Find("Bip01 Pelvis").gameObject, "PartIndex", 19),
			new Rigidbody[0], new Collider[0]);
		Set(dollComponent, "Pelvis", pelvis);

		// Golden limbs: one may be picked to break into bonus pieces when its part is cut.
		foreach (int at in new[] { 0, 1, 10 })
		{
			// Golden limbs go on the head, left hand and right hand (0, 1 and 10). Each gets two
			// gold pieces 0.4 apart, with renderers that start disabled.
			GameObject gold = Obj("GoldenLimb", doll.transform.Find(DollNames[at]));
			gold.AddComponent<GoldenLimb>();
			for (int i = 0; i < 2; i++)
			{
				GameObject bonus = Obj("GoldPiece" + i, gold.transform, 0f, i * 0.4f);
				Add<MeshFilter>(bonus, "sharedMesh", Box("gold", 0.2f));
				Add<MeshRenderer>(bonus, "sharedMaterial", new Material("gold"), "enabled", false);
			}
		}
		GoldenLimbs goldenLimbs = Add<GoldenLimbs>(doll, "_hitPrefab", _goldHit, "_missPrefab", _goldMiss);

		Set(dollComponent, "_sliceables", sliceables);
		Set(dollComponent, "_bipedRoot", doll);
		Set(dollComponent, "_goldenLimbs", goldenLimbs);
		// The original and new materials are both flesh; the random skins come from
		// RandomizeZombieMaterial's set, which also lists flesh first.
		Set(dollComponent, "OriginalMaterial", _flesh);
		Set(dollComponent, "NewMaterial", _flesh);
		Add<RandomizeZombieMaterial>(doll, "_sets", Sets(typeof(RandomizeZombieMaterial), "_materials", Arr(_flesh, new Material("skin1"), new Material("skin2"), new Material("skin3"))),
			"_doll", dollComponent);
		return doll;
	}

	/// <summary>One entry of a component's private MaterialSet list.</summary>
	static Array Sets(Type owner, params object[] fields)
	{
		// MaterialSet is a non-public nested type, so it is found and created by reflection;
		// passing true to CreateInstance allows a non-public constructor.
		Type set = owner.GetNestedType("MaterialSet", System.Reflection.BindingFlags.NonPublic);
		object entry = Activator.CreateInstance(set, true);
		// fields alternate name and value, so it must have an even count.
		for (int i = 0; i < fields.Length; i += 2) Set(entry, (string)fields[i], fields[i + 1]);
		Array sets = Array.CreateInstance(set, 1);
		sets.SetValue(entry, 0);
		// Returns a one-element array whose element type is MaterialSet itself.
		return sets;
	}

	GameObject Fluffy()
	{
		GameObject ragdoll = Obj("FluffyRagdoll", _prefabs);
		string[] names = { "Bip001 Head", "Bip001 Body", "Bip001 L Paw", "Bip001 R Paw", "Bip001 L Foot", "Bip001 R Foot" };
		// Again x, y and box size for each piece, in the order of names.
		float[] layout = { 0f, 0.5f, 0.4f, 0f, 0f, 0.5f, -0.4f, 0.1f, 0.2f, 0.4f, 0.1f, 0.2f, -0.2f, -0.4f, 0.2f, 0.2f, -0.4f, 0.2f };
		SkinnedMeshRenderer[] skins = new SkinnedMeshRenderer[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject piece = Obj(names[i], ragdoll.transform, layout[i * 3], layout[i * 3 + 1]);
			Add<Rigidbody>(piece, "isKinematic", true, "useGravity", false);
			Add<BoxCollider>(piece, "size", Vector3.one * layout[i * 3 + 2]);
			skins[i] = Add<SkinnedMeshRenderer>(piece, "sharedMaterial", _fur);
			piece.AddComponent<FluffySlicable>();
		}
		// GetField with only a name finds public fields, so BodyMeshes' six mesh fields must be
		// public. Two variants are built, each with its own meshes named by variant and field.
		Type meshesType = typeof(FluffyAnimal).GetNestedType("BodyMeshes", System.Reflection.BindingFlags.NonPublic);
		Array bodies = Array.CreateInstance(meshesType, 2);
		for (int b = 0; b < 2; b++)
		{
			object meshes = Activator.CreateInstance(meshesType);
			foreach (string field in new[] { "Head", "Torso", "LeftArm", "RightArm", "LeftFoot", "RightFoot" })
				meshesType.GetField(field).SetValue(meshes, Box("fluffy" + b + field, 0.3f));
			bodies.SetValue(meshes, b);
		}
		// The skins go in names order: head, body, paws, then feet.
		Add<FluffyAnimal>(ragdoll, "_head", skins[0], "_torso", skins[1], "_leftArm", skins[2], "_rightArm", skins[3], "_leftFoot", skins[4],
			"_rightFoot", skins[5], "_bodies", bodies);
		// Unlike the zombies, the fluffy root gets only a hit prefab.
		return Root<SpawnFluffyAnimal>("FluffyAnimal", ragdoll, "_hitPrefab", _animalHit);
	}

	GameObject Barrel()
	{
		GameObject barrel = Obj("Barrel", _prefabs);
		// The mesh is a box centred on the barrel's origin, 0.6 by 0.9 by 0.6, and the collider
		// starts disabled.
		Add<MeshFilter>(barrel, "sharedMesh", Box("barrel", new Vector3(0f, 0f, 0f), new Vector3(0.6f, 0.9f, 0.6f)));
		MeshRenderer renderer = barrel.AddComponent<MeshRenderer>();
		Rigidbody body = Add<Rigidbody>(barrel, "isKinematic", true);
		BoxCollider box = Add<BoxCollider>(barrel, "enabled", false);
		Add<ExplosiveBarrel>(barrel, "_body", body, "_collider", box, "_hitPrefab", _explosion);
		// The one set picks among red, green and rust for the barrel's single renderer.
		Add<RandomizeMaterial>(barrel, "_sets", Sets(typeof(RandomizeMaterial), "_materials", Arr(new Material("red"), new Material("green"), new Material("rust")),
			"_renderers", Arr<Renderer>(renderer)));
		return barrel;
	}

	GameObject PowerUp()
	{
		GameObject powerUp = Obj("PowerUp", _prefabs);
		MeshFilter filter = powerUp.AddComponent<MeshFilter>();
		MeshRenderer renderer = powerUp.AddComponent<MeshRenderer>();
		SpriteRenderer sprite = powerUp.AddComponent<SpriteRenderer>();
		Rigidbody body = Add<Rigidbody>(powerUp, "isKinematic", true);
		BoxCollider box = Add<BoxCollider>(powerUp, "size", Vector3.one * 0.6f, "enabled", false);
		// Meshes and sprites are listed in the same order, so index 0 is the saw in both and index
		// 1 the clock. Pushes range from 10 to 12.
		Add<SpawnablePowerUp>(powerUp, "_meshes", Arr(Box("saw", 0.6f), Box("clock", 0.6f)), "_meshFilter", filter, "_meshRenderer", renderer,
			"_sprites", Arr(Sprite("saw"), Sprite("clock")), "_spriteRenderer", sprite, "_body", body, "_collider", box,
			"_minPush", 10f, "_maxPush", 12f, "_hitPrefab", _powerUpHit);
		return powerUp;
	}
}
