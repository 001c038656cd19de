/*
 * Turns draws from a random source into one configured value, and randomType picks its kind:
 * integers, floats, lists, gradients, option picks, weighted picks, vectors or textures. The work
 * runs in two steps. RollFromSeed or RandomizeIgnoreSeed fills randomVals with draws between 0 and
 * 1, each optionally narrowed to a band above a linked gene's value. SetValue then maps those
 * stored draws onto the type's ranges or option lists. Because the draws are kept, SetValue can
 * run again, with or without the secondary jitter, without advancing the main random source.
 * GetValue reads the mapped result back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Randomizer : MonoBehaviour {
  public int order = -1;
  public bool dontRandomize;
  /// <summary>
  /// Selects which group of fields below is read, both when drawing in Randomize and when mapping
  /// in SetValues.
  /// </summary>
  public randomTypes randomType;

  [HideInInspector]
  private System.Random randomizer;

  [HideInInspector]
  private System.Random secondaryRandomizer;
  public bool mapToGrowth;
  public bool notGrowthGeneMappable;
  /// <summary>
  /// The jitter in GetRandomValFromArray applies only when this flag and the argument passed to
  /// SetValue are both true.
  /// </summary>
  public bool secondaryRandomization;
  /// <summary>
  /// Total width of that jitter, centred on the stored draw: 0.2 moves a draw by up to 0.1 either
  /// way, and the result is then clamped to 0..1.
  /// </summary>
  public float secondaryRandomizationRange;

  [HideInInspector, Range(0f, 1f)]
  public float geneRange = .25f;

  //integerRange
  public int minIntegerRange;
  public int maxIntegerRange;
  public int valueIntegerRange;

  //integerOptions
  public List<int> optionsIntegerOptions;
  public int valueIntegerOptions;

  //floatRange
  public float minFloatRange;
  public float maxFloatRange;
  public float valueFloatRange;
  /// <summary>
  /// Also read for the gene type; when set, an extra draw is stored first and used only to choose
  /// the sign.
  /// </summary>
  public bool randomSignFloatRange;

  //integerRangeArray
  public int minLengthIntRangeArray;
  public int maxLengthIntRangeArray;
  public int minValueIntRangeArray;
  public int maxValueIntRangeArray;
  /// <summary>
  /// Ends up holding the mapped length plus one elements, because the loops in Randomize and
  /// SetValues run to len + 1.
  /// </summary>
  public List<int> valueIntRangeArray;

  //integerOptionsArray
  public int minLengthIntegerOptionsArray;
  public int maxLengthIntegerOptionsArray;
  public List<int> optionsIntegerOptionsArray;
  public List<int> valueIntegerOptionsArray;

  //floatRangeArray
  public int minLengthFloatRangeArray;
  public int maxLengthFloatRangeArray;
  public float minValueFloatRangeArray;
  public float maxValueFloatRangeArray;
  public List<float> valueFloatRangeArray;

  //floatOptionsArray
  public int minLengthFloatOptionsArray;
  public int maxLengthFloatOptionsArray;
  public List<float> optionsFloatOptionArray;
  public List<float> valueFloatOptionsArray;

  //twoPartGradientRange
  public float minStartTwoPartGradient;
  public float maxStartTwoPartGradient;
  public float minMidTwoPartGradient;
  public float maxMidTwoPartGradient;
  public float minEndTwoPartGradient;
  public float maxEndTwoPartGradient;
  public float minTimeTwoPartGradient;
  public float maxTimeTwoPartGradient;
  public TwoPartGradient valueTwoPartGradient;

  //gameObjectOptions
  public List<GameObject> optionsGameObjectOptions;
  public GameObject valueGameObjectOptions;

  //colorOptions
  public List<Color> optionsColorOptions;
  public Color valueColorOptions;

  //boolOdds
  public float oddsBoolOdds;
  /// <summary>
  /// Holds the uniform draw, not the bool; GetValue compares it with oddsBoolOdds, so odds of 0.3
  /// with a draw of 0.25 gives true.
  /// </summary>
  public float valueBoolOdds;

  //randomizerOdds
  public List<Randomizer> randomizersRandomizerOdds;
  /// <summary>
  /// Weights matched to randomizersRandomizerOdds by index; they need not sum to 1 because the roll
  /// is scaled by their total.
  /// </summary>
  public List<float> oddsRandomizerOdds;
  public Randomizer valueRandomizerOdds;

  //vector3
  public Vector3 vector3Min;
  public Vector3 vector3Max;
  public Vector3 vector3Value;

  //textureOptions
  public List<Texture> optionsTextureOptions;
  public Texture valueTextureOptions;

  /// <summary>
  /// When set, its value, cast to float, sets the lower edge of every draw made for this
  /// randomizer.
  /// </summary>
  public Gene gene;


  /// <summary>
  /// Draws from the last Randomize call; it stays null until a roll happens, so SetValue needs a
  /// prior roll.
  /// </summary>
  private List<float> randomVals = null;
  private bool secondaryRandomizationIsOn = false;

  /// <summary>
  /// Both sources come from the nearest HasTraits among the parents, so all randomizers under it
  /// share one seeded stream, and the order in which they roll changes each result.
  /// </summary>
  public void RollFromSeed() {
    randomizer = GetComponentInParent<HasTraits>().randomizer;
    secondaryRandomizer = GetComponentInParent<HasTraits>().secondaryRandomizer;
    Randomize();
  }

  /// <summary>
  /// Maps the stored draws again without drawing new primary values, so repeated calls with false
  /// give the same result.
  /// </summary>
  public void SetValue(bool modifyForSecondary) {
    secondaryRandomizationIsOn = modifyForSecondary;
    SetValues();
  }

  /// <summary>
  /// Only the primary source is replaced here.
  /// </summary>
  public void RandomizeIgnoreSeed() { //used for just messing around when not a phytotron
    randomizer = new System.Random();
    Randomize();
  }

  public enum randomTypes {
    integerRange,
    floatRange,
    integerRangeArray,
    integerOptionsArray,
    floatRangeArray,
    floatOptionsArray,
    twoPartGradientRange,
    integerOptions,
    gameObjectOptions,
    colorOptions,
    boolOdds,
    randomizerOdds,
    gene,
    vector3,
    textureOptions,
  }//enum randomTypes

  /// <summary>
  /// Each type consumes a fixed number of draws, except the array types, where the count depends on
  /// the rolled length. This keeps later randomizers sharing the stream in step.
  /// </summary>
  private void Randomize() {
    randomVals = new List<float>();
    int len;

    switch (randomType) {
      case randomTypes.integerRange:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.floatRange:
      case randomTypes.gene:
        // The sign draw goes first so that the magnitude draw is always the last entry, which
        // SetValues reads at Count - 1.
        if (randomSignFloatRange)
          randomVals.Add(GetGeneMappedRandomVal());

        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.integerOptions:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.gameObjectOptions:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.colorOptions:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.integerRangeArray:
        randomVals.Add(GetGeneMappedRandomVal());
        // With a length range of 1 to 3 and a first draw of 0.5, this gives 2, so three element
        // draws follow at indices 1 to 3.
        len = MapIntInRange(minLengthIntRangeArray, maxLengthIntRangeArray, randomVals[0]);
        for (int i = 0; i < len + 1; i++) {
          randomVals.Add(GetGeneMappedRandomVal());
        }
        break;

      case randomTypes.integerOptionsArray:
        randomVals.Add(GetGeneMappedRandomVal());
        len = MapIntInRange(minLengthIntegerOptionsArray, maxLengthIntegerOptionsArray, randomVals[0]);
        for (int i = 0; i < len + 1; i++) {
          randomVals.Add(GetGeneMappedRandomVal());
        }
        break;

      case randomTypes.floatRangeArray:
        randomVals.Add(GetGeneMappedRandomVal());
        len = MapIntInRange(minLengthFloatRangeArray, maxLengthFloatRangeArray, randomVals[0]);
        for (int i = 0; i < len + 1; i++) {
          randomVals.Add(GetGeneMappedRandomVal());
        }
        break;

      case randomTypes.floatOptionsArray:
        randomVals.Add(GetGeneMappedRandomVal());
        len = MapIntInRange(minLengthFloatOptionsArray, maxLengthFloatOptionsArray, randomVals[0]);
        for (int i = 0; i < len + 1; i++) {
          randomVals.Add(GetGeneMappedRandomVal());
        }
        break;

      case randomTypes.twoPartGradientRange:
        randomVals.Add(GetGeneMappedRandomVal());
        randomVals.Add(GetGeneMappedRandomVal());
        randomVals.Add(GetGeneMappedRandomVal());
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.boolOdds:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.randomizerOdds:
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.vector3:
        randomVals.Add(GetGeneMappedRandomVal());
        randomVals.Add(GetGeneMappedRandomVal());
        randomVals.Add(GetGeneMappedRandomVal());
        break;

      case randomTypes.textureOptions:
        randomVals.Add(GetGeneMappedRandomVal());
        break;
      default:
        Debug.LogError("Bad Randomizer Type");
        break;
    }//switch
  }//Randomize()

  private void SetValues() {
    // The draws were still made in Randomize, so skipping here leaves the inspector values without
    // shifting the shared stream.
    if (dontRandomize)
      return;

    int listCount;
    switch (randomType) {
      case randomTypes.integerRange:
        valueIntegerRange = MapIntInRange(minIntegerRange, maxIntegerRange, GetRandomValFromArray(0));
        break;
      case randomTypes.floatRange:
      case randomTypes.gene:
        float sign = 1f;
        if (randomSignFloatRange) {
          List<float> randomSigns = new List<float>();
          randomSigns.Add(+1);
          randomSigns.Add(-1);
          // Rounding picks +1 for draws up to 0.5 and -1 above it; for example, 0.7 maps to index
          // 1, giving -1.
          sign = (float)MapItemFromList(randomSigns, GetRandomValFromArray(0));
        }


        valueFloatRange = sign * MapFloatInRange(minFloatRange, maxFloatRange, GetRandomValFromArray(randomVals.Count - 1));
        break;

      case randomTypes.integerOptions:
        valueIntegerOptions = (int)MapItemFromList(optionsIntegerOptions, GetRandomValFromArray(0));
        break;

      case randomTypes.gameObjectOptions:
        valueGameObjectOptions = (GameObject)MapItemFromList(optionsGameObjectOptions, GetRandomValFromArray(0));
        break;

      case randomTypes.colorOptions:
        valueColorOptions = (Color)MapItemFromList(optionsColorOptions, GetRandomValFromArray(0));
        break;

      case randomTypes.integerRangeArray:
        // The length reads randomVals[0] directly rather than through GetRandomValFromArray.
        // Jitter therefore never changes the count, and indices i + 1 stay inside randomVals.
        listCount = MapIntInRange(minLengthIntRangeArray, maxLengthIntRangeArray, randomVals[0]);
        valueIntRangeArray = new List<int>();
        for (int i = 0; i < listCount + 1; i++) {
          valueIntRangeArray.Add(MapIntInRange(minValueIntRangeArray, maxValueIntRangeArray, GetRandomValFromArray(i + 1)));
        }
        break;

      case randomTypes.integerOptionsArray:
        listCount = MapIntInRange(minLengthIntegerOptionsArray, maxLengthIntegerOptionsArray, randomVals[0]);
        valueIntegerOptionsArray = new List<int>();
        for (int i = 0; i < listCount + 1; i++) {
          valueIntegerOptionsArray.Add((int)MapItemFromList(optionsIntegerOptionsArray, GetRandomValFromArray(i + 1)));
        }
        break;

      case randomTypes.floatRangeArray:
        listCount = MapIntInRange(minLengthFloatRangeArray, maxLengthFloatRangeArray, randomVals[0]);
        valueFloatRangeArray = new List<float>();
        for (int i = 0; i < listCount + 1; i++) {
          valueFloatRangeArray.Add(MapFloatInRange(minValueFloatRangeArray, maxValueFloatRangeArray, GetRandomValFromArray(i + 1)));
        }
        break;

      case randomTypes.floatOptionsArray:
        listCount = MapIntInRange(minLengthFloatOptionsArray, maxLengthFloatOptionsArray, randomVals[0]);
        valueFloatOptionsArray = new List<float>();
        for (int i = 0; i < listCount + 1; i++) {
          valueFloatOptionsArray.Add((float)MapItemFromList(optionsFloatOptionArray, GetRandomValFromArray(i + 1)));
        }
        break;

      case randomTypes.twoPartGradientRange:
        float start = MapFloatInRange(minStartTwoPartGradient, maxStartTwoPartGradient, GetRandomValFromArray(0));
        float mid = MapFloatInRange(minMidTwoPartGradient, maxMidTwoPartGradient, GetRandomValFromArray(1));
        float end = MapFloatInRange(minEndTwoPartGradient, maxEndTwoPartGradient, GetRandomValFromArray(2));
        float time = MapFloatInRange(minTimeTwoPartGradient, maxTimeTwoPartGradient, GetRandomValFromArray(3));
        valueTwoPartGradient = new TwoPartGradient(start, mid, end, time);
        break;

      case randomTypes.boolOdds:
        // Stored as a plain uniform value; the odds comparison happens in GetValue.
        valueBoolOdds = MapFloatInRange(0f, 1f, GetRandomValFromArray(0));
        break;

      case randomTypes.randomizerOdds:
        float totalOdds = 0;
        foreach (float val in oddsRandomizerOdds)
          totalOdds += val;
        // Weighted pick: with odds [1, 3] the total is 4, and a draw of 0.3 rolls 1.2. That passes
        // the first cumulative value of 1 and stops at 4, choosing index 1.
        float roll = MapFloatInRange(0f, totalOdds, GetRandomValFromArray(0));

        float cumulativeOdds = 0;
        for (int i = 0; i < randomizersRandomizerOdds.Count; i++) {
          cumulativeOdds += oddsRandomizerOdds[i];
          // If no entry qualifies, valueRandomizerOdds keeps its previous reference.
          if (roll <= cumulativeOdds) {
            valueRandomizerOdds = randomizersRandomizerOdds[i];
            break;
          }
        }
        break;

      case randomTypes.vector3:
        vector3Value = new Vector3(MapFloatInRange(vector3Min.x, vector3Max.x, GetRandomValFromArray(0)),
                                    MapFloatInRange(vector3Min.y, vector3Max.y, GetRandomValFromArray(1)),
                                    MapFloatInRange(vector3Min.z, vector3Max.z, GetRandomValFromArray(2)));

        break;

      case randomTypes.textureOptions:
        valueTextureOptions = (Texture)MapItemFromList(optionsTextureOptions, GetRandomValFromArray(0));
        break;
      default:
        Debug.LogError("Bad Randomizer Type");
        break;

    }//switch
  }//SetValues()

  public virtual object GetValue() {
    switch (randomType) {
      case randomTypes.integerRange:
        return valueIntegerRange;
      case randomTypes.floatRange:
      case randomTypes.gene:
        return valueFloatRange;
      case randomTypes.integerOptions:
        return valueIntegerOptions;
      case randomTypes.colorOptions:
        return valueColorOptions;
      case randomTypes.gameObjectOptions:
        return valueGameObjectOptions;
      case randomTypes.integerRangeArray:
        return valueIntRangeArray;
      case randomTypes.integerOptionsArray:
        return valueIntegerOptionsArray;
      case randomTypes.floatRangeArray:
        return valueFloatRangeArray;
      case randomTypes.floatOptionsArray:
        return valueFloatOptionsArray;
      case randomTypes.twoPartGradientRange:
        return valueTwoPartGradient;
      case randomTypes.boolOdds:
        return valueBoolOdds <= oddsBoolOdds;
      case randomTypes.randomizerOdds:
        // Returns the chosen randomizer's current value, so that randomizer needs its own roll and
        // SetValue.
        return valueRandomizerOdds.GetValue();
      case randomTypes.vector3:
        return vector3Value;
      case randomTypes.textureOptions:
        return valueTextureOptions;
      default:
        return null;
    }//switch
  }//GetValue()

  #region HelperFunctions
  /// <summary>
  /// Example: with a gene value of 0.3 and a geneRange of 0.25, the draw comes from 0.3 to 0.55.
  /// With a gene value of 0.9 the top is clamped, so the draw comes from 0.9 to 1.
  /// </summary>
  private float GetGeneMappedRandomVal() { //0f to 1f
    if (gene == null)
      return GetRandomFloatInRange(0f, 1f); //was rolling random to prevent twinning, but makes walk not reliable. random val will only be repeated in little twin shenanigns

    float geneMin = Mathf.Clamp01((float)gene.GetValue());
    float geneMax = Mathf.Clamp01((float)gene.GetValue() + geneRange);
    return GetRandomFloatInRange(geneMin, geneMax);
  }

  private float GetRandomValFromArray(int index) { //0f to 1f
    if (secondaryRandomizationIsOn && secondaryRandomization) {
      // The offset comes from the secondary source, so jittering never advances the primary stream
      // that the seeded rolls depend on.
      return Mathf.Clamp01(randomVals[index] + GetRandomFloatInRange(-.5f * secondaryRandomizationRange, .5f * secondaryRandomizationRange, true));
    }
    return randomVals[index];
  }

  private float GetRandomFloatInRange(float min, float max, bool secondaryRandom = false) {
    // Scales one NextDouble draw, which lies in [0, 1), linearly onto min..max.
    float rand = (float)(secondaryRandom ? secondaryRandomizer : randomizer).NextDouble();
    return min + (max - min) * rand;
  }

  private System.Object GetRandomItemFromList<T>(List<T> list) {
    return list[randomizer.Next(0, list.Count)];
  }

  private int MapIntInRange(int min, int max, float val) {
    // Rounds to the nearest integer, with halves going to the even neighbour, so each end value
    // gets half the share of an interior value. For example, 0..3 yields 0 only for draws below
    // 1/6.
    return Mathf.RoundToInt(min + (max - min) * val);
  }

  private float MapFloatInRange(float min, float max, float val) {
    return min + (max - min) * val;
  }

  private object MapItemFromList<T>(List<T> list, float val) {
    // Maps a 0..1 draw to an index from 0 to Count - 1. With three items, draws up to about 0.25
    // pick the first and draws above about 0.75 pick the last.
    return list[MapIntInRange(0, list.Count - 1, val)];
  }

  /// <summary>
  /// True when the chosen weight is not larger than any other weight, so the least likely option,
  /// or any option tied for least, counts as rare. Every other type returns false.
  /// </summary>
  public bool IsRare() {
    switch (randomType) {
      case randomTypes.randomizerOdds:
        int pickedIndex = randomizersRandomizerOdds.IndexOf(valueRandomizerOdds);
        var pickedOdds = oddsRandomizerOdds[pickedIndex];
        foreach (var otherOdds in oddsRandomizerOdds) {
          if (otherOdds < pickedOdds) { //found smaller numbth
            return false;
          }
        }
        return true;
      default:
        return false;
    }//switch
  }
  #endregion
}//class Randomizer
