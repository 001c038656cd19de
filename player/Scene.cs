// The scene and prefabs the editor would hold, built in code from the game's own classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole playable scene in code. It creates the systems, the prefabs under an inactive
/// holder, the views and HUD from text specs, and two rooms. It then fills empty fields, generates
/// anchors and wires UI events.
/// </summary>
public static class Scene
{
	/// <summary>
	/// All type names in the specs below are looked up in this assembly.
	/// </summary>
	public static readonly Assembly game = typeof(SaveLoad).Assembly;
	/// <summary>
	/// Parent of the file-sample objects, which Player lists as the "samples" part.
	/// </summary>
	public static GameObject samples;
	/// <summary>
	/// Kept inactive, so prefabs built under it are not live in the scene.
	/// </summary>
	static GameObject holder;
	/// <summary>
	/// Counts up across every trait built. It is not reset by Build.
	/// </summary>
	static int order;
	// Game parts the inspector gives as blanks, and parts that need another beside them.
	static readonly Type[] blanks = { typeof(RandomAudioClip), typeof(StateCountUI), typeof(SnapshotCamera), typeof(UIBook) };
	/// <summary>
	/// Part adds the companion before the requested component. For example, every Canvas gets a
	/// GraphicRaycaster and every GlowingButton an Image.
	/// </summary>
	static readonly Dictionary<Type, Type> companions = new Dictionary<Type, Type>
	{
		[typeof(Canvas)] = typeof(GraphicRaycaster), [typeof(SnapshotCamera)] = typeof(Camera),
		[typeof(MirrorReflection)] = typeof(Camera), [typeof(GlowingButton)] = typeof(Image),
	};

	// PrefabHelper field, class, subtype, and for furniture: h floor or v wall, plant anchors; then an extra part.
	static readonly string[] prefabs =
	{
		"cardboardBoxPrefab Furniture CardboardBox h 2", "bookcasePrefab Furniture Bookcase h 3",
		"fridgePrefab Minifridge Fridge h 2", "shelfPrefab Furniture Shelf v 3", "todoListPrefab TodoList Todolist v 0",
		"smallShelfPrefab Furniture SmallShelf v 2", "comfyChairPrefab Furniture ComfyChair h 1",
		"smallTablePrefab Furniture SmallTable h 2", "cubbiesPrefab Furniture Cubbies v 2", "bigTablePrefab Furniture BigTable h 4",
		"sofaPrefab Furniture Sofa h 2", "growingStationPrefab Furniture GrowingStation h 6", "toiletPrefab Furniture Toilet h 1",
		"nurseryPrefab Nursery Nursery h 1", "posterPrefab ArtFurniture Poster v 0", "framedPicturePrefab ArtFurniture FramedPicture v 0",
		"liveLaughLovePrefab ArtFurniture LiveLaughLove v 0", "mirrorPrefab Furniture Mirror v 0 MirrorReflection",
		"fishbowlPrefab Doodad Fishbowl", "lampPrefab LightSourceDoodad Lamp", "candlePrefab Doodad Candle CandleAnimations",
		"wateringCanPrefab Doodad WateringCan",
	};

	// Plant traits: key, f float / i int range, b odds, c colours, il fl list of length and value ranges,
	// g two-part gradient ranges, o models, t textures, r weighted choice of sub-traits split by |.
	const string plantTraits = @"
growthStageDurationMinutes f 1 2
mainStemCount i 1 3
mainToSecondaryHeightDif f 0 0.5
stemLength f 0.3 1
stemRadius f 0.02 0.05
primaryStemAngle f 0 360
primaryStemPlacementRadius f 0 0.05
secondaryStemsPlacementRadiusMin f 0.05 0.1
secondaryStemsPlacementRadiusMax f 0.1 0.25
branchPointFrequency i 2 4
branchablePerBranchPoint il 0 2 1 3
branchPointRotationPattern fl 0 2 0 180
cumulativeBranchPointRotation f 0 90
branchableRotationDownFromStem f 30 60
flowerRotationDownFromStem f 0 30
leafRotationDownFromStem f 40 80
startBranchTime f 0.1 0.3
endBranchTime f 0.7 0.9
branchableTypeToSecondaryTime f 0.4 0.8
stemRadiusModStartEnd g 1 1 0.6 0.8 0.2 0.4 0.3 0.7
stemRadiusBranchReductionMod f 0.5 0.8
startSubStemLengthReductionMod f 0.3 0.6
endSubStemLengthReductionMod f 0.2 0.4
startSubStemForkLengthReductionMod f 0.3 0.5
endSubStemForkLengthReductionMod f 0.2 0.3
stemSplineAngle f 0 60
stemSplineExtensionDistance f 0 0.5
subStemSplineExtensionDistance f 0.5 1
stemSplineIntermediatePointRandomAmount f 0 0.3
stemSplineExtraCurves i 0 1
stemColorStartEnd g 0 0 0.4 0.6 1 1 0.4 0.6
stemFaceCount i 4 6
stemSlicesPerUnit f 3 6
flowerLocalRotationX f -10 10
flowerLocalRotationY f -10 10
flowerLocalRotationZ f -10 10
primaryBranchableTypePatternBasis il 0 2 0 1
secondaryBranchableTypePattern il 0 2 0 1
primaryBranchableTypeIndexArray il 0 3 0 3
secondaryBranchableTypeIndexArray il 0 3 0 3
leafRollRangeMin f -20 0
leafRollRangeMax f 0 20
lobeRotationModMin f 0 0
lobeRotationModMax f 0 0.2
lobeRotationFrequency i 0 4
lobeTimeModMin f 0 0
lobeTimeModMax f 0 0.1
lobeTimeFrequencyPerUnit f 0 3
lobePatternCumulativeAngle f 0 20
lobePatternColor c 2E5E20 6A9A3A
spineColor c F0F0D0 A08060
spineBoost f 0 0.2
subStemsTaperTime f 0 0.2
mainStemTaperTime f 0 0.2
bPFrequencyModSubstem f 0.5 1
bPFrequencyModSubstemFork f 0.3 0.6
leafScaleModOverTime g 0.6 0.8 1 1 0.6 0.8 0.3 0.7
leafPrefab o leaf
leafCup b 0.3
leafCurl f 0 0.3
leafScaleModX f 0.8 1.2
leafScaleModY f 0.8 1.2
leafScaleModZ f 0.8 1.2
leafTex t
flowerPrefab o flower
flowerScaleModX f 0.8 1.2
flowerScaleModYZ f 0.8 1.2
stemStartColor r 9 c 3C7A2A 4F8F32 | 1 c B03A8A D8A020
stemColorGradient b 0.1
stemEndColor c 2E5E20 6A9A3A
leafLaminaColorIsTintOfStem b 0.5
leafLaminaColorTint f -0.2 0.2
leafLaminaNewColor c 3F8F3F 5FAF4F
leafIsVariegated b 0.1
leafVariegationTint f 0.2 0.5
flowerPetalColor c E04060 F0C020 8060E0 F0F0F0
flowerPetalHasTwoColors b 0.1
flowerPetalColorAlt c F08030 60A0F0
flowerCenterColor c F0D020 803010
flowerColorIsGradient b 0.1
flowerGradientEndColor c FFFFFF 402080
teamPlayer b 0.05
moody b 0.05
powerful b 0.05";

