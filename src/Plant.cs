/*
 * Builds a procedural plant from a trait dictionary. Generate decides whether a full rebuild is
 * needed and limits rebuilds to one plant per frame through a shared static flag and queue.
 * GenerateInternal tears down the previous build, creates per-plant materials and makes leaf,
 * flower and stem-unit templates under an inactive holder. It then spawns, grows and places each
 * main stem. The very first call builds the plant fully grown to measure flower spacing, which
 * later scales flowers and sets glow alpha. LateUpdate clears the per-frame flag, and Cleanup,
 * also run on destroy, frees the materials and every generated child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class Plant : HasTraits
{
    public Vector3 raisePlantInPotBy = Vector3.zero;
    public enum PlantType
    {
        Starter = 0,
        Prairie = 1,
        Forest = 2,
        Vine = 3,
        Cactus = 4,
        Night = 5,
        Giant = 6,
        Arctic = 7,
        Mushroom = 8,
        Fern = 9,
        Succulent = 10

    }

    /// <summary>
    /// Maps an enum name to a display name. Enum.Parse also accepts numeric strings, so "3" gives
    /// "Curling Vine", while "42" parses and falls through to "???"; a name matching no member
    /// throws ArgumentException.
    /// </summary>
    public static string NameFromSubtype(string subType)
    {
        PlantType plantType = (PlantType)Enum.Parse(typeof(PlantType), subType);

        switch(plantType)
        {
            case PlantType.Starter:
                return "Garden Plant";
            case PlantType.Prairie:
                return "Prairie Star";
            case PlantType.Forest:
                return "Forest Sprig";
            case PlantType.Vine:
                return "Curling Vine";
            case PlantType.Cactus:
                return "Cactus";
            case PlantType.Night:
                return "Cave Blossom";
            case PlantType.Giant:
                return "Tiny Tree";
            case PlantType.Arctic:
                return "Arctic??";
            case PlantType.Mushroom:
                return "Lil' Mushroom";
            case PlantType.Fern:
                return "Ancient Fern";
            case PlantType.Succulent:
                return "Desert Beauty";
            default:
                return "???";

        }
    }

    public PlantType plantType;
    public enum StemEndType { flower, leaf, none}
    public StemEndType stemEndType;

    public BranchableOptions mainStemBranchableOptions;
    public BranchableOptions subStemBranchableOptions;
    public BranchableOptions subStemForkBranchableOptions;

    public GameObject baseStemUnitPrefab;
    public GameObject stemPrefab;
    public GameObject subStemPrefab;
    public GameObject subStemForkPrefab;
    public GameObject flowerStemPrefab;

    /// <summary>
    /// Shared by all plants. SetStaticVars overwrites them on each rebuild, so they hold the
    /// prefabs of whichever plant generated most recently.
    /// </summary>
    public static GameObject subStemPF;
    public static GameObject flowerStemPF;
    public static GameObject subStemForkPf;

    private void SetStaticVars()
    {
        subStemForkPf = subStemForkPrefab;
        subStemPF = subStemPrefab;
        flowerStemPF = flowerStemPrefab;
    }

    public GameObject stemUnitPrefab;
    public GameObject leafPrefab;
    public GameObject flowerPrefab;

    public Material baseStemMaterial, baseFlowerPetalMaterial, baseFlowerCenterMaterial, baseLeafMaterial, baseGlowMaterial;
    public Material stemMaterial, flowerPetalMaterial, flowerCenterMaterial, leafMaterial, glowMaterial;

    /// <summary>
    /// growthTime holds the value of the last rebuild, and -1 means none yet. Generate compares
    /// clamped values, so -1 counts as 0.
    /// </summary>
    public float growthTime = -1f;
    public float blossomTime = -1f;

    /// <summary>
    /// Spacing ratios from AssignCrampMeasurements; -1 marks them unmeasured, which makes Generate
    /// run the measuring build first.
    /// </summary>
    float crampFactorAvgMin = -1f;
    float crampFactorAvgDistance = -1f;


    public bool leafy=true;
    public bool leafAtBaseOfStems = true;

    /// <summary>
    /// Static so all plants share one per-frame budget. The flag is set when a plant rebuilds and
    /// cleared in LateUpdate, and the queue orders plants that were turned away.
    /// </summary>
    public static bool plantGeneratedThisFrame = false;
    public static List<Plant> generationQueue = new List<Plant>();

    public List<Stem> mainStems;

    public bool flowering;

    public bool leavesCup;

    public bool vertexColors;

    public float offsetTimeMod = .05f;

    public float offsetBlossomTimeBoost = 10f;

    public bool makeSpines;
    public float windResistance=1f;
    public bool flowersGlow;

    public Vector3 mainStemScale = Vector3.one;

    public bool atLeastOneMainStemHasExtraCurves;

    public bool curlGrowthPattern;
    public bool overrideLeafRotation;

    public void Generate(float _growthTime, float _blossomTime, bool force=false )
    {
        // First call only: build fully grown with no bloom so every flower exists, then measure
        // their spacing. This build skips the frame throttle.
        if (crampFactorAvgMin < 0)
        {
            GenerateInternal(1f, 0f);
            AssignCrampMeasurements();
        }
        // Clamping makes out-of-range requests compare equal, e.g. 1.3 matches a stored 1. If
        // growth is unchanged, only the bloom shader value needs updating, so the geometry is
        // neither destroyed nor rebuilt.
        if (Mathf.Clamp01(growthTime).FloatsEqual(Mathf.Clamp01(_growthTime)) && !force)
        {
            if (!blossomTime.FloatsEqual(_blossomTime))
            {
                blossomTime = _blossomTime;
                flowerPetalMaterial.SetFloat("_bloom", blossomTime);
                flowerCenterMaterial.SetFloat("_bloom", blossomTime);
                if (glowMaterial != null)
                {
                    glowMaterial.SetFloat("_bloom", blossomTime);
                }
            }
        }
        else
        {
            if (!force)
            {
                // Another plant already rebuilt this frame, so join the queue once and return; a
                // later call can try again.
                if (plantGeneratedThisFrame)
                {
                    if (!generationQueue.Contains(this))
                    {
                        generationQueue.Add(this);
                    }
                    return;
                } else {
                    // While plants are waiting, only the head of the queue may rebuild, so
                    // rebuilds happen in the order plants were turned away. Other plants return
                    // without queuing.
                    if (generationQueue.Count > 0)
                    {
                        if (generationQueue[0] != this)
                        {
                            return;
                        }
                    }
                }
            }
            // Forced rebuilds reach here too, so they also leave the queue and use up this frame's
            // slot.
            if (generationQueue.Contains(this))
            {
                generationQueue.Remove(this);
            }
            plantGeneratedThisFrame = true;
            GenerateInternal(_growthTime, _blossomTime);
        }
    }

    private Color stemStartColor;
    private Color stemEndColor;

    public bool leavesUnfoldWithGrowth;

    private void GenerateInternal(float _growthTime, float _blossomTime)
    {
        growthTime = _growthTime;
        blossomTime = _blossomTime;
        // Cleanup destroys the old materials and children. Unity's == treats destroyed objects as
        // null, so GenerateMaterials then creates fresh ones.
        Cleanup();
        CreatePrimaryTraitDictionary();

        GenerateMaterials();

        SetStaticVars();


        // Inactive holder for the per-plant leaf, flower and stem-unit copies, which replace the
        // public prefab fields and serve as templates without showing in the scene. It is parented
        // under parentToThis at the end so the next Cleanup removes it.
        GameObject flatNotYetParentedPartsParent = new GameObject();
        flatNotYetParentedPartsParent.SetActive(false);


        GameObject leafPF = (GameObject)primaryTraits["leafPrefab"];

        leavesCup = (bool)primaryTraits["leafCup"];

        // The field now points to a scene copy rather than the asset, so the mesh and scale
        // changes below leave the trait's prefab untouched.
        leafPrefab = Instantiate(leafPF);

        leafPrefab.transform.parent = flatNotYetParentedPartsParent.transform;
        List<float> curlAmounts = new List<float>();
        curlAmounts.Add((float)primaryTraits["leafCurl"]);
        leafPrefab.GetComponent<Leaf>().GenerateMeshes(curlAmounts, leavesCup);
        Vector3 leafScaleMod = new Vector3((float)primaryTraits["leafScaleModX"], (float)primaryTraits["leafScaleModY"], (float)primaryTraits["leafScaleModZ"]);

        leafPrefab.transform.localScale = Vector3.Scale(leafScaleMod, leafPrefab.transform.localScale);
        leafPrefab.GetComponentInChildren<MeshRenderer>().sharedMaterial = leafMaterial;


        GameObject flowerPF = (GameObject)primaryTraits["flowerPrefab"];
        flowerPrefab = Instantiate(flowerPF);
        flowerPrefab.transform.parent = flatNotYetParentedPartsParent.transform;

        flowerPrefab.GetComponent<Flower>().ApplyMaterials(flowerCenterMaterial, 
            flowerPetalMaterial, flowersGlow?glowMaterial:null);

        flowerPrefab.GetComponent<Flower>().plant = this;

        Vector3 flowerScaleMod = new Vector3((float)primaryTraits["flowerScaleModX"], (float)primaryTraits["flowerScaleModYZ"], (float)primaryTraits["flowerScaleModYZ"]);

        Transform scaleThis = flowerPrefab.GetComponent <Flower>().scaleThis;
        scaleThis.localScale = Vector3.Scale(flowerScaleMod, scaleThis.localScale);

        if (stemEndType == StemEndType.flower)
        {
            // Crowded flowers shrink by .5+.5*clamp01(cramp), e.g. cramp .4 gives .7. During the
            // measuring build cramp is still -1, giving .5.
            scaleThis.localScale *= .5f+.5f* Mathf.Clamp01(crampFactorAvgMin);
        }

        stemUnitPrefab = Instantiate(baseStemUnitPrefab);
        stemUnitPrefab.transform.parent = flatNotYetParentedPartsParent.transform;



        Dictionary<string, object> currentTraits;

        int mainStemCount = (int)primaryTraits["mainStemCount"];

        List<int> shuffledSecondaryStemIndices = new List<int>();

        float secondaryStemsPlacementMin = (float)primaryTraits["secondaryStemsPlacementRadiusMin"];
        float secondaryStemsPlacementRange = (float)primaryTraits["secondaryStemsPlacementRadiusMax"]-secondaryStemsPlacementMin;


        // Indices 1 to count-1 in random order. Each secondary stem's slot in this list picks its
        // angle around the pot, so the stems are evenly spread but in a random sequence.
        if (mainStemCount > 1)
        {
            for (int i = 1; i < mainStemCount; i++)
            {
                shuffledSecondaryStemIndices.Add(i);
            }
            shuffledSecondaryStemIndices = shuffledSecondaryStemIndices.OrderBy(x => GetHandyRandomAndIterate()).ToList();

        }

        mainStems.Clear();

        float mainToSecondaryHeightDif = (float)primaryTraits["mainToSecondaryHeightDif"];

        bool anyStemHasExtraCurves = false;
        for (int mainstemIndex = 0; mainstemIndex < mainStemCount; mainstemIndex++)
        {

            if(mainstemIndex==0)
            {
                currentTraits = primaryTraits;
            } else
            {
                currentTraits = GetTraitDictionary(true);
                
            }
            //if any have extra curves, make at lest on that does.
            if (atLeastOneMainStemHasExtraCurves)
            {
                if ((int)currentTraits["stemSplineExtraCurves"] > 0)
                {
                    anyStemHasExtraCurves = true;
                }
                else
                {
                    // If no earlier stem had extra curves, the last one is given one. For stem 0,
                    // currentTraits is primaryTraits itself, so with a single stem this write
                    // changes the plant's primary traits.
                    if (!anyStemHasExtraCurves && mainstemIndex == mainStemCount - 1)
                    {
                        currentTraits["stemSplineExtraCurves"] = 1;
                    }
                }
            }

            Stem mainStem = Instantiate(stemPrefab).GetComponent<Stem>();
            mainStem.isMain = true;

            
            //tallest at start
            float mainstemHeightModByOrder = 1 - (float)mainstemIndex / mainStemCount;
            // Height falls linearly with index, and mainToSecondaryHeightDif sets by how much:
            // with dif .5 and 4 stems, stem 2 gets mod .5 and final .5*.5+.5 = .75 of stemLength.
            // Stem 0 always gets 1.
            float mainStemFinalHeightMod = mainToSecondaryHeightDif * mainstemHeightModByOrder + (1-mainToSecondaryHeightDif);
            float stemLength = (float)currentTraits["stemLength"]*mainStemFinalHeightMod;
            mainStem.stemLength = stemLength;
            mainStem.baseStemRadius = (float)currentTraits["stemRadius"];
            mainStem.growthValueTimeSpan = 1f;
            mainStem.branchTimeOnParent = 0f;




            mainStem.stemMaterial = stemMaterial;

            mainStem.transform.position = transform.position;
            mainStem.transform.parent = parentToThis;
            mainStem.transform.localEulerAngles = Vector3.zero;
            mainStem.branchableOptions = mainStemBranchableOptions;




           
            BranchingPattern branchingPattern = new BranchingPattern(this, currentTraits);
            float stemGrowthTime = growthTime;
            if (mainStemCount < 2)
            {
                stemGrowthTime = growthTime;
            } else
            {
                float extraModBase = .8f;//stem.length e.g. .8 is 20% shorter at most
                // Stems grow one after another. Earlier stems get .2+.8g, the current stem blends
                // its own progress with g, and later stems get 0. With 4 stems and g .6,
                // stemGrowingNow is 2: stems 0 and 1 get .68, stem 2 has leftover (.6-.5)/.25 = .4
                // giving .08+.48 = .56, and stem 3 gets 0. At g 1 every index is below 4, so all
                // stems reach 1.
                int stemGrowingNow = Mathf.FloorToInt(growthTime * mainStemCount);
                float stemMod = 1f/mainStemCount;
                if (mainstemIndex< stemGrowingNow)
                {
                    stemGrowthTime = 1-extraModBase+extraModBase*growthTime;
                }
                else if (mainstemIndex == stemGrowingNow)
                {
                    float leftoverStemTimePctg = (growthTime - stemMod* stemGrowingNow)/ stemMod ;
                    stemGrowthTime = (1 - extraModBase) * leftoverStemTimePctg + extraModBase * growthTime;
                } else
                {
                    stemGrowthTime = 0;
                }
            }

            // The stem generates before it is positioned, so the placement below moves the
            // finished stem.
            mainStem.Generate(this, null, branchingPattern, stemGrowthTime);

            if (mainstemIndex == 0)
            {
                branchingPattern = new BranchingPattern(this, primaryTraits);
                float primaryStemAngle = (float)primaryTraits["primaryStemAngle"] * Mathf.Deg2Rad;
                // The primary stem is offset in the XZ plane by the polar angle and radius from
                // its traits, keeping its rotation.
                mainStem.transform.position += new Vector3(Mathf.Cos(primaryStemAngle) * (float)primaryTraits["primaryStemPlacementRadius"],0 , Mathf.Sin(primaryStemAngle) * (float)primaryTraits["primaryStemPlacementRadius"] );
            } else
            {
                // The angle is 2π times the stem's shuffled slot over the slot count: with 3
                // secondary stems shuffled to [3,1,2], stem 1 sits at 2π/3. The stem also turns
                // about Y by that angle and moves out a random distance between the min and max
                // radius.
                float placementAngle = ((float)Math.PI*2)*((float)shuffledSecondaryStemIndices.IndexOf(mainstemIndex)/shuffledSecondaryStemIndices.Count);
                float placementDistance = secondaryStemsPlacementMin + secondaryStemsPlacementRange*GetHandyRandomAndIterate();
                mainStem.transform.localEulerAngles = new Vector3(mainStem.transform.eulerAngles.x, placementAngle*Mathf.Rad2Deg, mainStem.transform.eulerAngles.z);
                mainStem.transform.localPosition += new Vector3(Mathf.Cos(placementAngle) * placementDistance, 0, Mathf.Sin(placementAngle) * placementDistance);
            }
            
            mainStem.transform.localScale = mainStemScale;
            

            mainStems.Add(mainStem);


        }

        flatNotYetParentedPartsParent.transform.parent = parentToThis;
        randomizer = null;


    }


    public void UnBlossom()
    {
        // Only the petal and center shaders change; blossomTime keeps its value and the glow
        // material is left as is.
        flowerPetalMaterial.SetFloat("_bloom", 0);
        flowerCenterMaterial.SetFloat("_bloom", 0);
    }

    void GenerateMaterials()
    {
        if (stemMaterial == null)
        {
            stemMaterial = new Material(baseStemMaterial);
            stemStartColor = (Color)primaryTraits["stemStartColor"];
            stemEndColor = ((bool)primaryTraits["stemColorGradient"]) ? (Color)primaryTraits["stemEndColor"] : (Color)primaryTraits["stemStartColor"];

            stemMaterial.SetColor("_Color", stemStartColor);
            stemMaterial.SetColor("_Color2", stemEndColor);
        }
        // A rare stem start color stops the lamina from following the stem. The tint flag then
        // chooses between shading that base color and the trait's own lamina color. stemStartColor
        // is only assigned when the stem material is created, which Cleanup makes happen on every
        // rebuild.
        Color laminaColor = ((bool)primaryTraits["stemStartColor.isRare"])? (Color)primaryTraits["leafLaminaNewColor"] : stemStartColor;
        Color newLaminaColor;
        if ((bool)primaryTraits["leafLaminaColorIsTintOfStem"] )
        {
            newLaminaColor = laminaColor.DarkenOrLightenColor(1+(float)primaryTraits["leafLaminaColorTint"]);
        } else
        {
            newLaminaColor = (Color)primaryTraits["leafLaminaNewColor"];
        }

        if (leafMaterial == null)
        {
            leafMaterial = new Material(baseLeafMaterial);
            leafMaterial.SetTexture("_MainTex", (Texture)primaryTraits["leafTex"]);
            leafMaterial.SetColor("_RibColor", stemEndColor);
            leafMaterial.SetColor("_LaminaColor", newLaminaColor);

            bool isVariegated = (bool)primaryTraits["leafIsVariegated"];
            Color variegationColor = newLaminaColor;
            if (isVariegated )
            {
                variegationColor = laminaColor.DarkenOrLightenColor(1 + (float)primaryTraits["leafVariegationTint"]);
            }
            leafMaterial.SetColor("_VarigationColor", variegationColor);
        }
        if (flowerPetalMaterial == null)
        {
            flowerPetalMaterial = new Material(baseFlowerPetalMaterial);
            flowerPetalMaterial.SetColor("_Color1", (Color)primaryTraits["flowerPetalColor"]);

            Color colorAlt = ((bool)primaryTraits["flowerPetalHasTwoColors"])? (Color)primaryTraits["flowerPetalColorAlt"] : (Color)primaryTraits["flowerPetalColor"];


            flowerPetalMaterial.SetColor("_Color2", colorAlt);
            flowerPetalMaterial.SetColor("_EarlyBloomColor", newLaminaColor.DarkenOrLightenColor(.9f));
            // After the bloom value is set, the material goes to the Flower on the trait's prefab
            // asset rather than the scene copy, which receives it later through ApplyMaterials.
            flowerPetalMaterial.SetFloat("_bloom", blossomTime);

            (primaryTraits["flowerPrefab"] as GameObject).GetComponent<Flower>().ApplyChangesToPetalMaterial(flowerPetalMaterial);

            flowerCenterMaterial = new Material(baseFlowerCenterMaterial);
            flowerCenterMaterial.SetColor("_Color1", (Color)primaryTraits["flowerCenterColor"]);
            flowerCenterMaterial.SetColor("_Color2", (Color)primaryTraits["flowerCenterColor"]);

            if ((bool)primaryTraits["flowerColorIsGradient"])
            {
                flowerPetalMaterial.SetColor("_Color1End", (Color)primaryTraits["flowerGradientEndColor"]);
            } else
            {
                flowerPetalMaterial.SetColor("_Color1End", (Color)primaryTraits["flowerPetalColor"]);
            }

            flowerCenterMaterial.SetColor("_Color1", (Color)primaryTraits["flowerCenterColor"]);
            flowerCenterMaterial.SetColor("_EarlyBloomColor", newLaminaColor.DarkenOrLightenColor(.9f));
            flowerCenterMaterial.SetFloat("_bloom", blossomTime);

        }

        if(flowersGlow && glowMaterial==null)
        {
            glowMaterial = new Material(baseGlowMaterial);
            // Alpha grows with flower spread as .00125+.025*clamp01(factor*8), e.g. factor .05
            // gives .01125. In the measuring build the factor is -1, giving .00125.
            glowMaterial.SetColor("_Color", ((Color)primaryTraits["flowerPetalColor"])
            .ColorWAlpha(.00125f + .025f *Mathf.Clamp01(crampFactorAvgDistance*8f)));
        }
    }

    public void AssignCrampMeasurements()
    {
        float totalMinDist = 0f;
        float totalDist = 0f;
        int minDistCount = 0;
        int distCount = 0;

        // Compares every flower with every other flower under this object, so each pair counts
        // twice in the overall average. Inactive flowers, such as the template under the inactive
        // holder, are skipped because GetComponentsInChildren excludes them by default.
        foreach (Flower f in GetComponentsInChildren<Flower>())
        {
            float myMin = Mathf.Infinity;
            foreach (Flower other in GetComponentsInChildren<Flower>())
            {
                if (f != other)
                {
                    float dist = Vector3.Distance(f.transform.position, other.transform.position);

                    totalDist += dist;
                    distCount += 1;

                    if (dist < myMin)
                    {
                        myMin = dist;
                    }
                }
            }
            // A lone flower never finds a neighbor, so it is left out of the nearest-neighbor
            // average.
            if (!float.IsPositiveInfinity(myMin))
            {
                totalMinDist += myMin;
                minDistCount += 1;
            }
        }

        // With fewer than two flowers, both averages fall back to a huge value, which clamps to
        // full flower size and full glow.
        float avgMinDist = (minDistCount > 0)? totalMinDist / minDistCount: 10000000;
        float avgDist = (distCount>0)? totalDist / distCount : 10000000;

        float flowerScaleYZ =(float)primaryTraits["flowerScaleModYZ"]*.25f;
        // Nearest spacing in units of a quarter of the flower's YZ scale: avgMin .1 with scale .8
        // gives .1/.2 = .5. Any non-negative result stops Generate from measuring again.
        crampFactorAvgMin = avgMinDist / flowerScaleYZ;
        // The average distance is divided by .5, which doubles it.
        crampFactorAvgDistance = avgDist / .5f;

    }

    public float GrowthStageDurationMinutes()
    {
        // Read straight from the primary traits, so it is only valid after
        // CreatePrimaryTraitDictionary has run.
        return (float)primaryTraits["growthStageDurationMinutes"];
    }

    [ExecuteInEditMode]
    private void OnDestroy()
    {
        Cleanup();
    }


    public void Cleanup()
    {
        if (generationQueue.Contains(this))
        {
            generationQueue.Remove(this);
        }

        DestroyImmediate(stemMaterial);
        DestroyImmediate(leafMaterial);
        DestroyImmediate(flowerPetalMaterial);
        DestroyImmediate(flowerCenterMaterial);
        DestroyImmediate(glowMaterial);

        if (leafPrefab!=null)
        {
            leafPrefab.GetComponent<Leaf>().CleanUpMeshes();
        }

        // Includes inactive children, so the template holder is destroyed too. Destroying a parent
        // also destroys its descendants that are still listed here; Unity's == reports those as
        // null, so the check skips them.
        foreach (Transform t in parentToThis.GetComponentsInChildren<Transform>(true))
        {
            if (t != parentToThis && t != null)
            {
                if (t.gameObject != null)
                {
                    DestroyImmediate(t.gameObject);
                }
            }
        }
    }

    public void SetMaterialsPlacementTint(Color color)
    {
        // A non-null stemMaterial is the sign that GenerateMaterials has run for this plant.
        if(stemMaterial!=null)
        {
            stemMaterial.SetColor("_PlacementTint", color);
            leafMaterial.SetColor("_PlacementTint", color);
            flowerPetalMaterial.SetColor("_PlacementTint", color);
            flowerCenterMaterial.SetColor("_PlacementTint", color);
        }
    }

    void LateUpdate()
    {
        // Each plant's LateUpdate runs after all Updates, so the shared flag is clear again before
        // the next frame's Generate calls.
        plantGeneratedThisFrame = false;
    }


}
