/*
 * Holds one plant's branching, stem, lobe, spine and leaf-scale settings, all copied once from a
 * trait dictionary in the constructor and then read as public fields. Each value is unboxed with a
 * direct cast under a fixed key, so every key must be present (otherwise a KeyNotFoundException)
 * and must hold exactly the boxed type it is cast to, such as a float rather than an int or double
 * (otherwise an InvalidCastException). Paired start/end traits become Vector2 values with the
 * start in x and the end in y. The spline angle trait is turned from degrees to radians before
 * use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BranchingPattern
{
	public Vector2 subStemRadiusMod;
	/// <summary>
	/// x is the startSubStemLengthReductionMod trait and y is the endSubStemLengthReductionMod
	/// trait.
	/// </summary>
	public Vector2 subStemLengthReductionMod;
	/// <summary>
	/// x is the startSubStemForkLengthReductionMod trait and y is the
	/// endSubStemForkLengthReductionMod trait.
	/// </summary>
	public Vector2 subStemForkLengthReductionMod;

	//the various rotation down from stem variables. Book keeping as I simplify the variables down
	public float branchableRotationDownFromStem, flowerRotationDownFromStem, leafRotationDownFromStem;
	//the amount of branch points in a mainstem (irrespective of where substems appear)
	public List<int> branchablePerBranchPoint;//each value used consecutively until it runs out

	//I keep wondering if it would be easier to write this all as an array starting from the tip up, this being the number of branch points after the tip, and the angle (in radians) of all branchpoints, i think this will save us on a lot of confusion
	public List<float> branchPointRotationPattern;
	public float cumulativeBranchPointRotation;
	//frequency of branches in metres b/w them
	public int branchPointFrequency; 
	public float bPFrequencyModSubstem, bPFrequencyModSubstemFork;
	//start and end time of branches, controls the distance span of all the branches in a mainstem
	public Vector2 startEndBranchTime;
	//for the moment, every mainstem has it primary plant extend from itself, and every substem extends its type 2 or 3 onto itself, but this variable, below, decides whether primary substem extend or come a little out from, or type 1 and 2 extend or come out from the substem they are on. And if I don't want substems to have primary plant branches of their own at all, if they are  on the mainstem itself, just make secondary plant 0 (or stemSplineExtraCurves off in this script here)
	public float branchableTypeToSecondaryTime;
	//these patterns progress like stemRadiusModStartEnd, over the branchburst id's
	public List<List<int>> primaryBranchableTypePattern;
	public List<List<int>> secondaryBranchableTypePattern;
	public int stemSplineExtraCurves;
	public float stemSplineIntermediatePointRandomAmount;
	public TwoPartGradient stemRadiusModStartEnd;
	public float stemRadiusBranchReductionMod;
	public TwoPartGradient stemColorStartEnd;
	public Vector2 stemSplineBaseVector;
	/// <summary>
	/// Same direction as stemSplineBaseVector, but scaled by subStemSplineExtensionDistance
	/// instead.
	/// </summary>
	public Vector2 subStemSplineBaseVector;

	public Vector3 flowerEulerAngleMod;

	public float leafRollRangeMin,leafRollRangeMax;
	//how many coils do we want for our spiraling stem, and get our resulting faceCount, too, this is the number of starting faces we make, our bottom circle
	public int stemFaceCount;
	private System.Random random;
	private Plant plant;

	//for spines and mini lobes...i would like an option that's simpler, ie, you can handle just a normal spine, it's fairly behind the scenes
	public float lobeRotationModMin, lobeRotationModMax, lobePatternCumulativeAngle, lobeTimeModMin, lobeTimeModMax, lobeTimeFrequencyPerUnit, spineBoost;
	//for each multiple of lobeRotationFrequency, we should place a rotation down the stem
	public int lobeRotationFrequency;
	public float stemSlicesPerUnit;
	//for substem taper, this is the radius as a percentage of the preceding stem's radius
	public float subStemsTaperTime;
	public float mainStemTaperTime;

	public Color lobePatternColor, spineColor;

	public TwoPartGradient leafScaleOverTime;

	/// <summary>
	/// List traits are stored as the same references held in the dictionary, so a later change to
	/// one of those lists shows on both sides.
	/// </summary>
	public BranchingPattern(Plant _plant, Dictionary<string, object> traits)
	{
		plant = _plant;
		branchPointFrequency = (int)traits["branchPointFrequency"];
		branchablePerBranchPoint = (List<int>)traits["branchablePerBranchPoint"];
		branchPointRotationPattern = (List<float>)traits["branchPointRotationPattern"];
		cumulativeBranchPointRotation = (float)traits["cumulativeBranchPointRotation"];
		branchableRotationDownFromStem = (float)traits["branchableRotationDownFromStem"];
		flowerRotationDownFromStem = (float)traits["flowerRotationDownFromStem"];
		leafRotationDownFromStem = (float)traits["leafRotationDownFromStem"];
		// Start branch time goes in x and end branch time in y.
		startEndBranchTime = new Vector2((float)traits["startBranchTime"], (float)traits["endBranchTime"]);
		branchableTypeToSecondaryTime = (float)traits["branchableTypeToSecondaryTime"];
		stemRadiusModStartEnd = (TwoPartGradient)traits["stemRadiusModStartEnd"];
		stemRadiusBranchReductionMod = (float)traits["stemRadiusBranchReductionMod"];
		subStemLengthReductionMod = new Vector2((float)traits["startSubStemLengthReductionMod"], (float)traits["endSubStemLengthReductionMod"]);

		// Mathf.Cos expects radians, so an angle trait of 60 becomes about 1.047 here.
		float splineAngle = (float)traits["stemSplineAngle"] * Mathf.Deg2Rad;
		// Normalizing before scaling makes the length come from the extension distance alone, so a
		// distance of 2 gives a vector of length 2.
		stemSplineBaseVector = new Vector2(Mathf.Cos(splineAngle), Mathf.Sin(splineAngle)).normalized * (float)traits["stemSplineExtensionDistance"];
		subStemSplineBaseVector = new Vector2(Mathf.Cos(splineAngle), Mathf.Sin(splineAngle)).normalized * (float)traits["subStemSplineExtensionDistance"];
		stemSplineIntermediatePointRandomAmount = (float)traits["stemSplineIntermediatePointRandomAmount"];
		subStemForkLengthReductionMod = new Vector2((float)traits["startSubStemForkLengthReductionMod"], (float)traits["endSubStemForkLengthReductionMod"]);
		stemColorStartEnd = (TwoPartGradient)traits["stemColorStartEnd"];
		stemFaceCount = (int)traits["stemFaceCount"];
		flowerEulerAngleMod = new Vector3((float)traits["flowerLocalRotationX"], (float)traits["flowerLocalRotationY"], (float)traits["flowerLocalRotationZ"]);

		// The primary pattern gets one entry per element of primaryBranchableTypePatternBasis, and
		// each entry is the list stored under primaryBranchableTypeIndexArray. A basis of three
		// values therefore yields three references to that one list.
		List<int> primaryBasis = (List<int>)traits["primaryBranchableTypePatternBasis"];
		List<int> secondaryBasis = (List<int>)traits["secondaryBranchableTypePattern"];
		primaryBranchableTypePattern = new List<List<int>>();
		foreach(int p in primaryBasis)
			primaryBranchableTypePattern.Add((List<int>)traits["primaryBranchableTypeIndexArray"]);
		// The secondary pattern is filled the same way from its own basis and index-array traits;
		// an empty basis leaves it empty.
		secondaryBranchableTypePattern = new List<List<int>>();
		foreach(int s in secondaryBasis)
			secondaryBranchableTypePattern.Add((List<int>)traits["secondaryBranchableTypeIndexArray"]);

		leafRollRangeMin = (float)traits["leafRollRangeMin"];
		leafRollRangeMax = (float)traits["leafRollRangeMax"];
		lobeRotationModMin = (float)traits["lobeRotationModMin"];
		lobeRotationModMax = (float)traits["lobeRotationModMax"];
		lobeRotationFrequency = (int)traits["lobeRotationFrequency"];
		lobeTimeModMin = (float)traits["lobeTimeModMin"];
		lobeTimeModMax = (float)traits["lobeTimeModMax"];
		lobeTimeFrequencyPerUnit = (float)traits["lobeTimeFrequencyPerUnit"];
		lobePatternCumulativeAngle = (float)traits["lobePatternCumulativeAngle"];
		stemSlicesPerUnit = (float)traits["stemSlicesPerUnit"];
		lobePatternColor = (Color)traits["lobePatternColor"];
		spineColor = (Color)traits["spineColor"];
		spineBoost = (float)traits["spineBoost"];
		subStemsTaperTime = (float)traits["subStemsTaperTime"];
		mainStemTaperTime = (float)traits["mainStemTaperTime"];
		bPFrequencyModSubstem = (float)traits["bPFrequencyModSubstem"];
		bPFrequencyModSubstemFork = (float)traits["bPFrequencyModSubstemFork"];
		stemSplineExtraCurves = (int)traits["stemSplineExtraCurves"];
		// Read from the leafScaleModOverTime key, which differs from the field name.
		leafScaleOverTime = (TwoPartGradient)traits["leafScaleModOverTime"];
	}
}