	/// <summary>
	/// Same format as plantTraits. v gives a random vector between two corners: min x y z, then max
	/// x y z.
	/// </summary>
	const string artTraits = @"
BackgroundObjModel o quad
ForegroundObjModel o quad
ForegroundObjPerRow i 1 4
ForegroundObjPerColumn i 1 4
ForegroundObjSpacingX f 0.5 2
ForegroundObjSpacingY f 0.5 2
ForegroundObjScaleX f 0.2 1
ForegroundObjScaleY f 0.2 1
ForegroundObjScaleZ f 0.2 1
SheetCount i 1 3
SheetOffsetX f -1 1
SheetOffsetY f -1 1
SheetOffsetZ f -1 0
SheetBaseRotation f 0 360
SheetCumulativeRotation f 0 45
textCount i 0 2
textOffset v 0 -2 0 0 2 0
textBaseRotation f -10 10
textCumulativeRotation f -10 10
textScale f 0.5 1.5
textModel o text
textGenerationMethod i 0 0
CameraAngle v 0 0 0 0 0 0
PrimaryMatSmoothness f 0 1
PrimaryMatMetallic f 0 1";

	/// <summary>
	/// Appended to the shop and inventory specs. Inside each book's braces the names refer to the
	/// UIBook part, so its two ChangePage buttons (false and true) go into that book's buttons
	/// list.
	/// </summary>
	const string books = " plantBook{ChangePage:False>buttons ChangePage:True>buttons} furnitureBook{ChangePage:False>buttons ChangePage:True>buttons}"
		+ " doodadBook{ChangePage:False>buttons ChangePage:True>buttons}";

