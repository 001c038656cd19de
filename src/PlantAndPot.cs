/*
 * Runs one potted plant in the room: rebuilds it from its save record, advances growth from
 * elapsed time and light, decides rewards and status warnings, and places its status button and
 * view camera. LoadObj spawns the plant model, applies the pot settings and catches up on growth.
 * UpdateGrowth then advances progress, regenerates the mesh at the new growth time and invalidates
 * the cached top point when the plant gets taller. CheckPrize and CollectPrize gate progress: a
 * finished stage holds a prize until it is collected, and then growth waits or advances by itself.
 * Enabled instances register in a static list used for lookup, light recalculation and early-game
 * speedups.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlantAndPot : Placeable
{
	public PlantAndPotData plantAndPotData;
	public Plant plant;
	public Pot pot;
	public RandomAudioClip wateringSounds;
	public PlantTag plantTag;
	public GameObject plantTagPF;

	public bool scanned = false;
	public bool prizeAvailable = false;

	public int rareTraitCount = 0;
	public int prizeLeaves = 0;
	public int prizeBlossoms = 0;
	public RenderTexture scanTexture = null;
	public string scanSeedString = null;
	public List<RareTrait.traits> rareTraits = null;

	private Color prevTint = Color.white;
	/// <summary>
	/// Cached top of the plant; zero means it has not been computed yet.
	/// </summary>
	private Vector3 _highestPoint = Vector3.zero;
	/// <summary>
	/// Cached stage count; -1 means it has not yet been read from the prize table.
	/// </summary>
	private int _growthStages = -1;

	/// <summary>
	/// Registry of enabled instances, kept by OnEnable and OnDisable; its count drives the
	/// early-game growth multipliers and film-mode behaviour.
	/// </summary>
	private static List<PlantAndPot> allPlantsAndPots = new List<PlantAndPot>();
	public static int test = 0;
	/// <summary>
	/// Fractions along each main stem that HighestPoint samples; only those not past the current
	/// growth time are used.
	/// </summary>
	private static List<float> checkTimes = new List<float> { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };

	private float lastG;

	/// <summary>
	/// Watering pitch shared by all plants, stepped up by each BumpGrowthStage call that plays a
	/// sound.
	/// </summary>
	public static float waterDropPitch = 1f;
	public static float waterDropMaxPitch = 1.4f;
	public static float waterDropPitchDelta = 0.05f;

	/// <summary>
	/// Cached status button position; zero means it must be recomputed.
	/// </summary>
	private Vector3 _statusButtonPosition = Vector3.zero;

	public static List<PlantAndPot> AllPlantAndPots()
	{
		return allPlantsAndPots;
	}

	public static void ResetAllStatusButtonPositions()
	{
		foreach (PlantAndPot plantAndPot in AllPlantAndPots())
		{
			plantAndPot._statusButtonPosition = Vector3.zero;
		}
	}

	public static PlantAndPot Find(int id)
	{
		return AllPlantAndPots().FirstOrDefault((c) => c.objId == id);
	}

	/// <summary>
	/// Re-detects the light amount for every registered plant; each call also clears the shared
	/// status button caches.
	/// </summary>
	public static void RecalculateLight()
	{
		foreach (PlantAndPot plantAndPot in AllPlantAndPots())
		{
			plantAndPot.DetectAndSetLightAmount(plantAndPot.furniture);
		}
	}

	/// <summary>
	/// While focused, keeps the view camera framed on the plant's current height, then refreshes
	/// the placement tint.
	/// </summary>
	public override void FocusableUpdate()
	{
		if (FocusController.viewFocus == this)
		{
			PositionViewCamera();
		}

		base.FocusableUpdate();

		UpdateVisuals();
	}

	/// <summary>
	/// Sets a pending prize once stage progress reaches 1, unless a prize is already pending or was
	/// already given. Stages below GrowthStageCount award leaves from the table; later stages award
	/// blossoms by type, with 100 for types not listed.
	/// </summary>
	public void CheckPrize()
	{
		if (plantAndPotData.growthStagePrizeGiven ||
			prizeAvailable)
		{
			return;
		}

		if (plantAndPotData.growthStageProgress >= 1 &&
			plantAndPotData.growthStagePrizeGiven == false)
		{
			prizeAvailable = true;

			int growthStage = plantAndPotData.growthStage;

			if (growthStage < GrowthStageCount())
			{
				prizeBlossoms = 0;
				// e.g. Vine at stage 2 gets {4,3,2}[2] = 2 leaves.
				prizeLeaves = GrowthStagePrize.LeafPrizesForPlantType(plantAndPotData.plantType)[growthStage];
			}
			else
			{
				prizeLeaves = 0;

				switch (plantAndPotData.plantType)
				{
					case Plant.PlantType.Starter:
					case Plant.PlantType.Forest:
						prizeBlossoms = 1;
						break;
					case Plant.PlantType.Prairie:
					case Plant.PlantType.Vine:
						prizeBlossoms = 2;
						break;
					case Plant.PlantType.Cactus:
					case Plant.PlantType.Night:
					case Plant.PlantType.Giant:
					case Plant.PlantType.Arctic:
					case Plant.PlantType.Mushroom:
					case Plant.PlantType.Fern:
					case Plant.PlantType.Succulent:
						prizeBlossoms = 3;
						break;
					default:
						prizeBlossoms = 100;
						break;
				}
			}
		}
	}

	public override void SaveObj()
	{
		SaveLoad.gameState.plantData.Add(plantAndPotData);
	}

	/// <summary>
	/// Spawns a new plant-and-pot prefab and fills it from the save record.
	/// </summary>
	public static PlantAndPot Load(SaveData data)
	{
		GameObject plantAndPotObject = GameObject.Instantiate(PrefabHelper.prefabHelper.plantAndPotPrefab);

		PlantAndPot plantAndPot = plantAndPotObject.GetComponent<PlantAndPot>();

		plantAndPot.LoadObj(data);

		return plantAndPot;
	}

	/// <summary>
	/// Order matters: the seed is set before the traits are built and Generate runs, so the mesh
	/// matches the save. The prize is checked before growth catches up, so a finished stage stops
	/// there.
	/// </summary>
	public override void LoadObj(SaveData data)
	{
		base.LoadObj(data);

		plantAndPotData = data as PlantAndPotData;

		plant = Instantiate(PrefabHelper.prefabHelper.PrefabForPlant(plantAndPotData)).GetComponent<Plant>();
		plant.transform.parent = transform;

		plant.seed = plantAndPotData.plantSeed;
		plant.CreatePrimaryTraitDictionary();

		// Only placed plants that are not previews and not in the inventory claim their anchor.
		if (!plantAndPotData.preview &&
			furniture != null &&
			furnitureAnchor != null &&
			!plantAndPotData.inInventory)
		{
			furnitureAnchor.SetOccupied(this);
		}

		if (plantAndPotData.pickedUp &&
			data.preview == false)
		{
			PickUp();
		}

		// Offline time since the last growth check, scaled by PDTime.timeScale; e.g. 90 real
		// minutes at scale 2 gives 180.
		double minutesSinceLastCheck = (DateTime.Now - plantAndPotData.growthStageLastCheckTime).TotalMinutes * PDTime.timeScale;

		CheckPrize();
		UpdateGrowth(minutesSinceLastCheck);

		plant.Generate(GetGrowthTime(plantAndPotData.growthStage, (float) plantAndPotData.growthStageProgress), GetBlossomTime());

		pot.SetPotColor(plantAndPotData.potColor);
		pot.SetPotScaleMod(plantAndPotData.potScaleMod);

		// The plant is seated after the pot scale is applied, because scaling moves the pot's
		// plant base.
		plant.transform.position = pot.plantBase.transform.position + plant.raisePlantInPotBy;
		pot.SetPotStyle(plantAndPotData.potStyle);

		pot.transform.eulerAngles = new Vector3(0, plantAndPotData.potRotation, 0);
		plant.transform.eulerAngles = new Vector3(0, plantAndPotData.potRotation, 0);

		UpdateVisuals(true);

		// Scanned state is looked up by seed, so any plant with the same seed counts as scanned.
		scanned = SaveLoad.gameState.generalData.plantSeedsScanned.Contains(plantAndPotData.plantSeed);

		if (data.preview == false)
		{
			if (scanned)
			{
				PrepScanInfo();
			}
			// The tag UI lives on the HUD canvas and starts hidden; ActivateTag toggles it.
			plantTag = GameObject.Instantiate(plantTagPF).GetComponent<PlantTag>();
			plantTag.transform.SetParent(HUD.hUD.canvas.transform, false);
			plantTag.plantAndPot = this;
			plantTag.UpdateText();
			plantTag.gameObject.SetActive(false);
		}
		else
		{
			// Previews rebuild scan info only when no rare trait count has been stored yet.
			if (scanned &&
				plantAndPotData.data.ContainsKey("rareTraitCount") == false)
			{
				PrepScanInfo();
			}
		}
	}

	/// <summary>
	/// Early exits leave progress and the last check time untouched. When a stage is finished, this
	/// first settles the prize. If no prize is pending, mushrooms and plants on a Tub with
	/// visualBoolZero advance a stage silently, and others wait.
	/// </summary>
	public void UpdateGrowth(double minutesPassed)
	{
		if (CanGrow() == false)
		{
			return;
		}

		if (plantAndPotData.growthStageProgress >= 1 &&
			PlaceableView.useGrowthTimeDebug == false)
		{
			CheckPrize();
			
			if (prizeAvailable)
			{
				return;
			}
			else
			{
				if (plantAndPotData.plantType == Plant.PlantType.Mushroom ||
					(furniture != null && furniture.furnitureData.subType == "Tub" && furniture.furnitureData.visualBoolZero))
				{
					BumpGrowthStage(false);
				}
				else
				{
					return;
				}
			}
		}

		// Progress is a 0–1 fraction of the stage: effective minutes divided by the stage
		// duration. e.g. 30 effective minutes on a 120-minute stage adds 0.25.
		double progressGained = GetMinutesPastForLightAmount(minutesPassed) / plant.GrowthStageDurationMinutes();

		// some plants grow faster
		if (objId == 3 && plantAndPotData.growthStage < 1)
		{
			// Object 3 in its first stage grows only while it is viewed, at four times the normal
			// rate.
			if (FocusController.viewPlantAndPot == this)
			{
				progressGained *= 4.0;
			}
			else
			{
				progressGained *= 0.0;
			}
		}
		else
		{
			// faster growth is your first plant to make the game easier
			if (AllPlantAndPots().Count() < 3)
			{
				// With fewer than three registered plants, growth runs at 1.75x; with exactly
				// three it runs at 1.35x; more plants get no boost.
				progressGained *= 1.75;
			}
			else if (AllPlantAndPots().Count() < 4)
			{
				progressGained *= 1.35f;
			}
		}

		
		// Clamped so progress never exceeds a full stage.
		plantAndPotData.growthStageProgress = (plantAndPotData.growthStageProgress + progressGained).DoubleClamp01();
		plantAndPotData.growthStageLastCheckTime = DateTime.Now;

		float newTime = GetGrowthTime(plantAndPotData.growthStage, (float) plantAndPotData.growthStageProgress);
		// Compared with the plant's previous growth time to decide whether the cached top must be
		// recomputed.
		bool taller = newTime > plant.growthTime;

		test = 0;
		plant.Generate(newTime, GetBlossomTime(), false);

		// highest point may have changed, recalculate when needed
		if (taller)
		{
			HighestPoint(true);
		}

		// While the plant is still growing its scan image is stale, except for the plant shown in
		// the info view.
		if (IsGrowing() &&
			PlantInfoView.plantInfoView.infoPlantAndPot != this)
		{
			ClearScanTexture();
		}
	}

	/// <summary>
	/// The tint is pushed to the materials only when it differs from the last applied value.
	/// </summary>
	public void UpdateVisuals(bool forcePlantUpdate = false)
	{
		if (!plantAndPotData.preview)
		{
			Color curTint = PlacementPosition();

			if (prevTint != curTint)
			{
				plant.SetMaterialsPlacementTint(curTint);
				pot.SetMaterialsPlacementTint(curTint);
				prevTint = curTint;
			}
		}
	}

	public void PositionViewCamera()
	{
		// The camera aims at half the plant's height and zooms with it; e.g. a height of 2 gives a
		// size of 0.6*2+0.75 = 1.95.
		Vector3 wantedPosition = Vector3.up * CurrentHeight() * 0.5f;

		viewCamera.transform.position = transform.position - Vector3.forward * Constants.ROOM_VIEW_FORWARD + wantedPosition;
		viewCamera.transform.eulerAngles = new Vector3(viewCamera.transform.eulerAngles.x, viewCamera.transform.eulerAngles.y, 0);
		viewCamera.orthographicSize = CurrentHeight() * 0.6f + 0.75f;
	}

	/// <summary>
	/// Maps stage progress to a 0–1 animation value that completes within about two scaled seconds
	/// of stage time (three in film mode with one plant), eased by squaring. e.g. at timeScale 1 on
	/// a 60-minute stage the target is 1/30 minute, so progress 0.00025 gives 0.45, which squares
	/// to about 0.2.
	/// </summary>
	private float GetGrowthAnimationTime(float progress)
	{
		float wantedSecondsForAnimation = 2.0f * PDTime.timeScale;

		if (CheatManager.filmMode &&
			AllPlantAndPots().Count() < 2)
		{
			wantedSecondsForAnimation = 3.0f * PDTime.timeScale;
		}

		float wantedMinutesForAnimation = Mathf.Clamp(wantedSecondsForAnimation / 60f, 0, plant.GrowthStageDurationMinutes());

		return Mathf.Pow(Mathf.Clamp01(progress * plant.GrowthStageDurationMinutes() / wantedMinutesForAnimation), 2);
	}

	/// <summary>
	/// Gives overall growth from 0.3 to 1 across all stages as (stage − 1 + animation) / stage
	/// count. e.g. stage 2 of 3, half animated, gives 1.5/3 = 0.5, which lerps to 0.65. Stage 0
	/// sits at 0.3.
	/// </summary>
	private float GetGrowthTime(int growthstage, float progress)
	{
		if (FocusController.viewFocus == this &&
			PlaceableView.useGrowthTimeDebug)
		{
			return PlaceableView.growthTimeDebug;
		}

		float growTimeInGrowthStage = GetGrowthAnimationTime(progress);

		// no growth animation for first growth stage
		if (plantAndPotData.growthStage == 0)
		{
			growTimeInGrowthStage = 1;
		}

		float overallGrowth = (growthstage - 1 + growTimeInGrowthStage) / GrowthStageCount();

		return Mathf.Lerp(0.3f, 1, Mathf.Clamp01(overallGrowth));
	}

	/// <summary>
	/// Blossoms stay closed until the stage after the last leaf stage, animate during that stage
	/// and stay open afterwards. e.g. Starter has 2 leaf stages: closed through stage 2, opening at
	/// stage 3, fully open from stage 4.
	/// </summary>
	private float GetBlossomTime()
	{
		if (CheatManager.filmMode)
		{
			if (plantAndPotData.growthStage == 1)
			{
				return GetGrowthAnimationTime((float) plantAndPotData.growthStageProgress);
			}
			else if (plantAndPotData.growthStage == 0)
			{
				return 0.0f;
			}
			else
			{
				return 1.0f;
			}
		}

		if (plantAndPotData.growthStage == GrowthStageCount() + 1)
		{
			return GetGrowthAnimationTime((float) plantAndPotData.growthStageProgress);
		}
		else if (plantAndPotData.growthStage > GrowthStageCount() + 1)
		{
			return 1.0f;
		}
		else
		{
			return 0.0f;
		}
	}

	// samples points along the main stems to find the highest one
	public Vector3 HighestPoint(bool force = false)
	{
		// Returns the cache unless forced or empty. Only the sampled height is kept; x and z come
		// from the plant's own position.
		if (!force &&
			_highestPoint.sqrMagnitude > 0)
		{
			return _highestPoint;
		}

		// Starts far below so any sampled point wins; with no samples the cached height becomes
		// -100.
		Vector3 highestPoint = Vector3.one * -100;

		float curTime = GetGrowthTime(plantAndPotData.growthStage, (float) plantAndPotData.growthStageProgress);

		foreach (Stem stem in plant.mainStems)
		{
			foreach (float checkTime in checkTimes)
			{
				// e.g. a growth time of 0.65 samples 0, 0.2, 0.4 and 0.6.
				if (checkTime <= curTime)
				{
					Vector3 point = stem.bezierSpline.GetPoint(checkTime);

					if (point.y > highestPoint.y)
					{
						highestPoint = point;
					}
				}
			}
		}

		Vector3 offset = new Vector3(0, highestPoint.y - transform.position.y, 0);
		_highestPoint = transform.position + offset;
		return _highestPoint;
	}

	private float CurrentHeight()
	{
		return (HighestPoint() - transform.position).y;
	}

	/// <summary>
	/// Converts real minutes to growth minutes by light fit: full rate when ideal, half when
	/// tolerable, none otherwise. e.g. 60 minutes in tolerable light counts as 30.
	/// </summary>
	public double GetMinutesPastForLightAmount(double realMinutesPassed)
	{
		switch (LightSatisfaction(plantAndPotData.lightAmount))
		{
			case 1:
				return realMinutesPassed;
			case 0:
				return realMinutesPassed * 0.5;
			case -1:
			default:
				return 0;
		}
	}

	/// <summary>
	/// Film mode forces a single stage; otherwise the table length is cached on the first call.
	/// </summary>
	public int GrowthStageCount()
	{
		if (CheatManager.filmMode)
		{
			return 1;
		}

		if (_growthStages == -1)
		{
			_growthStages = GrowthStagePrize.LeafPrizesForPlantType(plantAndPotData.plantType).Count;
		}
		return _growthStages;
	}

	/// <summary>
	/// Checks in priority order and returns the first match: pending prize, pot size, cold,
	/// dryness, Arctic warmth, light, watering, then happy. noShow hides the button on cramped
	/// anchors; in film mode it hides it instead whenever several plants exist or the plant has
	/// left stage 0.
	/// </summary>
	public override Focusable.status GetStatus(out string text, out bool noShow)
	{
		noShow = furnitureAnchor != null && furnitureAnchor.cramped;

		if (CheatManager.filmMode)
		{
			noShow = AllPlantAndPots().Count() > 1 || plantAndPotData.growthStage > 0;
		}

		if (prizeAvailable)
		{
			if (prizeLeaves > 0)
			{
				// Counts above one get an x label, e.g. x4; a single item shows no label.
				text = prizeLeaves > 1 ? "x" + prizeLeaves : "";
				return Focusable.status.leafPrize;
			}
			else
			{
				text = prizeBlossoms > 1 ? "x" + prizeBlossoms : "";
				return Focusable.status.blossomPrize;
			}
		}

		if (!PotSizeGood())
		{
			text = "Needs a bigger pot.";
			return Focusable.status.warning;
		}

		if (TooCold())
		{
			text = "Too cold!";
			return Focusable.status.warning;
		}

		if (TooDry())
		{
			text = "Air is too dry!";
			return Focusable.status.warning;
		}

		if (plantAndPotData.plantType == Plant.PlantType.Arctic &&
			plantAndPotData.growthStage < GrowthStageCount())
		{
			if (furnitureAnchor == null ||
				!furnitureAnchor.isCold)
			{
				text = "Too warm!";
				return Focusable.status.warning;
			}
		}

		if (LightSatisfaction(plantAndPotData.lightAmount) < 0)
		{
			if (plantAndPotData.plantType == Plant.PlantType.Night)
			{
				text = "Too much light.";
			}
			else
			{
				// For plants other than night plants, a poor fit in dim or no light means too
				// little light; otherwise it means too much.
				if (plantAndPotData.lightAmount == LightSource.LightAmount.dim ||
					plantAndPotData.lightAmount == LightSource.LightAmount.none)
				{
					text = "Not enough light.";
				}
				else
				{
					text = "Too much light.";
				}
			}

			return Focusable.status.warning;
		}

		if (NeedsWatering())
		{
			text = "Water it to grow!";
			return Focusable.status.water;
		}

		text = "Happy & growing.";
		return Focusable.status.growing;
	}

	private bool TooCold()
	{
		return furnitureAnchor != null && furnitureAnchor.isCold && plantAndPotData.plantType != Plant.PlantType.Arctic;
	}

	/// <summary>
	/// Mushrooms placed on furniture need room 1 with the shower running.
	/// </summary>
	private bool TooDry()
	{
		return (plantAndPotData.plantType == Plant.PlantType.Mushroom &&
				furniture != null && 
				(plantAndPotData.roomID != 1 ||
				!Shower.showerOn));
	}

	/// <summary>
	/// Returns 1 for ideal light, 0 for tolerable light and -1 for light that stops growth. Night
	/// plants want darkness; forest, vine and mushroom take any light; unlisted types always return
	/// 0.
	/// </summary>
	public int LightSatisfaction(LightSource.LightAmount lightAmount)
	{
		switch (plantAndPotData.plantType)
		{
			case Plant.PlantType.Starter:
			case Plant.PlantType.Cactus:
			case Plant.PlantType.Giant:
				if (lightAmount == LightSource.LightAmount.high)
				{
					return 1;
				}
				else if (lightAmount == LightSource.LightAmount.dim)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			case Plant.PlantType.Prairie:
			case Plant.PlantType.Succulent:
				if (lightAmount == LightSource.LightAmount.high)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			case Plant.PlantType.Night:
				if (lightAmount == LightSource.LightAmount.none)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			case Plant.PlantType.Forest:
			case Plant.PlantType.Vine:
			case Plant.PlantType.Mushroom:
				return 1;
			default:
				return 0;
		}
	}

	/// <summary>
	/// True when a stage is finished, no prize is waiting and nothing blocks growth.
	/// </summary>
	public bool NeedsWatering()
	{
		return CanGrow() &&
				plantAndPotData.growthStageProgress >= 1 &&
				prizeAvailable == false;
	}

	/// <summary>
	/// Stages 0 and 1 fit any pot. From stage 2, widely spread secondary stems need a wide enough
	/// pot, and the stem length at the start of the next stage sets the minimum scale: under 0.35
	/// needs 0, under 0.7 needs 1, otherwise 2. e.g. stemLength 0.8 at growth time 0.5 gives 0.4,
	/// which needs scale 1.
	/// </summary>
	public bool PotSizeGood()
	{
		if (plantAndPotData.growthStage < 2)
		{
			return true;
		}

		if (plant.mainStems.Count > 1 &&
			(float) plant.primaryTraits["secondaryStemsPlacementRadiusMax"] > 0.32f * Pot.potScales[plantAndPotData.potScaleMod])
		{
			return false;
		}

		float stemHeight =  (float) plant.primaryTraits["stemLength"] * Mathf.Clamp01(GetGrowthTime(plantAndPotData.growthStage + 1, 0));
		int scaleMod = stemHeight < 0.35f ? 0 : (stemHeight < 0.70f ? 1 : 2);
		return plantAndPotData.potScaleMod >= scaleMod;
	}

	/// <summary>
	/// Blocks growth while the plant or its furniture is picked up, or when there is a pot size,
	/// cold, dryness or light problem.
	/// </summary>
	public bool CanGrow()
	{
		if (this.PickedUpOrFurnPickedUp())
		{
			return false;
		}

		if (!PotSizeGood())
		{
			return false;
		}

		if (TooCold())
		{
			return false;
		}

		if (TooDry())
		{
			return false;
		}

		if (LightSatisfaction(plantAndPotData.lightAmount) < 0)
		{
			return false;
		}

		return true;
	}

	public bool IsGrowing()
	{
		return plantAndPotData.growthStageProgress < 1;
	}

	/// <summary>
	/// Registers without duplicates, so Find and the shared counts see only enabled plants.
	/// </summary>
	protected override void OnEnable()
	{
		if (allPlantsAndPots.Contains(this) == false)
		{
			allPlantsAndPots.Add(this);
		}

		base.OnEnable();
	}

	protected override void OnDisable()
	{
		if (allPlantsAndPots.Contains(this))
		{
			allPlantsAndPots.Remove(this);
		}

		base.OnDisable();
	}

	/// <summary>
	/// Hidden while the plant or its furniture is carried, or while its task furniture is busy.
	/// </summary>
	public override bool HideStatus()
	{
		return
			placeableData.pickedUp ||
			(furniture != null && 
			 (furniture.furnitureData.pickedUp ||
			 (furniture is TaskFurniture && (furniture as TaskFurniture).TaskInProgressOrAwaitingConfirmation())));
	}

	public override Vector3 StatusButtonPosition() => CalculateStatusButtonPosition();
	public Vector3 CalculateStatusButtonPosition(bool force = false)
	{
		// Cached until ResetAllStatusButtonPositions sets it back to zero.
		if (!force &&
			_statusButtonPosition.sqrMagnitude > 0.0000001f)
		{
			return _statusButtonPosition;
		}

		_statusButtonPosition = HighestPoint() + Vector3.up;
		Vector3 lowStatusButtonPosition = transform.position + Vector3.up * 0.75f;

		bool interfering = false;

		foreach (Placeable placeable in Placeable.AllPlaceables())
		{
			if (placeable == this)
			{
				continue;
			}

			if (placeable.PickedUpOrFurnPickedUp())
			{
				continue;
			}

			// Only placeables at or above the plant can overlap the raised button.
			if (placeable.transform.position.y < transform.position.y)
			{
				continue;
			}

			bool thisInterferes = StatusButtonTooCloseTo(_statusButtonPosition, placeable.transform.position);

			if (thisInterferes)
			{
				interfering = true;
				break;
			}
		}

		if (!interfering)
		{
			if (TodoList.todoList != null)
			{
				bool thisInterferes = StatusButtonTooCloseTo(_statusButtonPosition, TodoList.todoList.transform.position);

				if (thisInterferes)
				{
					interfering = true;
				}
			}
		}

		if (!interfering)
		{
			// Tests against the point on the camera's top edge straight above, so a button within
			// 1.5 of the top edge is lowered.
			bool thisInterferes = StatusButtonTooCloseTo(_statusButtonPosition, new Vector3(_statusButtonPosition.x, FocusController.focusController.roomCamTopLeft.y, _statusButtonPosition.z));

			if (thisInterferes)
			{
				interfering = true;
			}
		}

		if (interfering)
		{
			_statusButtonPosition = lowStatusButtonPosition;
		}

		return _statusButtonPosition;
	}

	public bool StatusButtonTooCloseTo(Vector3 currentPosition, Vector3 otherPosition)
	{
		Vector3 diff = currentPosition - otherPosition;
		// Overlap box: under 0.25 apart horizontally and under 1.5 apart vertically.
		return Mathf.Abs(diff.x) < 0.25f && Math.Abs(diff.y) < 1.5f;
	}

	/// <summary>
	/// This setter and the pot scale and style setters save at once; all four pot setters discard
	/// the cached scan image because the look has changed.
	/// </summary>
	public void SetPotColor(int id)
	{
		plantAndPotData.potColor = id;

		SaveLoad.Save();
		pot.SetPotColor(plantAndPotData.potColor);
		ClearScanTexture();
	}

	public void SetPotScaleMod(int scale)
	{
		plantAndPotData.potScaleMod = scale;

		SaveLoad.Save();
		// A new pot scale changes the height and the base position, so the caches reset and the
		// plant is reseated.
		ResetCameraAndStatusButtonVariables();
		pot.SetPotScaleMod(plantAndPotData.potScaleMod);
		plant.transform.position = pot.plantBase.transform.position + plant.raisePlantInPotBy;
		ClearScanTexture();
	}

	public void SetName(string newName)
	{
		plantAndPotData.name = newName;
		plantTag.UpdateText();
		SaveLoad.Save();
	}

	/// <summary>
	/// The pot and the plant share one yaw.
	/// </summary>
	public void SetPotRotation(float angle)
	{
		plantAndPotData.potRotation = angle;
		pot.transform.eulerAngles = new Vector3(0, plantAndPotData.potRotation, 0);
		plant.transform.eulerAngles = new Vector3(0, plantAndPotData.potRotation, 0);
		ClearScanTexture();
	}

	public void SetPotStyle(Pot.PotStyles potStyle)
	{
		plantAndPotData.potStyle = potStyle;

		SaveLoad.Save();
		pot.SetPotStyle(plantAndPotData.potStyle);
		ClearScanTexture();
	}

	private void ClearScanTexture()
	{
		if (scanTexture != null)
		{
			Destroy(scanTexture);
		}
	}

	/// <summary>
	/// Starts the next stage at zero progress and clears the prize-given flag so CheckPrize can
	/// award again. When a sound plays, the pitch rises by 0.05 and returns to 1 once it reaches
	/// 1.4.
	/// </summary>
	public void BumpGrowthStage(bool playSound = true)
	{
		plantAndPotData.growthStage++;
		plantAndPotData.growthStageLastCheckTime = DateTime.Now;
		plantAndPotData.growthStageProgress = 0;
		plantAndPotData.growthStagePrizeGiven = false;

		if (playSound)
		{
			wateringSounds.PlayAtPitch(waterDropPitch);

			waterDropPitch += waterDropPitchDelta;

			if (waterDropPitch >= waterDropMaxPitch)
			{
				waterDropPitch = 1f;
			}
		}

		ResetCameraAndStatusButtonVariables();
	}

	/// <summary>
	/// Hands out and clears the pending prize; the given flag stops CheckPrize from refilling it
	/// until the next stage.
	/// </summary>
	public void CollectPrize(out int leaves, out int blossoms)
	{
		leaves = prizeLeaves;
		blossoms = prizeBlossoms;

		plantAndPotData.growthStagePrizeGiven = true;
		prizeLeaves = 0;
		prizeBlossoms = 0;
		prizeAvailable = false;
	}

	/// <summary>
	/// Sweeps a sphere of radius 0.25 for 200 units along the forward axis, centred on the plant's
	/// depth, and keeps the strongest light source hit, by enum order. No hits means none.
	/// </summary>
	public void DetectAndSetLightAmount(Furniture curFurniture)
	{
		float length = 200;

		RaycastHit[] results = Physics.SphereCastAll(new Ray(transform.position - Vector3.forward * length * 0.5f, Vector3.forward), 0.25f, length, Constants.LIGHT_LAYERMASK);

		LightSource.LightAmount maxLight = LightSource.LightAmount.none;

		foreach (RaycastHit hit in results)
		{
			LightSource source = hit.collider.gameObject.GetComponent<LightSource>();

			if (source.lightAmount > maxLight)
			{
				maxLight = source.lightAmount;
			}
		}

		plantAndPotData.lightAmount = maxLight;
		ResetCameraAndStatusButtonVariables();
	}

	/// <summary>
	/// Gives the plant a new seed and jumps it to full bloom: the stage after the last leaf stage
	/// with progress 1, generated at full growth and full blossom.
	/// </summary>
	public void Reroll()
	{
		plant.Reseed();

		plantAndPotData.plantSeed = plant.seed;
		plantAndPotData.growthStage = GrowthStageCount() + 1;
		plantAndPotData.growthStageProgress = 1;

		plant.Generate(1, 1, true);
		ResetCameraAndStatusButtonVariables();
	}

	/// <summary>
	/// Light is re-detected at the new spot; in film mode, setting a plant down while other plants
	/// are present advances a stage.
	/// </summary>
	public override void SetDown()
	{
		base.SetDown();
		DetectAndSetLightAmount(furniture);

		if (CheatManager.filmMode &&
			AllPlantAndPots().Count() > 1)
		{
			BumpGrowthStage();
		}
	}

	public override void PickUp()
	{
		base.PickUp();
	}

	/// <summary>
	/// Clears the status button caches for all plants and this plant's cached top, so both are
	/// recomputed on next use.
	/// </summary>
	public void ResetCameraAndStatusButtonVariables()
	{
		ResetAllStatusButtonPositions();
		_highestPoint = Vector3.zero;
	}

	/// <summary>
	/// Records the seed as scanned, builds the scan info, refreshes the tag and, if focused, the
	/// view, then saves.
	/// </summary>
	public void Scan()
	{
		SaveLoad.gameState.generalData.AddScannedPlant(plantAndPotData.plantSeed);

		scanned = true;
		PrepScanInfo();

		plantTag.UpdateText();
		

		if (FocusController.viewFocus == this)
		{
			FocusController.ChangeViewToFocusOn(this);
		}

		SaveLoad.Save();
	}

	/// <summary>
	/// Passes the seed string through H.NumCaesar with the type as the argument; DecodeSeed passes
	/// the negated type.
	/// </summary>
	public static string EncodeSeed(int plantType, string seed)
	{
	    return H.NumCaesar(seed, plantType);
	}

	public static string DecodeSeed(int plantType, string seed)
	{
	    return H.NumCaesar(seed, -plantType);
	}

	/// <summary>
	/// Builds the display code from the two-digit type plus the encoded five-digit seed, with a
	/// space after the third character, and lists the rare traits the plant has. The stored
	/// rareTraitCount is written only once, so later scans keep the first value.
	/// </summary>
	private void PrepScanInfo()
	{
		scanSeedString = ((int) plantAndPotData.plantType).ToString("D2") + EncodeSeed((int) plantAndPotData.plantType, plantAndPotData.plantSeed.ToString("D5"));
		scanSeedString = scanSeedString.Insert(3, " ");

		rareTraits = new List<RareTrait.traits>();
		foreach (RareTrait.traits trait in Enum.GetValues(typeof(RareTrait.traits)))
		{
			if (RareTrait.CheckRareTrait(trait, plant))
			{
				rareTraits.Add(trait);
			}
		}

		if (plantAndPotData.data.ContainsKey("rareTraitCount") == false)
		{
			plantAndPotData.data["rareTraitCount"] = rareTraits.Count.ToString();
		}

		rareTraitCount = rareTraits.Count;
	}

	/// <summary>
	/// Replaces the list: the first entry is the custom name or the subtype name, and the second is
	/// the subtype name, or empty when the plant is unnamed. A rare trait count appends a
	/// TextMeshPro sprite badge to the first entry.
	/// </summary>
	public void GetName(ref List<string> names, bool includeTraits = true)
	{
		names.Clear();

		if (plantAndPotData.name.Length < 1)
		{
			names = new List<string>() { Plant.NameFromSubtype(plantAndPotData.subType), "" };
		}
		else
		{
			names = new List<string>() { plantAndPotData.name, Plant.NameFromSubtype(plantAndPotData.subType) };
		}

		if (rareTraitCount > 0 &&
			includeTraits)
		{
			names[0] += "  <sprite=2><size=13>x</size>" + rareTraitCount;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, _highestPoint);
		Gizmos.DrawSphere(_highestPoint, 0.5f);
	}

	/// <summary>
	/// The tag lives on the HUD canvas, not under this object, so it is destroyed explicitly.
	/// </summary>
	void OnDestroy()
	{
		if (plantTag != null) Destroy(plantTag.gameObject);
	}

	public void ActivateTag(bool val)
	{
		plantTag.gameObject.SetActive(val);
	}


}