	// Each view's panels, texts and buttons: a lower-case name is the object of that field, {} holds
	// what lies under it, >list also adds it to a list field; an upper-case Method[:args][#dataField]
	// is a button (field=Method puts it in that field, args a..b make one for each); +Type is a part.
	static readonly (Type type, bool popup, bool hide, string spec)[] views =
	{
		(typeof(TitleScreenView), true, false, ""),
		(typeof(RoomView), false, true, ""),
		(typeof(FurnitureView), false, true, @"FocusController._ChangeViewToTopLevel{backButtonText} dropPlantButton{DropPlant}
			moveableButtons{MoveFurniture TryStashFurniture} visualFloatZeroPanel{visualFloatZeroText visualFloatZeroSlider}
			visualBoolZeroPanel{visualBoolZeroText visualBoolZeroToggle} primaryColorPanel{SetPrimaryColor:0..4#primaryColor}
			secondaryColorPanel{SetSecondaryColor:0..4#secondaryColor} rerollPanel{Reroll}
			taskZeroStartPanel{taskZeroTitle taskZeroDes taskZeroButton=TryRunTask:0} taskZeroProgressPanel{taskZeroVerb CancelTask:0}
			taskOneStartPanel{taskOneTitle taskOneDes taskOneButton=TryRunTask:1} taskOneProgressPanel{taskOneVerb CancelTask:1}"),
		(typeof(PlaceableView), false, true, @"FocusController._ChangeViewToTopLevel{backButtonText} titleText subtitlePanel{subtitleText}
			nextButton{NextOrPrevPlaceable:True} prevButton{NextOrPrevPlaceable:False} MovePlaceable StashPlaceable
			plantInfoPanel{plantInfoButton=TryGetPlantInfo{plantInfoButtonText}} plantStatusPanel{+GrowthProgressUI
			plantWarningPanel>allPlantStatusPanels{plantWarningPanelDescription} plantHealthyPanel>allPlantStatusPanels
			plantLeafPrizeButton>allPlantStatusPanels{CollectPrizes{plantLeafPrizeButtonCount}}
			plantBlossomPrizeButton>allPlantStatusPanels{CollectPrizes{plantBlossomPrizeButtonCount}} plantWaterButton>allPlantStatusPanels{WaterPlant}}
			plantEditPanel{SetPlantPotScale:0..2#potScaleMod SetPotStyle:-1 SetPotStyle:1 potStyleText rotationSlider OpenNameDialog}
			extraEditPanel{SetPlantPotColor:0..5#potColor extraPotColorPanel{SetPlantPotColor:6..10#potColor>extraPotColors}
			extraExtraPotColorPanel{SetPlantPotColor:11#potColor>extraPotColors}}
			doodadEditPanel{SetPlantPotColor:0..4#color}"),
		(typeof(ShopView), true, true, @"Hide showPlantButton=SetShowMode:0 showFurnitureButton=SetShowMode:1 showDoodadButton=SetShowMode:2
			SwitchToInventory SwitchToSettings selectedObjectDetails{descriptionText}" + books),
		(typeof(InventoryView), true, true, "Hide SetShowMode:0..2 SwitchToShop SwitchToSettings selectedObjectDetails{TryRecycleSelectedItem}" + books),
		(typeof(SettingsView), true, true, @"Hide SwitchToShop SwitchToInventory watermarkToggle plantTagToggle volumeSlider
			SetWindowSize:-1 windowSizeLabel SetWindowSize:1 TryResetGame >desktopOnlySettings{fullScreenToggle TryLoadFromFile SaveToFile}
			>browserOnlySettings{DownloadSave}"),
		(typeof(PlantInfoView), true, true, "Hide titleText subtitlePanel{subtitleText} seedText rareTraitText polaroid CopySeed"),
		(typeof(InputView), true, true, "titleText inputField placeHolderText validationText submitButton=Submit Hide"),
		(typeof(ChangeRoomView), false, false, "SwitchToRoom:0 bathroomButton{SwitchToRoom:1}"),
		(typeof(ConfirmationView), true, true, "confirmationText Deny{noText} Confirm{yesText} popup smallPopupSize largePopupSize"),
	};

	/// <summary>
	/// Fields marked &gt;stuffToHide are also added to that list. Qualified names such as
	/// ChangeRoomView.NextRoom call the first object found of that type. The lone &gt;cameraCorners
	/// adds a blank Panel to the cameraCorners list.
	/// </summary>
	const string hud = @"moneyCountBar>stuffToHide{leafCount blossomCount} shopButton>stuffToHide{OpenMenu}
		collectAllPrizesButton>stuffToHide{CollectAllPrizes} waterAllButton>stuffToHide{WaterAllPlants}
		portraitModeButton>stuffToHide{TogglePortraitMode} changeRoomButton>stuffToHide{ChangeRoomView.NextRoom} watermark>stuffToHide
		takePictureButton{DownloadScreenshot} backPortraitModeButton{TogglePortraitMode}
		portraitModeLeftbutton{PlaceableView.NextOrPrevPlaceable:False} portraitModeRightButton{PlaceableView.NextOrPrevPlaceable:True} >cameraCorners";

	// The UI change events the inspector wires to handlers.
	static readonly string[] events =
	{
		"FurnitureView visualFloatZeroSlider OnVisualFloatZeroChange OnSliderRelease", "FurnitureView visualBoolZeroToggle SetVisualBoolZeroValue",
		"PlaceableView rotationSlider OnPotRotationChange OnSliderRelease", "PlaceableView growthDebugSlider OnGrowthTimeDebugChange",
		"SettingsView watermarkToggle SetWatermarkValue", "SettingsView plantTagToggle SetPlantTagsValue",
		"SettingsView fullScreenToggle SetWindowedToggle", "SettingsView volumeSlider OnSFXVolumeChange", "InputView inputField TryValidate",
	};

	/// <summary>
	/// The order matters. Engine reset comes first, then systems, prefabs, UI and rooms, then Fill
	/// over everything. Anchors are generated only after Fill, and events are wired last, all
	/// between BeginScene and EndScene.
	/// </summary>
	public static void Build()
	{
		// Resets engine state, so Build can run again in the same process.
		EngineLoop.ResetAll();
		Player.quit = false;
		// A desktop host has a Desktop folder, where screenshots and saved games go.
		Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
		EngineLoop.BeginScene();
		var roots = new List<GameObject>();
		// Every top-level object is recorded, so the Fill pass later reaches all of them.
		GameObject Root(string name, float x = 0) { GameObject go = Obj(name, null, x); roots.Add(go); return go; }

		Camera main = Root("Main Camera").AddComponent<Camera>();
		main.tag = "MainCamera";
		// The main camera stands 100 units in front of the scene on the z axis.
		main.transform.position = new Vector3(0, 0, -100);
		GameObject sys = Root("Systems");
		sys.AddComponent<Clicker>().mouseClicker = Obj("mouseClicker", main.transform);
		FocusController focus = sys.AddComponent<FocusController>();
		focus.mainCam = main;
		focus.roomCamTopLeft = new Vector3(-8.9f, 5, 0);
		PrefabHelper ph = sys.AddComponent<PrefabHelper>();
		// These systems need no setup, so they are added by name only.
		foreach (string t in "QuestControl CheatManager PDTime Weather Inventory RoomLight CopyPasteControl RunJS TutorialControl MasterAudio AmbientAudio".Split(' '))
			sys.AddComponent(game.GetType(t));
		Weather weather = sys.GetComponent<Weather>();
		(weather.sunnySkyColor, weather.rainySkyColor, weather.sunnyLightColor, weather.rainyLightColor) = (new Color(0.5f, 0.8f, 1), Color.gray, Color.white, Color.gray);
		RoomControl rooms = sys.AddComponent<RoomControl>();
		// Filled with the two rooms built below.
		rooms.rooms = new List<Room>();
		ShopItems shopItems = sys.AddComponent<ShopItems>();
		StatusButtonControl status = sys.AddComponent<StatusButtonControl>();
		sys.AddComponent<AudioSource>();
		sys.AddComponent<PrizeCollectAudio>();

		holder = Root("Prefabs");
		// Deactivated before any prefab is added.
		holder.SetActive(false);
		var models = new Dictionary<string, GameObject>();
		// Four empty models that the o traits choose from; an unknown model name throws when the
		// traits are read.
		foreach (string m in "quad leaf flower text".Split(' ')) models[m] = Obj(m, holder.transform);
		models["quad"].AddComponent<MeshFilter>();
		models["quad"].AddComponent<MeshRenderer>();
		models["text"].AddComponent<TextMeshPro>();
		models["leaf"].AddComponent<MeshFilter>();
		models["leaf"].AddComponent<MeshRenderer>();
		models["leaf"].AddComponent<Leaf>();
		models["flower"].AddComponent<Flower>();

		GameObject plant = Obj("Plant", holder.transform);
		Plant p = plant.AddComponent<Plant>();
		// Each call makes the early and the late branch choices for one stem level.
		p.mainStemBranchableOptions = Options(plant, "leaf subStem", "leaf flower");
		p.subStemBranchableOptions = Options(plant, "leaf", "leaf flower subStemFork");
		p.subStemForkBranchableOptions = Options(plant, "leaf", "leaf flower");
		GameObject stem = Obj("Stem", holder.transform);
		stem.AddComponent<Stem>().bezierSpline = stem.AddComponent<BezierSpline>();
		// One stem object serves as all four stem prefabs.
		p.stemPrefab = p.subStemPrefab = p.subStemForkPrefab = p.flowerStemPrefab = stem;
		p.baseStemUnitPrefab = p.stemUnitPrefab = Obj("StemUnit", holder.transform);
		p.baseStemUnitPrefab.AddComponent<MeshFilter>();
		p.baseStemUnitPrefab.AddComponent<MeshRenderer>();
		p.leafPrefab = models["leaf"];
		p.flowerPrefab = models["flower"];
		p.flowering = true;
		// Each trait becomes a Randomizer on a child of the plant prefab.
		Traits(plant, plantTraits, models);
		// Every PrefabHelper field whose name ends in PlantPrefab gets this same plant.
		foreach (FieldInfo f in typeof(PrefabHelper).GetFields().Where(x => x.Name.EndsWith("PlantPrefab")))
			f.SetValue(ph, plant);

		// Placed on the plant-and-pot layer, with a click detector and a collider so it can be
		// clicked.
		GameObject pp = Obj("PlantAndPot", holder.transform, 0, 0, 0, Constants.PLANT_AND_POT_LAYER);
		pp.AddComponent<ClickDetector3D>();
		Box(pp, 0.8f, 0.8f, 0.8f);
		PlantAndPot plantAndPot = pp.AddComponent<PlantAndPot>();
		plantAndPot.pot = Obj("Pot", pp.transform).AddComponent<Pot>();
		plantAndPot.pot.plantAndPot = plantAndPot;
		// One empty mesh for each pot style, so the list can be indexed by any style value.
		plantAndPot.pot.potMeshes = Enum.GetValues(typeof(Pot.PotStyles)).Cast<object>().Select(s => new Mesh()).ToList();
		plantAndPot.plantTagPF = Obj("PlantTag", holder.transform);
		plantAndPot.plantTagPF.AddComponent<PlantTag>();
		ph.plantAndPotPrefab = pp;

		GameObject art = Obj("Art", holder.transform);
		art.AddComponent<Art>();
		Traits(art, artTraits, models);
		// Builds one prefab per row and stores it in the named PrefabHelper field.
		foreach (string row in prefabs) Prefab(ph, row.Split(' '), art);

		status.statusButtonPrefab = Obj("StatusButton", holder.transform).AddComponent<StatusButton>();
		status.warningStatusButtonPrefab = Obj("WarningStatusButton", holder.transform).AddComponent<WarningStatusButton>();
		// One null icon per status value, so the list can be indexed by any status.
		status.statusIcons = Enumerable.Repeat<Sprite>(null, Enum.GetValues(typeof(Focusable.status)).Length).ToList();

		GameObject ui = Root("UI");
		ViewControl vc = ui.AddComponent<ViewControl>();
		// Each view gets its canvas first, then the view component, then its panels and buttons
		// from its spec.
		foreach (var v in views)
		{
			GameObject go = Obj(v.type.Name, ui.transform);
			Canvas canvas = (Canvas)Part(go, typeof(Canvas));
			View view = (View)go.AddComponent(v.type);
			view.canvas = canvas;
			view.isPopup = v.popup;
			view.hideOnStart = v.hide;
			Ui(view, v.spec);
		}
		// After the views: the HUD's buttons call into them.
		Ui(Obj("HUD", ui.transform).AddComponent<HUD>(), hud);
		// Points the view control at the three main views built above.
		vc.roomView = ui.GetComponentInChildren<RoomView>();
		vc.furnitureView = ui.GetComponentInChildren<FurnitureView>();
		vc.placeableView = ui.GetComponentInChildren<PlaceableView>();
		ShopView shop = ui.GetComponentInChildren<ShopView>();
		// These book fields were filled while the shop spec was built.
		UIBook[] books = { shop.plantBook, shop.furnitureBook, shop.doodadBook };
		// One page per book, so items can be placed on pages[0].
		foreach (UIBook b in books) b.AddPage(new GameObject("page").AddComponent<RectTransform>());
		foreach (ShopItem item in shopItems.items)
		{
			// Picks the book: plant-and-pot items go to the plant book (0), doodads and art to the
			// doodad book (2), and everything else to furniture (1).
			int k = item.type == "PlantAndPot" ? 0 : item.type == "Doodad" || item.type == "ArtFurniture" ? 2 : 1;
			GameObject go = Obj(item.title, books[k].pages[0]);
			ShopItemButton b = go.AddComponent<ShopItemButton>();
			b.item = item;
			// The Select listener matches the "ShopItemButton[i].Select" label the screen prints.
			go.AddComponent<Button>().onClick.AddPersistentListener(b, "Select");
		}
		InventoryView inventory = ui.GetComponentInChildren<InventoryView>();
		GameObject panel = Obj("InventoryPanel", holder.transform);
		panel.AddComponent<RectTransform>();
		// The inventory page prefab sits under the holder. Its button count comes from
		// InventoryPanel's own perPanel value.
		InventoryPanel page = inventory.panelPrefab = panel.AddComponent<InventoryPanel>();
		page.buttons = new List<InventoryItemButton>();
		for (int i = 0; i < page.perPanel; i++)
		{
			InventoryItemButton b = Obj("InventoryItemButton", panel.transform).AddComponent<InventoryItemButton>();
			b.gameObject.AddComponent<Button>().onClick.AddPersistentListener(b, "Select");
			page.buttons.Add(b);
		}
		// Gets its own canvas, so its controls are on screen as a part.
		samples = Obj("FileSamples", ui.transform);
		Part(samples, typeof(Canvas));
		foreach (string s in "OpenFileText OpenFileTextMultiple OpenFileImage SaveFileText SaveFileImage".Split(' '))
			Obj("CanvasSample" + s + ".OnClick", samples.transform).AddComponent(game.GetType("CanvasSample" + s));

		// Wall anchors use vertical furniture movement; floor anchors use horizontal movement.
		GameObject wall = AnchorPrefab(Anchor.movementTypes.furnitureVertical), floor = AnchorPrefab(Anchor.movementTypes.furnitureHorizontal);
		var creators = new List<WallAnchorCreator>();
		// Two rooms, id 0 and id 1. The second is shifted 20 units along x.
		for (int id = 0; id < 2; id++)
		{
			GameObject root = Root("Room " + id, id * 20);
			Room room = root.AddComponent<Room>();
			room.id = id;
			room.titleScreenCamera = Cam(root.transform, 0, 0, 5);
			room.roomCamera = Cam(root.transform, 0, 0, 5);
			GameObject content = Obj("Content", root.transform);
			room.roomObjects = new List<GameObject> { content };
			// Room 0 gets three windows. Room 1 gets two windows and a tub; its window ids are
			// negative, so these windows also get condensation.
			room.defaultFurniture = id == 0
				? new List<Furniture> { Win(content, 0, -5, true), Win(content, 1, 0, false), Win(content, 2, 5, false) }
				: new List<Furniture> { Win(content, -10, -4, true), Win(content, -11, 4, false), Tub(content) };
			// Wall anchors: room 0 gets ids from 100, 8 wide and 2 rows at x −7. Room 1 gets ids
			// from 200, 6 wide and 1 row at x −5. Rows are 3 units apart.
			creators.Add(Creator(content, wall, id, id == 0 ? 100 : 200, id == 0 ? 8 : 6, id == 0 ? 2 : 1, -7 + 2 * id, -0.5f, 0.2f, 3));
			// Floor anchors: ids from 0, 8 wide, in room 0. Ids from 300, 3 wide, in room 1. Both
			// have a single row.
			creators.Add(Creator(content, floor, id, id == 0 ? 0 : 300, id == 0 ? 8 : 3, 1, id == 0 ? -7 : -8, -4, -1, 0));
			rooms.rooms.Add(room);
		}
		// Placed 1000 units to the left, away from both rooms.
		Root("InventoryCamera", -1000).AddComponent<InventoryCamera>();
		// Includes inactive objects, so prefabs under the holder get their empty fields filled
		// too.
		foreach (GameObject r in roots)
			foreach (Component c in r.GetComponentsInChildren<Component>(true)) Fill(c, c.gameObject);
		// Anchor generation runs after Fill, so the creators' fields are filled by then.
		foreach (WallAnchorCreator c in creators) c.Generate();
		// Each event row hooks one control's change event to its handler methods.
		foreach (string e in events) Wire(e.Split(' '), ui);
		((PlaceableView)vc.placeableView).growthDebugSlider.gameObject.SetActive(false);
		Root("SaveLoad").AddComponent<SaveLoad>();
		EngineLoop.EndScene();
	}

	/// <summary>
	/// The object is parented before its position is set, so x, y and z are relative to the parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, int layer = 0)
	{
		var go = new GameObject(name) { layer = layer };
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Camera Cam(Transform parent, float x, float y, float size)
	{
		// Orthographic size sets how much of the view the camera shows; it sits 100 units in front
		// of its parent.
		Camera c = Obj("Camera", parent, x, y, -100).AddComponent<Camera>();
		c.orthographicSize = size;
		return c;
	}

	// A collider standing on the object's origin, reaching a little below it so a click there hits.
	static void Box(GameObject go, float x, float y, float z, float below = 0.3f)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The box's bottom sits `below` under the origin. For example, y=1 with below=0.3 gives
		// center 0.2, so the box spans −0.3 to 0.7.
		box.center = new Vector3(0, y / 2 - below, 0);
		box.size = new Vector3(x, y, z);
	}

	static BranchableOptions Options(GameObject go, string early, string late)
	{
		BranchableOptions o = go.AddComponent<BranchableOptions>();
		// Enum.Parse throws on a name that is not a branchable type.
		o.earlyBranchableOptions = early.Split(' ').Select(x => Enum.Parse<Stem.BranchableTypes>(x)).ToList();
		o.lateBranchableOptions = late.Split(' ').Select(x => Enum.Parse<Stem.BranchableTypes>(x)).ToList();
		return o;
	}

	static void Traits(GameObject owner, string table, Dictionary<string, GameObject> models)
	{
		// Dropping empty entries skips the blank first line of each verbatim table.
		foreach (string line in table.Split('\n', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] a = line.Trim().Split(' ');
			// The first word names the trait; the rest is its type code and values.
			Trait(owner.transform, a[0], a.Skip(1).ToArray(), models);
		}
	}

	static Randomizer Trait(Transform parent, string name, string[] a, Dictionary<string, GameObject> models)
	{
		Randomizer r = Obj(name, parent).AddComponent<Randomizer>();
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		int I(int i) => int.Parse(a[i]);
		switch (a[0])
		{
			case "f":
				r.randomType = Randomizer.randomTypes.floatRange;
				(r.minFloatRange, r.maxFloatRange) = (F(1), F(2));
				break;
			case "i":
				r.randomType = Randomizer.randomTypes.integerRange;
				(r.minIntegerRange, r.maxIntegerRange) = (I(1), I(2));
				break;
			case "b":
				r.randomType = Randomizer.randomTypes.boolOdds;
				r.oddsBoolOdds = F(1);
				break;
			case "c":
				r.randomType = Randomizer.randomTypes.colorOptions;
				// Each colour is six hex digits, RRGGBB, with each pair divided by 255, so
				// "FFFFFF" gives white.
				r.optionsColorOptions = a.Skip(1).Select(h => new Color(Convert.ToInt32(h.Substring(0, 2), 16) / 255f,
					Convert.ToInt32(h.Substring(2, 2), 16) / 255f, Convert.ToInt32(h.Substring(4, 2), 16) / 255f)).ToList();
				break;
			case "il":
				r.randomType = Randomizer.randomTypes.integerRangeArray;
				(r.minLengthIntRangeArray, r.maxLengthIntRangeArray, r.minValueIntRangeArray, r.maxValueIntRangeArray) = (I(1), I(2), I(3), I(4));
				break;
			case "fl":
				r.randomType = Randomizer.randomTypes.floatRangeArray;
				(r.minLengthFloatRangeArray, r.maxLengthFloatRangeArray, r.minValueFloatRangeArray, r.maxValueFloatRangeArray) = (I(1), I(2), F(3), F(4));
				break;
			// Eight numbers: min/max ranges for the start, mid and end values, then for the time.
			case "g":
				r.randomType = Randomizer.randomTypes.twoPartGradientRange;
				(r.minStartTwoPartGradient, r.maxStartTwoPartGradient, r.minMidTwoPartGradient, r.maxMidTwoPartGradient) = (F(1), F(2), F(3), F(4));
				(r.minEndTwoPartGradient, r.maxEndTwoPartGradient, r.minTimeTwoPartGradient, r.maxTimeTwoPartGradient) = (F(5), F(6), F(7), F(8));
				break;
			case "v":
				r.randomType = Randomizer.randomTypes.vector3;
				(r.vector3Min, r.vector3Max) = (new Vector3(F(1), F(2), F(3)), new Vector3(F(4), F(5), F(6)));
				break;
			case "o":
				r.randomType = Randomizer.randomTypes.gameObjectOptions;
				// Options come from the models dictionary by key.
				r.optionsGameObjectOptions = a.Skip(1).Select(k => models[k]).ToList();
				break;
			case "t":
				r.randomType = Randomizer.randomTypes.textureOptions;
				// A single 1×1 texture is the only option.
				r.optionsTextureOptions = new List<Texture> { new Texture2D(1, 1) };
				break;
			case "r":
				r.randomType = Randomizer.randomTypes.randomizerOdds;
				(r.randomizersRandomizerOdds, r.oddsRandomizerOdds) = (new List<Randomizer>(), new List<float>());
				// "9 c A B | 1 c C D" gives two weighted sub-traits, with weights 9 and 1. They
				// are named stemStartColor1 and stemStartColor2 and become children of this
				// randomizer.
				foreach (string[] o in string.Join(" ", a.Skip(1)).Split('|').Select(s => s.Trim().Split(' ')))
				{
					r.oddsRandomizerOdds.Add(float.Parse(o[0], CultureInfo.InvariantCulture));
					r.randomizersRandomizerOdds.Add(Trait(r.transform, name + r.oddsRandomizerOdds.Count, o.Skip(1).ToArray(), models));
				}
				break;
		}
		// A weighted choice reads its sub-traits, so they take the lower orders.
		r.order = order++;
		return r;
	}

	static void Prefab(PrefabHelper ph, string[] r, GameObject art)
	{
		// Doodad rows have three or four words and furniture rows five or six. Doodads get a
		// smaller collider, a closer view camera and the doodad layer.
		bool doodad = r.Length < 5;
		GameObject go = Obj(r[2], holder.transform, 0, 0, 0, doodad ? Constants.DOODAD_LAYER : Constants.FURNITURE_LAYER);
		go.AddComponent<ClickDetector3D>();
		Box(go, doodad ? 0.6f : 1.6f, 1, 1);
		Focusable f = (Focusable)go.AddComponent(game.GetType(r[1]));
		// The view camera is orthographic size 1.5 for doodads and 3 for furniture.
		f.viewCamera = Cam(go.transform, 0, 0.5f, doodad ? 1.5f : 3);
		string title = ShopItems.NameFromSubtype(r[2]);
		if (f is Furniture fu)
		{
			fu.title = title;
			fu.movementType = r[3] == "h" ? Anchor.movementTypes.furnitureHorizontal : Anchor.movementTypes.furnitureVertical;
			// Plant anchors are placed one unit up, and their count is the row's fifth word.
			fu.plantAnchors = PlantAnchors(fu, int.Parse(r[4]), 1);
		}
		f.meshRenderers = new List<MeshRenderer> { go.AddComponent<MeshRenderer>() };
		// Doodads colour the same renderer list they show with.
		if (f is Doodad d) (d.title, d.colorRenderers) = (title, f.meshRenderers);
		// The fridge's first plant anchor becomes its cold anchor.
		if (f is Minifridge m) (m.coldAnchor = m.plantAnchors[0]).isCold = true;
		if (f is ArtFurniture a) a.artPrefab = art;
		if (f is LightSourceDoodad l)
		{
			// A light volume sits below the lamp on the light layer, with a 4×4×2 collider.
			GameObject light = Obj("light", go.transform, 0, -1, 0, Constants.LIGHT_LAYER);
			light.AddComponent<MeshRenderer>();
			light.AddComponent<LightSource>().lightAmount = LightSource.LightAmount.high;
			light.AddComponent<BoxCollider>().size = new Vector3(4, 4, 2);
			l.lightSources = new[] { light };
			// Adds two buttons on the lamp: SetOn with True and SetOn with False.
			Ui(l, "SetOn:True SetOn:False");
		}
		if (f is TodoList t)
		{
			QuestText Line() { GameObject q = Obj("quest", go.transform); q.AddComponent<TextMeshPro>(); return q.AddComponent<QuestText>(); }
			// Three quest lines and two story lines, each a TextMeshPro with a QuestText.
			t.questTexts = new List<QuestText> { Line(), Line(), Line() };
			(t.topStoryText, t.bottomStoryText) = (Line(), Line());
		}
		// An even word count means the last word is an extra part. A four-word doodad row or a
		// six-word furniture row gets one, such as the mirror's MirrorReflection.
		if (r.Length % 2 == 0) Part(Obj(r[r.Length - 1], go.transform), game.GetType(r[r.Length - 1]));
		// The first word names the PrefabHelper field that holds this prefab.
		typeof(PrefabHelper).GetField(r[0]).SetValue(ph, go);
	}

	static List<Anchor> PlantAnchors(Furniture f, int n, float y)
	{
		var list = new List<Anchor>();
		for (int i = 0; i < n; i++)
		{
			// Anchors are 0.7 apart and centred on the furniture. Three anchors sit at −0.7, 0 and
			// 0.7; two at −0.35 and 0.35.
			GameObject go = Obj("PlantAnchor " + i, f.transform, (i - (n - 1) / 2f) * 0.7f, y, -0.3f);
			go.AddComponent<ClickDetector3D>();
			Anchor a = go.AddComponent<Anchor>();
			(a.movementType, a.objId, a.furniture, a.window) = (Anchor.movementTypes.plant, i, f, f as Window);
			// Each anchor is linked both ways to the one on its left.
			if (i > 0) (a.leftAnchor, list[i - 1].rightAnchor) = (list[i - 1], a);
			list.Add(a);
		}
		return list;
	}

	static GameObject AnchorPrefab(Anchor.movementTypes type)
	{
		GameObject go = Obj("Anchor", holder.transform);
		go.AddComponent<ClickDetector3D>();
		go.AddComponent<Anchor>().movementType = type;
		return go;
	}

	static WallAnchorCreator Creator(GameObject room, GameObject prefab, int roomID, int start, int length, int height, float x, float y, float z, float dy)
	{
		WallAnchorCreator c = room.AddComponent<WallAnchorCreator>();
		(c.prefab, c.roomID, c.startID, c.length, c.height) = (prefab, roomID, start, length, height);
		// Anchors step 2 units along x, and dy along y between rows.
		c.spacing = new Vector3(2, dy, 0);
		// The anchors' parent object sits at the given position and is named by the first id.
		c.parentToThis = Obj("Anchors " + start, room.transform, x, y, z).transform;
		return c;
	}

	static Window Win(GameObject room, int id, float x, bool onLeft)
	{
		GameObject go = Obj("Window " + id, room.transform, x, 1.5f, 0, Constants.FURNITURE_LAYER);
		go.AddComponent<ClickDetector3D>();
		// Below is 1.5, half the height, so the box is centred on the window.
		Box(go, 2.4f, 3, 0.2f, 1.5f);
		Window w = go.AddComponent<Window>();
		(w.objId, w.title, w.onLeft, w.nonStatic) = (id, "Window", onLeft, false);
		w.viewCamera = Cam(go.transform, 0, -0.5f, 3);
		w.lightRay = Obj("LightColumn", go.transform, 0, -2.5f, -2, Constants.LIGHT_LAYER);
		w.lightRay.AddComponent<MeshRenderer>();
		Mesh mesh = new Mesh();
		// Two vertices, at opposite corners from (−1.3, −2.5, −2) to (1.3, 2.5, 2), make the light
		// column's collider mesh.
		mesh.vertices = new[] { new Vector3(-1.3f, -2.5f, -2), new Vector3(1.3f, 2.5f, 2) };
		mesh.normals = new Vector3[2];
		w.lightRay.AddComponent<MeshCollider>().sharedMesh = mesh;
		w.lightRay.AddComponent<LightColumn>().lightAmount = LightSource.LightAmount.high;
		// The plant anchors sit below the window's centre.
		w.plantAnchors = PlantAnchors(w, 3, -1.2f);
		// lightRay already holds the column, so Ui reuses it and puts the CloseAnimation button
		// under it. The boards field is made blank if empty.
		Ui(w, "boards{OpenAnimation} lightRay{CloseAnimation}");
		// Every button under the window also calls PlayWindowCreak on the furniture view. The
		// views exist by now, because the rooms are built after the UI.
		foreach (Button b in go.GetComponentsInChildren<Button>(true)) b.onClick.AddPersistentListener(FurnitureView.furnitureView, "PlayWindowCreak");
		// Only windows with a negative id get condensation.
		if (id < 0)
		{
			GameObject steam = Obj("Condensation", go.transform, 0, 0, -0.2f);
			steam.AddComponent<ClickDetector3D>();
			steam.AddComponent<BoxCollider>().size = new Vector3(2, 2.5f, 0.1f);
			steam.AddComponent<Condensation>();
		}
		return w;
	}

	static Shower Tub(GameObject room)
	{
		GameObject go = Obj("Tub", room.transform, 0, -3.5f, -0.5f, Constants.FURNITURE_LAYER);
		go.AddComponent<ClickDetector3D>();
		Box(go, 3, 1, 1);
		Shower s = go.AddComponent<Shower>();
		(s.objId, s.title, s.nonStatic) = (-12, "Bathtub", false);
		s.viewCamera = Cam(go.transform, 0, 0.5f, 3);
		s.plantAnchors = PlantAnchors(s, 3, 1);
		return s;
	}

	// Builds a view's panels, texts and buttons from its spec (see views); inside the braces of a
	// field holding one of the game's parts, names are that part's fields.
	static void Ui(Component owner, string spec)
	{
		// Each stack entry holds the object new items go under and the component whose fields the
		// names refer to.
		var parents = new Stack<(GameObject go, Component owner)>();
		parents.Push((owner.gameObject, owner));
		var made = new List<GameObject>();
		// The game component made by the last token. Inside the braces that follow, it becomes the
		// owner.
		Component part = null;
		// Tokens are single braces or runs of characters with no spaces or braces.
		foreach (Match m in Regex.Matches(spec, @"[{}]|[^\s{}]+"))
		{
			// An opening brace nests under the first object the previous token made.
			if (m.Value == "{") { parents.Push((made[0], part ?? owner)); continue; }
			if (m.Value == "}") { parents.Pop(); continue; }
			(GameObject parent, Component o) = parents.Peek();
			owner = o;
			string[] s = m.Value.Split('>');
			string tok = s[0];
			made = new List<GameObject>();
			part = null;
			// +Type adds that game part on a new child object.
			if (tok.StartsWith("+")) made.Add(Part(Obj(tok.Substring(1), parent.transform), game.GetType(tok.Substring(1))).gameObject);
			else if (tok == "" || char.IsLower(tok[0]) && !tok.Contains('='))
			{
				// A lower-case token without = names a field of the owner. An empty token, left by
				// a lone >list, names no field and becomes a new Panel object.
				FieldInfo f = owner.GetType().GetField(tok);
				// An object already in the field is reused; otherwise a blank of the field's type
				// is made under the current parent.
				object v = tok == "" ? Obj("Panel", parent.transform) : f.GetValue(owner) ?? Blank(f.FieldType, tok, parent);
				f?.SetValue(owner, v);
				part = v is Component c && c.GetType().Assembly == game ? c : null;
				made.Add(v as GameObject ?? ((Component)v).gameObject);
			}
			else
			{
				// A button token has the form [field=]Method[:args][#dataField]. For example,
				// "SetPrimaryColor:0..4#primaryColor" gives Method SetPrimaryColor, args 0..4 and
				// data field primaryColor.
				string[] fa = tok.Split('='), ld = fa.Last().Split('#'), la = ld[0].Split(':');
				// An unqualified method is taken to be the owner's, for example
				// "FurnitureView.Reroll".
				string label = la[0].Contains('.') ? la[0] : owner.GetType().Name + "." + la[0];
				// No args gives one button with a null argument. "a..b" gives one button per
				// number from a to b inclusive, so 0..4 gives five. Any other value, such as -1,
				// gives a single button.
				foreach (string arg in la.Length < 2 ? new string[] { null } : !la[1].Contains("..") ? new[] { la[1] }
					: Enumerable.Range(int.Parse(la[1].Split("..")[0]), int.Parse(la[1].Split("..")[1]) - int.Parse(la[1].Split("..")[0]) + 1).Select(i => i.ToString()))
				{
					// The object name, such as "FurnitureView.SetPrimaryColor 3", is the label
					// Player's press matches.
					GameObject go = Obj(arg == null ? label : label + " " + arg, parent.transform);
					string[] tm = label.Split('.');
					// A method qualified with another type's name calls the first object found of
					// that type, so it must already exist.
					go.AddComponent<Button>().onClick.AddPersistentListener(tm[0] == owner.GetType().Name ? owner : UnityEngine.Object.FindObjectOfType(game.GetType(tm[0])), tm[1], arg);
					// A GlowingButton gives the button its selected and disabled state; it comes
					// with an Image as its companion.
					Part(go, typeof(GlowingButton));
					if (ld.Length > 1)
					{
						// The data button records the field name and the argument.
						UIDataButton d = go.AddComponent<UIDataButton>();
						(d.fieldName, d.value) = (ld[1], arg);
					}
					// With field=, the button's object (or its component of the field's type) is
					// stored in that field of the owner.
					if (fa.Length > 1) SetField(owner, fa[0], go);
					made.Add(go);
				}
			}
			// Each object this token made is added to the named list, which is created if the
			// field is empty. It is added as the GameObject itself or as its component of the
			// list's element type.
			if (s.Length > 1)
				foreach (GameObject go in made)
				{
					FieldInfo f = owner.GetType().GetField(s[1]);
					var list = (IList)(f.GetValue(owner) ?? Activator.CreateInstance(f.FieldType));
					f.SetValue(owner, list);
					Type e = f.FieldType.GetGenericArguments()[0];
					list.Add(e == typeof(GameObject) ? go : go.GetComponent(e));
				}
		}
	}

	static void SetField(Component owner, string name, GameObject go)
	{
		// The field gets the object itself or its component of the field's type.
		FieldInfo f = owner.GetType().GetField(name);
		f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : go.GetComponent(f.FieldType));
	}

	static void Wire(string[] e, GameObject ui)
	{
		// The first component named e[0], inactive ones included. The rest of the row names a
		// control field and its parameterless handler methods.
		Component owner = (Component)ui.GetComponentsInChildren<MonoBehaviour>(true).First(c => c.GetType().Name == e[0]);
		Action call = null;
		// All handlers combine into one delegate, so each change calls them in the row's order.
		foreach (string m in e.Skip(2)) call += (Action)Delegate.CreateDelegate(typeof(Action), owner, m);
		switch (owner.GetType().GetField(e[1]).GetValue(owner))
		{
			// The new value is ignored; the handlers read the control themselves.
			case Slider s: s.onValueChanged.AddListener(_ => call()); break;
			case Toggle t: t.onValueChanged.AddListener(_ => call()); break;
			case TMP_InputField i: i.onValueChanged.AddListener(_ => call()); break;
		}
	}

	// Unity's serialization gives lists, arrays and [Serializable] classes, never null; the art the
	// inspector would hold (engine objects and the game's blank parts) comes as blank placeholders.
	static void Fill(object o, GameObject go)
	{
		// Cameras and Randomizers keep the values they have.
		if (o is Camera || o is Randomizer) return;
		foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			// Fields already set and read-only fields are left alone.
			if (f.GetValue(o) != null || f.IsInitOnly) continue;
			// Empty arrays and lists replace nulls.
			if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
			else if (t.Assembly == typeof(GameObject).Assembly ? t.IsClass && !t.IsAbstract && !t.IsSubclassOf(typeof(Delegate))
				: t.Assembly == game && (blanks.Contains(t) || t.IsSerializable && !t.IsSubclassOf(typeof(UnityEngine.Object))))
				f.SetValue(o, Blank(t, f.Name, go));
		}
	}

	static object Blank(Type t, string name, GameObject owner)
	{
		// Engine objects and components are made as children named after the field.
		if (t == typeof(GameObject)) return Obj(name, owner.transform);
		if (t == typeof(Transform)) return Obj(name, owner.transform).transform;
		if (t.IsSubclassOf(typeof(Component))) return Part(Obj(name, owner.transform), t);
		// A material with no shader, and a 64×64 render texture with no depth buffer.
		if (t == typeof(Material)) return new Material((Shader)null);
		if (t == typeof(RenderTexture)) return new RenderTexture(64, 64, 0);
		// Types with no parameterless constructor are created without running any constructor.
		// Their own fields are then filled in turn.
		object o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
		Fill(o, owner);
		return o;
	}

	static Component Part(GameObject go, Type t)
	{
		// The companion is added first, before the part.
		if (companions.TryGetValue(t, out Type c)) go.AddComponent(c);
		Component part = go.AddComponent(t);
		// A RandomAudioClip gets one empty clip.
		if (part is RandomAudioClip r) r.clips.Add(new AudioClip());
		// The new part's empty fields are filled right away.
		Fill(part, go);
		return part;
	}
}
