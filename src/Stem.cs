/*
 * Builds a procedural stem and, through recursion, the plant's branches. Generate lays out a
 * bezier spline, sweeps rings of vertices along it into one flat-shaded triangle mesh, then places
 * branch points that spawn leaves, flowers or child stems and calls Generate on each child stem. A
 * child's growth derives from its branchTimeOnParent compared with the parent's growthTime and
 * growthTimeWithBoost, so parents must finish their own timing before children run. Start records
 * the rest rotation, and ApplyWind then swings the stem toward the horizontal wind every frame.
 * Random values come from the plant's shared randomizer and helpers, so the order of draws shapes
 * the output.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using UnityEngine.UI;

public class Stem : Branchable
{
    /// <summary>
    /// Radius at the base before the radius gradient, lobes and taper apply. For a child stem,
    /// SpawnBranchable derives it from the parent's radius.
    /// </summary>
    public float baseStemRadius = 1;
    /// <summary>
    /// Multiplies every control point after the first in GenerateSpline. Its ratio to the main
    /// stem's length also scales the branch point count.
    /// </summary>
    public float stemLength = 1;
    public BranchableOptions branchableOptions;
    public BezierSpline bezierSpline;
    public BranchingPattern branchingPattern;
    public Material stemMaterial;
    /// <summary>
    /// Random phase in [0, 1] drawn at the end of Generate. It shifts the sine in ApplyWind so that
    /// stems sway out of step.
    /// </summary>
    private float windOffset;
    /// <summary>
    /// Where this stem starts on the color gradient. Rings map their growth fraction into
    /// [initialColorTime, 1], and each child starts further along.
    /// </summary>
    public float initialColorTime;
    public bool isFork;
    public bool isMain;
    public bool vertexColors = false;
    /// <summary>
    /// Set on the first Generate call; any later call returns at once.
    /// </summary>
    private bool generated;

    public enum BranchableTypes
    {
        leaf, flower, subStem, subStemFork
    }

    /// <summary>
    /// The root stem takes growthT directly. A child takes a branch-time fraction of
    /// plant.growthTime.
    /// </summary>
    public float growthValue;
    public float branchTimeOnParent;
    public float growthValueTimeSpan;
    /// <summary>
    /// Spline time up to which the stem is built. It stays in [0.001, 1].
    /// </summary>
    public float growthTime;
    /// <summary>
    /// growthTime plus branchPointGrowthTimeBoost, capped at 1. Branch points at or beyond it are
    /// removed, and children read it to compute their own growthValue.
    /// </summary>
    public float growthTimeWithBoost;

    /// <summary>
    /// Targets that Generate copies or shrinks into the working fields below. The hot zone is cut
    /// short when growthTime is smaller than the target span.
    /// </summary>
    protected float targetHotZoneTimeSpan = 0.1f;
    protected float targetBranchPointGrowthTimeBoost = 0.2f;

    protected float hotZoneTimeSpan = 0.1f;
    protected float branchPointGrowthTimeBoost = 0.6f;

    private Stem parentStem;

    void Update()
    {
        ApplyWind();
    }

    void Start()
    {
        originalLocalRotation = transform.localRotation;
        ApplyWind();
    }

    void ApplyWind()
    {
        //rotation
        Vector3 windDirH = new Vector3(Weather.weather.windVelocity.x, 0, Weather.weather.windVelocity.z);
        // A zero horizontal wind has no direction to look along, so the stem is left as it is.
        if (windDirH.sqrMagnitude > 0.0001f)
        {
            if ((windDirH - Vector3.up).sqrMagnitude > 0.0001f)
            {
                // The tiny offset keeps LookRotation from receiving an exactly zero or degenerate
                // vector.
                Quaternion q = Quaternion.LookRotation(windDirH + Vector3.one * 0.000001f, Vector3.up);
                // The sine term ranges over 0 to 1, so the blend factor swings between 0 and
                // windResistance*windMag. Quaternion.Lerp clamps the factor, so strong wind holds
                // the stem fully turned rather than overshooting.
                transform.localRotation = Quaternion.Lerp(originalLocalRotation, q, plant.windResistance * Weather.weather.windMag * (0.5f + 0.5f * Mathf.Sin(2 * windOffset * Mathf.PI + Time.time * Weather.weather.windTimeSpeed)));
            }
        }
    }

    private Mesh stemMesh;

    private Quaternion originalLocalRotation;
    /// <summary>
    /// Order matters here: growth timing first, then the spline, the mesh and the branch points,
    /// and the end piece last. Child stems read this stem's growthTime and growthTimeWithBoost
    /// during their own Generate.
    /// </summary>
    public void Generate(Plant _plant, Stem _parentStem, BranchingPattern pattern, float growthT)
    {
        if (generated)
        {
            return;
        }

        generated = true;

        plant = _plant;

        parentStem = _parentStem;

        branchingPattern = pattern;

        if (parentStem == null)
        {
            growthValue = growthT;
        }
        else
        {
            // Example: parent growthTime 0.5, boosted 0.7, branchTimeOnParent 0.6 gives
            // (0.7-0.6)/0.2 = 0.5. A branch later along the parent gets a smaller value, down to 0
            // at the boosted end.
            float denom = (parentStem.growthTimeWithBoost - parentStem.growthTime);
            if (Mathf.Abs(denom) > 0)
            {
                growthValue = (parentStem.growthTimeWithBoost - branchTimeOnParent) / denom;
            }
            else
            {
                growthValue = 1;
            }
            growthValue = Mathf.Clamp01(growthValue);
            growthValue *= plant.growthTime;
        }

        // The random offset can push the value past 1, which the clamp catches.
        growthTime = Mathf.Clamp01(growthValue + _plant.GetHandyRandomAndIterate() * _plant.offsetTimeMod);

        // The floor keeps the division by growthTime in the ring loop away from zero.
        if (growthTime < 0.001f)
        {
            growthTime = 0.001f;
        }

        // Example: growthTime 0.5 gives hotZoneEnd 0.4 and a span of 0.1. growthTime 0.05 gives
        // hotZoneEnd 0 and a span of only 0.05.
        float hotZoneEnd = Mathf.Clamp01(growthTime - targetHotZoneTimeSpan);
        hotZoneTimeSpan = growthTime - hotZoneEnd;
        branchPointGrowthTimeBoost = targetBranchPointGrowthTimeBoost;

        growthTimeWithBoost = Mathf.Clamp01(growthTime + branchPointGrowthTimeBoost);


        GenerateSpline();

        List<float> evenlySpacedTimes = new List<float>(bezierSpline.GetEvenlySpacedTimes(branchingPattern.stemSlicesPerUnit));

        // Times past the growth point are dropped unless the plant curls, because the curl path
        // draws those times as a bent tip.
        List<float> allSplineTimes = evenlySpacedTimes.Where(x => plant.curlGrowthPattern || x <= growthTime).ToList();
        // The ring loop reads three times at once and stops two short of the end. Appending
        // growthTime twice therefore makes the last ring land exactly on it. Example: {0, 0.25,
        // 0.5} with growthTime 0.6 becomes {0, 0.25, 0.5, 0.6, 0.6}, which gives three segments.
        if (allSplineTimes.Count > 0 && allSplineTimes[allSplineTimes.Count - 1] <= growthTime)
        {
            allSplineTimes.Add(growthTime);
            allSplineTimes.Add(growthTime);
        }

        // Holds the stem mesh object, and later the branch points, under this stem.
        GameObject segmentHolder = new GameObject();
        segmentHolder.transform.parent = transform;

        int stemFaceCount = branchingPattern.stemFaceCount;
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<Color> vertexColorers = new List<Color>();

        Vector3 previousUp = Vector3.zero;
        float lobePatternAngle = 0;
        float flatten = 0;
        float overhang = 0;
        float curlT = 0;
        Vector3 basePos = Vector3.zero;
        Vector3 baseDir = Vector3.zero;
        Vector3 baseUp = Vector3.zero;

        // The curl is anchored at the first sampled time past growthTime. Its winding, flatten =
        // 6π(1 - growthTime), grows as the stem is less grown.
        if (plant.curlGrowthPattern && growthTime < 1)
        {
            int indexFirstAfter = allSplineTimes.FindIndex(x => x > growthTime);
            curlT = allSplineTimes[indexFirstAfter];
            var closestBeforeIndex = indexFirstAfter > 0 ? indexFirstAfter - 1 : 0;
            var curlTimeDiff = (1 - growthTime);
            flatten = Mathf.PI * 6 * curlTimeDiff;
            overhang = 0.25f;
            basePos = bezierSpline.GetPoint(curlT);
            baseDir = bezierSpline.GetDirection(curlT).normalized;
            baseUp = Vector3.Cross(baseDir, bezierSpline.GetDirection(allSplineTimes[closestBeforeIndex])).normalized;
            // The curl uses half of world up as its up vector, and the overhang formula scales it.
            baseUp = Vector3.up * 0.5f;
            curlStart = basePos;
            curlDirection = baseDir.normalized;
            curlUp = baseUp.normalized;

        }

        // Each pass builds one tube segment between the rings at cur and next. nextnext only
        // supplies the direction that sets the far ring's up vector.
        for (int curveNum = 0; curveNum < allSplineTimes.Count - 2; curveNum++)
        {
            float cur = allSplineTimes[curveNum];
            float next = allSplineTimes[curveNum + 1];
            float nextnext = allSplineTimes[curveNum + 2];
            
            // Fractions of the grown length, in [0, 1] for times up to growthTime. They feed the
            // radius gradient, the taper and the color time.
            float rTime = cur / growthTime;
            float nTime = next / growthTime;
            
            Vector3 dirPrev = bezierSpline.GetDirection(cur);
            Vector3 dirCur = bezierSpline.GetDirection(next);
            Vector3 dirNext = bezierSpline.GetDirection(nextnext);
            
            Vector3 posPrev = bezierSpline.GetPoint(cur);
            Vector3 posNext = bezierSpline.GetPoint(next);
            
            // Rings beyond growthTime are moved off the spline onto a curl around basePos. At
            // interpolator 0 the sine terms equal 1 and cancel, leaving basePos. At interpolator 1
            // the (1 - interpolator) factors vanish, leaving basePos + (baseDir - baseUp)/2 *
            // overhang.
            if (plant.curlGrowthPattern && cur >= growthTime)
            {
                //cur interpolator
                float curInterpolator = (cur - curlT) / (1 - curlT);
                float nextInterpolator = (next - curlT) / (1 - curlT);

                float flattening = Mathf.Lerp(0, flatten, curInterpolator);
                Vector3 overhangExtra = (baseDir / 2 - baseDir * Mathf.Sin(flattening + Mathf.PI / 2) / 2 * (1 - curInterpolator) - baseUp / 2 + baseUp * Mathf.Sin(-flattening * 0.5f + Mathf.PI / 2) / 2 * (1 - curInterpolator)) * overhang;
                
                float flatteningN = Mathf.Lerp(0, flatten, nextInterpolator);
                Vector3 overhangExtraN = (baseDir / 2 - baseDir * Mathf.Sin(flatteningN + Mathf.PI / 2) / 2 * (1 - nextInterpolator) - baseUp / 2 + baseUp * Mathf.Sin(-flatteningN * 0.5f + Mathf.PI / 2) / 2 * (1 - nextInterpolator)) * overhang;

                
                posPrev = basePos + overhangExtra;
                posNext = basePos + overhangExtraN;
            }

            // The bend plane between neighbouring directions orients each ring. A straight run has
            // a zero cross product, so down is used instead.
            Vector3 upPrev = Vector3.Cross(dirPrev, dirCur);
            Vector3 upNext = Vector3.Cross(dirCur, dirNext);
            
            if (dirPrev == dirCur) upPrev = Vector3.down;
            if (dirCur == dirNext) upNext = Vector3.down;
            
            // Blending with the previous up smooths twist between segments. previousUp starts at
            // zero, so the first ring uses half the raw value.
            upPrev = previousUp * 0.5f + upPrev * 0.5f;
            upNext = upPrev * 0.5f + upNext * 0.5f;
            previousUp = upPrev;

            //all ring vertex positions corresponding with this CurveNum point
            List<Vector3> prevPoints = new List<Vector3>();
            List<Vector3> prevNormals = new List<Vector3>();
            List<Color> prevVertexColors = new List<Color>();
            List<Vector3> nextPoints = new List<Vector3>();
            List<Vector3> nextNormals = new List<Vector3>();
            List<Color> nextVertexColors = new List<Color>();

            // Example: initialColorTime 0.4 and rTime 0.5 give 0.7. A child stem's colors
            // therefore continue from where it left its parent.
            float prevVertColorTime = initialColorTime + (1f - initialColorTime) * rTime;
            float nextVertColorTime = initialColorTime + (1f - initialColorTime) * nTime;
            float prevVertexColorLerp =
                branchingPattern.stemColorStartEnd.GetValueAtTime(prevVertColorTime);
            float nextVertexColorLerp =
                branchingPattern.stemColorStartEnd.GetValueAtTime(nextVertColorTime);
            // Face angles run from 360/stemFaceCount up to 360 degrees, plus the accumulated lobe
            // offset. The far ring adds one more lobePatternCumulativeAngle step, so it uses the
            // same angles as the next segment's near ring and the lobes spiral along the stem.
            for (int r = 0; r < stemFaceCount; r++)
            {
                //prevUp is the vector perpendicular to the direction dir
                float tempAngle = (((float) r + 1) / stemFaceCount) * 360 + lobePatternAngle;
                Vector3 aroundBasedOnNormalsPrev = Quaternion.AngleAxis(tempAngle, dirPrev) * upPrev.normalized;

                float prevLobeBoostAmount;
                float rMagPrev =
                    RadiusOfStemAtTimeAtAngle(rTime, tempAngle,cur,  out prevLobeBoostAmount);
                // The lobe amount lies in [-1, 1]. The eighth power makes it non-negative and
                // sharp, so only peaks get the spine boost. For example, 0.9 gives about 0.43 and
                // 0.5 gives about 0.004.
                prevLobeBoostAmount = Mathf.Pow(prevLobeBoostAmount, 8);
                rMagPrev *= (1 + branchingPattern.spineBoost * prevLobeBoostAmount);

                Vector3 endWithOffsetPrev = posPrev + aroundBasedOnNormalsPrev * rMagPrev;

                prevPoints.Add(endWithOffsetPrev);
                prevNormals.Add(aroundBasedOnNormalsPrev);
                
                float tempAngleNext = (((float) r + 1) / stemFaceCount) * 360 + lobePatternAngle + branchingPattern.lobePatternCumulativeAngle;
                Vector3 aroundBasedOnNormalsNext = Quaternion.AngleAxis(tempAngleNext, dirCur) * upNext.normalized;

                float nextLobeBoostAmount;
                float rMagNext =
                    RadiusOfStemAtTimeAtAngle(nTime, tempAngleNext,next,  out nextLobeBoostAmount);
                nextLobeBoostAmount = Mathf.Pow(nextLobeBoostAmount, 8);
                rMagNext *= (1 + branchingPattern.spineBoost * nextLobeBoostAmount);

                Vector3 endWithOffsetNext = posNext + aroundBasedOnNormalsNext * rMagNext;


                nextPoints.Add(endWithOffsetNext);
                nextNormals.Add(aroundBasedOnNormalsNext);
                

                // The same boost blends each ring color toward spineColor, so widened spines are
                // also tinted.
                if (plant.vertexColors)
                {
                    prevVertexColors.Add(Color.Lerp(ColorOfStemAtTimeAtAngle(rTime, tempAngle), branchingPattern.spineColor, prevLobeBoostAmount));
                    nextVertexColors.Add(Color.Lerp(ColorOfStemAtTimeAtAngle(nTime, tempAngleNext), branchingPattern.spineColor, nextLobeBoostAmount));
                }
            }

            // Each face quad becomes two triangles with their own unshared vertices. Both take one
            // face normal, giving flat shading. The last face wraps its neighbour index back to 0.
            for (int t = 0; t < stemFaceCount; t++)
            {
                int thisIndex = t;
                int nextIndex = t + 1;
                if (nextIndex == stemFaceCount) nextIndex = 0;

                verts.Add(prevPoints[thisIndex]);
                verts.Add(prevPoints[nextIndex]);
                verts.Add(nextPoints[thisIndex]);
                var edgeAround = prevPoints[thisIndex] - prevPoints[nextIndex];
                Vector3 edgeAlong = prevPoints[thisIndex] - nextPoints[thisIndex];
                Vector3 faceNormal = Vector3.Cross(edgeAround, edgeAlong);
                normals.Add(faceNormal);
                normals.Add(faceNormal);
                normals.Add(faceNormal);
                // Every vertex is new, so the next index is simply the current count.
                tris.Add(tris.Count);
                tris.Add(tris.Count);
                tris.Add(tris.Count);

                // The U coordinate carries the stemColorStartEnd value for the ring; V is always
                // 0.
                uvs.Add(new Vector2(prevVertexColorLerp, 0));
                uvs.Add(new Vector2(prevVertexColorLerp, 0));
                uvs.Add(new Vector2(nextVertexColorLerp, 0));

                if (plant.vertexColors)
                {
                    vertexColorers.Add(prevVertexColors[thisIndex]);
                    vertexColorers.Add(prevVertexColors[nextIndex]);
                    vertexColorers.Add(nextVertexColors[thisIndex]);
                }

                verts.Add(nextPoints[thisIndex]);
                verts.Add(prevPoints[nextIndex]);
                verts.Add(nextPoints[nextIndex]);
                normals.Add(faceNormal);
                normals.Add(faceNormal);
                normals.Add(faceNormal);
                tris.Add(tris.Count);
                tris.Add(tris.Count);
                tris.Add(tris.Count);

                uvs.Add(new Vector2(nextVertexColorLerp, 0));
                uvs.Add(new Vector2(prevVertexColorLerp, 0));
                uvs.Add(new Vector2(nextVertexColorLerp, 0));

                if (plant.vertexColors)
                {
                    vertexColorers.Add(nextVertexColors[thisIndex]);
                    vertexColorers.Add(prevVertexColors[nextIndex]);
                    vertexColorers.Add(nextVertexColors[nextIndex]);
                }
            }

            // Advances the spiral by one step per segment, matching the extra step already used by
            // the far ring.
            lobePatternAngle += branchingPattern.lobePatternCumulativeAngle;
        }
        
        // All segments go into one mesh per stem. OnDestroy frees it.
        stemMesh = new Mesh();
        stemMesh.SetVertices(verts);
        stemMesh.SetTriangles(tris, 0);
        stemMesh.SetNormals(normals);
        stemMesh.SetUVs(0, uvs);
        
        if (plant.vertexColors)
        {
            stemMesh.SetColors(vertexColorers);
        }
        
        GameObject stemSeg = Instantiate(plant.stemUnitPrefab);

        stemSeg.GetComponent<MeshFilter>().sharedMesh = stemMesh;
        stemSeg.transform.parent = transform;


        // The segment ends up under segmentHolder.
        stemSeg.transform.parent = segmentHolder.transform;
        stemSeg.GetComponent<MeshRenderer>().sharedMaterial = stemMaterial;
        


        // Example: frequency 6 on a stem half the main stem's length rounds to 3. A sub-stem
        // modifier of 0.5 then gives 1.5, and the loop below runs while i < 1.5, placing 2 points.
        float branchPointCount = Mathf.RoundToInt(branchingPattern.branchPointFrequency *
                                                                 (stemLength / MainStem().stemLength));

        branchPointCount *= isMain ? 1 :
            isFork
                ? branchingPattern.bPFrequencyModSubstemFork
                : branchingPattern.bPFrequencyModSubstem;
        List<float> branchableTimes = new List<float>();
        for (int i = 0; i < branchPointCount; i++)
        {
            // Example: start 0.2, end 0.8, two points. Normalized values 1/3 and 2/3 lerp to 0.4
            // and 0.6, and the added (0.8-0.2)/3 = 0.2 shifts them to 0.6 and 0.8, so the last
            // point sits on the end time.
            float normalized = (i + 1) / (branchPointCount + 1);
            float curveParameter = Mathf.Lerp(branchingPattern.startEndBranchTime.x,
                branchingPattern.startEndBranchTime.y,
                normalized) + (branchingPattern.startEndBranchTime.y - branchingPattern.startEndBranchTime.x) /
                (branchPointCount + 1);

            branchableTimes.Add(curveParameter);
        }


        float branchPointRotationPatternCumulative = 0; //totally arbitrary unit, randomize whenever a 0 appears in branchPoint
        for (int posOnStem = 0; posOnStem < branchableTimes.Count; posOnStem++)
        {
            float branchPointProportion =
                branchableTimes[posOnStem]; //represents proportion of BPs along length of this curve, growthTime constrained

            // Returns the proportion unchanged, so spline time equals proportion.
            float timeOfBranchOnStem = GetTimeOnSplineGivenProportion(allSplineTimes, branchPointProportion);
            float adjustedTime = branchPointProportion;
            float timeOfBranchPoint = timeOfBranchOnStem;

            // Points from hotZoneEnd through the boosted end are squeezed into the hot zone just
            // below the tip. Example: growthTime 0.5, hotZoneEnd 0.4, span 0.1, boost 0.2.
            // Proportion 0.45 maps to 0.4. Proportion 0.6 gives remainderZone max(0.5, 0.5) and
            // maps to 0.45, and any later point is floored at the same 0.45.
            if (branchPointProportion >= hotZoneEnd && branchPointProportion <= growthTimeWithBoost)
            {
                float remainderZone = Mathf.Max(growthTime, 1-Mathf.Clamp01((branchPointProportion-growthTime)/branchPointGrowthTimeBoost));
                adjustedTime = hotZoneEnd + hotZoneTimeSpan * (1 - remainderZone);
                
                timeOfBranchPoint = GetTimeOnSplineGivenProportion(allSplineTimes, adjustedTime);
            }


            

            // The branch point starts with no local rotation. It is rotated only after its
            // children are placed, so the whole cluster turns together.
            GameObject branchPoint = new GameObject();
            branchPoint.transform.position = bezierSpline.GetPoint(timeOfBranchPoint);
            branchPoint.transform.parent = transform;
            branchPoint.transform.localEulerAngles = Vector3.zero;
            branchPoint.name = "branchpoint " + branchPointProportion;
            branchPoint.AddComponent<BranchPoint>();

            // The pattern lists cycle by branch point index, so short patterns repeat along the
            // stem.
            int branchableCount =
                branchingPattern.branchablePerBranchPoint[posOnStem % branchingPattern.branchablePerBranchPoint.Count];

            // Points past branchableTypeToSecondaryTime switch to the secondary pattern and the
            // late option list.
            List<List<int>> thisBranchPointsAccessPatternOfBranchableTypes =
                branchPointProportion > branchingPattern.branchableTypeToSecondaryTime
                    ? branchingPattern.secondaryBranchableTypePattern
                    : branchingPattern.primaryBranchableTypePattern;

            List<Stem.BranchableTypes> branchableTypeOptions =
                branchPointProportion > branchingPattern.branchableTypeToSecondaryTime
                    ? branchableOptions.lateBranchableOptions
                    : branchableOptions.earlyBranchableOptions;

            // With no options, the point gets no branchables, no rotation and no child stems, and
            // the cumulative rotation does not advance.
            if (branchableTypeOptions.Count > 0)
            {
                List<int> accessPatternList =
                    thisBranchPointsAccessPatternOfBranchableTypes[posOnStem %
                                                                   thisBranchPointsAccessPatternOfBranchableTypes
                                                                       .Count];

                for (int b = 0; b < branchableCount; b++)
                {
                    // Both modulos wrap, so pattern entries and counts of any size stay inside the
                    // option list.
                    int singleBranchableAccessIndex = accessPatternList[b % accessPatternList.Count] %
                                                      branchableTypeOptions.Count;
                    BranchableTypes thisBranchableToSpawnType = branchableTypeOptions[singleBranchableAccessIndex];

                    GameObject holder = SpawnBranchable(thisBranchableToSpawnType, growthTime, timeOfBranchOnStem,adjustedTime, out float rotationDown);

                    holder.transform.parent = branchPoint.transform;


                    
                    // Spreads the branchables evenly around the point. Example: with 3
                    // branchables, angles are 120, 240 and 360 degrees.
                    float angleAround = (float) (b + 1) / branchableCount * Mathf.PI * 2;
                    Vector3 dirAng = new Vector3(Mathf.Cos(angleAround), 0, Mathf.Sin(angleAround));

                    // Random roll on X, yaw opposite to the spread angle, and the type's downward
                    // tilt on Z.
                    holder.transform.localEulerAngles = new Vector3(
                        plant.GetHandyRandomInRange(branchingPattern.leafRollRangeMin,
                            branchingPattern.leafRollRangeMax),
                        360 - angleAround * Mathf.Rad2Deg, rotationDown);


                    // Uses the spline direction's components as Euler angles, then adds 120
                    // degrees on X and flips every odd-indexed leaf by 180 degrees on Y.
                    if (plant.overrideLeafRotation && thisBranchableToSpawnType == BranchableTypes.leaf)
                    {
                        holder.transform.localEulerAngles = bezierSpline.GetDirection(timeOfBranchOnStem);
                        holder.transform.localEulerAngles = new Vector3(
                            holder.transform.localEulerAngles.x + 120, 
                            holder.transform.localEulerAngles.y + (b % 2 == 0 ? 0 : 180),
                            holder.transform.localEulerAngles.z);
                    }

                    holder.transform.localPosition = Vector3.zero;

                    // Leaves and flowers are moved against the spread direction by the stem radius
                    // there. Child stems move outward by that radius minus their own base radius,
                    // so a thicker child sits less far out.
                    if (thisBranchableToSpawnType != BranchableTypes.subStem &&
                        thisBranchableToSpawnType != BranchableTypes.subStemFork)
                    {
                        holder.transform.position -= dirAng.normalized * RadiusOfStemAtTimeAtAngle(timeOfBranchPoint, angleAround * Mathf.Rad2Deg,timeOfBranchOnStem, out _);
                    }
                    else
                    {
                        float outwardOffset = RadiusOfStemAtTimeAtAngle(timeOfBranchPoint, angleAround * Mathf.Rad2Deg, timeOfBranchOnStem, out _);

                        outwardOffset -= holder.GetComponent<Stem>().baseStemRadius;
                        holder.transform.position += dirAng.normalized * outwardOffset;
                    }
                }

                // The yaw combines the stem's own Y angle, the per-point pattern entry and a
                // running total that grows by cumulativeBranchPointRotation per point.
                float branchPointRotation = branchPointRotationPatternCumulative +
                                            branchingPattern.branchPointRotationPattern[
                                                posOnStem % branchingPattern.branchPointRotationPattern.Count];
                branchPoint.transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + branchPointRotation, 0);
                branchPointRotationPatternCumulative += branchingPattern.cumulativeBranchPointRotation;
                
                
                
                // Only direct children are generated here. Deeper stems are generated by their own
                // parent's call, and the generated flag stops repeats.
                foreach (Stem s in branchPoint.GetComponentsInChildren<Stem>())
                {
                    if (s.transform.parent == branchPoint.transform)
                    {
                        s.Generate(plant, this, branchingPattern, growthT);
                    }
                }
                //all substems will be generated. growthValue must be stored. growthValue must be transferred as a multiplier of time on stem, times plant.growthTime

            }


            //trim back the trimmed ones
            if (branchPointProportion >= growthTimeWithBoost)
            {
                // Children generated above are destroyed with the branch point, because they are
                // parented to it.
                DestroyImmediate(branchPoint);
            }
        }
        

        // The end piece sits at the grown tip and is scaled by growthTime. Spawning it with times
        // of 1 treats it as fully grown and last on the stem.
        if (plant.stemEndType == Plant.StemEndType.flower)
        {
            GameObject endFlower = SpawnBranchable(BranchableTypes.flower, 1, 1,1, out _);
            endFlower.transform.parent = transform;
            endFlower.transform.localEulerAngles = bezierSpline.GetDirection(1.0f) + new Vector3(0, 0, -90) +
                                              branchingPattern.flowerEulerAngleMod;
            endFlower.transform.position = bezierSpline.GetPoint(growthTime);
            
            endFlower.transform.localScale *= growthTime;
        }
        
        if (plant.stemEndType == Plant.StemEndType.leaf)
        {
            GameObject endLeaf = SpawnBranchable(BranchableTypes.leaf, 1, 1,1, out _);
            endLeaf.transform.parent = transform;
            endLeaf.transform.localEulerAngles = bezierSpline.GetDirection(1.0f) +
                                              branchingPattern.flowerEulerAngleMod;
            endLeaf.transform.localEulerAngles = new Vector3(
                endLeaf.transform.localEulerAngles.x + plant.GetHandyRandomInRange(branchingPattern.leafRollRangeMin,
                    branchingPattern.leafRollRangeMax),
                endLeaf.transform.localEulerAngles.y ,
                endLeaf.transform.localEulerAngles.z);

            endLeaf.transform.position = bezierSpline.GetPoint(growthTime);
            
            endLeaf.transform.localScale *= growthTime;
        }

        // Drawn last, after every other random draw for this stem and its children.
        windOffset = plant.GetHandyRandomInRange(0,1);
    }


    /// <summary>
    /// Builds a spline from the origin toward (base.x, 2, base.y), sags later points downward,
    /// jitters them, then scales them by stemLength. It retries while directions are too close.
    /// </summary>
    private void GenerateSpline()
    {
        Vector2 thisBaseVector = branchingPattern.stemSplineBaseVector;
        if (!isMain)
        {
            thisBaseVector = branchingPattern.subStemSplineBaseVector;
        }

        // Each AddCurve lengthens the spline, so more control points follow.
        for (int i = 0; i < branchingPattern.stemSplineExtraCurves; i++)
        {
            bezierSpline.AddCurve();
        }

        Vector3 endPtVector = new Vector3(thisBaseVector.x, 2.0f, thisBaseVector.y);
        bezierSpline.SetControlPoint(0, Vector3.zero);
        bezierSpline.SetControlPoint(bezierSpline.ControlPointCount - 1, endPtVector);
        
        // The loop also rewrites the last point set above. The tip therefore lands at
        // (Count-1)/Count of endPtVector, plus gravity and jitter.
        for (int j = 1; j < bezierSpline.ControlPointCount; j++)
        {
            
            
            // Example: with 7 control points, j = 4 gives t = 1/7 (about 1.1 down) and j = 6 gives
            // 3/7 (about 3.4 down). Points 1 to 3 get no sag.
            float t = Mathf.Clamp01(((float) j-3) /
                bezierSpline.ControlPointCount);   
                    
            Vector3 gravityModifier = j > 3 ? Vector3.Lerp(Vector3.zero, Vector3.down * 8, t) : Vector3.zero;
            // NextDouble is in [0, 1), so the jitter only pushes in positive X and Z.
            bezierSpline.SetControlPoint(j,  Vector3.Lerp(Vector3.zero, endPtVector,
                                                              (float) j / bezierSpline.ControlPointCount) +gravityModifier+
                                            (new Vector3((float) plant.randomizer.NextDouble(), 0,
                                                (float) plant.randomizer.NextDouble())) *
                                            branchingPattern.stemSplineIntermediatePointRandomAmount);
        }

        // Point 0 stays at the origin; every other point is scaled by the stem length.
        for (int j = 1; j < bezierSpline.ControlPointCount; j++)
        {
            Vector3 c = bezierSpline.GetControlPoint(j);
            bezierSpline.SetControlPoint(j, stemLength * c);
        }

        // A retry repeats the whole method, including the AddCurve loop, and draws fresh jitter.
        if (bezierSpline.SplineHasTooCloseDirections(0.01f, 0.4f))
        {
            GenerateSpline();
        }
    }

    /// <summary>
    /// Creates one branchable and reports its downward tilt through rotationDownFromStem. Each enum
    /// value has a case, so any value of the type gets a holder. For child stems, it sets the
    /// radius, length, color start and options that Generate relies on.
    /// </summary>
    private GameObject SpawnBranchable(BranchableTypes toSpawn, float branchableGrowthScale, float branchablePerfectBranchTime, float curBranchTime,
        out float rotationDownFromStem)
    {
        GameObject holder = null;

        rotationDownFromStem = branchingPattern.branchableRotationDownFromStem;

        // One random draw per call adds variation to the scale. Later cases draw more.
        float growthScaleWithTimeMod = branchableGrowthScale + plant.GetHandyRandomAndIterate() * plant.offsetTimeMod;
        
        switch (toSpawn)
        {
            case BranchableTypes.flower:
                holder = Instantiate(plant.flowerPrefab);
                holder.transform.localScale *= growthScaleWithTimeMod;
                rotationDownFromStem = branchingPattern.flowerRotationDownFromStem;
                holder.GetComponent<Flower>()
                    .SetInstanceVariables(plant.GetHandyRandomAndIterate() * plant.offsetTimeMod, ParentTimeOnMainStem(branchablePerfectBranchTime));

                break;
            
            case BranchableTypes.leaf:
                float additionalSizeMod = 1;
                holder = Instantiate(plant.leafPrefab);
                
                
                // Example: a reduction of 0.6 gives a size factor of 1 - 0.6/3 = 0.8 for leaves on
                // fork stems.
                if (isFork)
                {
                    float forkLengthReduction = Mathf.Lerp(branchingPattern.subStemLengthReductionMod.x,
                        branchingPattern.subStemLengthReductionMod.y, (branchablePerfectBranchTime));
                    float scaleBackSizeMod = 1 - (forkLengthReduction / 3);
                    additionalSizeMod *= scaleBackSizeMod;
                }
                
                
                holder.transform.localScale *= additionalSizeMod * growthScaleWithTimeMod *
                                               branchingPattern.leafScaleOverTime.GetValueAtTime(branchablePerfectBranchTime);

                // Mathf.Lerp clamps, so at scale 0 a leaf points straight back at 180 degrees, and
                // from scale 1 upward it takes the pattern's tilt.
                if (plant.leavesUnfoldWithGrowth)
                {
                    rotationDownFromStem = Mathf.Lerp(180, branchingPattern.leafRotationDownFromStem,
                        growthScaleWithTimeMod);
                }

                holder.GetComponent<Leaf>().plant=plant;
                holder.GetComponent<Leaf>().AssignMesh(ref plant.randomizer);
                break;
            
            case BranchableTypes.subStem:
            case BranchableTypes.subStemFork:
                holder = Instantiate(toSpawn == BranchableTypes.subStem ? Plant.subStemPF : Plant.subStemForkPf);

                Stem holderStem = holder.GetComponent<Stem>();

                // The radius gradient is read at the branch time relative to this stem's growth.
                // The reduction factor then thins every child.
                float modifiedRadius = baseStemRadius *
                                       branchingPattern.stemRadiusModStartEnd.GetValueAtTime(curBranchTime / growthTime) *
                                       branchingPattern.stemRadiusBranchReductionMod;
                
                // Advances the child's color start by the branch time, matching the color mapping
                // used for rings.
                holderStem.initialColorTime = initialColorTime + (1 - initialColorTime) * curBranchTime;
                holderStem.baseStemRadius = modifiedRadius;
                holderStem.stemMaterial = stemMaterial;

                holderStem.branchTimeOnParent = branchablePerfectBranchTime;
                holderStem.growthValueTimeSpan = branchPointGrowthTimeBoost;
                
                // Example: reduction range (0.8, 0.3) at branch time 0.5 gives 0.55, so later
                // branches are shorter.
                float lengthReduction = Mathf.Lerp(branchingPattern.subStemLengthReductionMod.x,
                    branchingPattern.subStemLengthReductionMod.y, (branchablePerfectBranchTime));

                holderStem.stemLength =
                    stemLength *
                    lengthReduction;


                if (toSpawn == BranchableTypes.subStemFork)
                {
                    holderStem.branchableOptions = plant.subStemForkBranchableOptions;
                    holderStem.isFork = true;
                }
                else
                {
                    holderStem.branchableOptions = plant.subStemBranchableOptions;
                }


                // The base leaf is spawned through the leaf case, which does not recurse further.
                // It is parented to the child stem and scaled to 0.75.
                if (plant.leafAtBaseOfStems)
                {
                    GameObject holdersBase = SpawnBranchable(BranchableTypes.leaf, growthScaleWithTimeMod,branchablePerfectBranchTime,curBranchTime,
                        out _);

                    holdersBase.transform.parent = holderStem.transform;

                    holdersBase.transform.localScale *= 0.75f;
                }

                break;
        }


        return holder;
    }

    /// <summary>
    /// Walks up the parents to find the branch time of the ancestor that attaches directly to the
    /// main stem. A non-main stem must have parentStem set.
    /// </summary>
    public float ParentTimeOnMainStem(float currentTime)
    {
        if(isMain) return currentTime;
        if (parentStem.isMain) return branchTimeOnParent;
        return parentStem.ParentTimeOnMainStem(currentTime);
        
    }

    float GetTimeOnSplineGivenProportion(List<float> times, float proportion)
    {
        return proportion;
    }

    /// <summary>
    /// Recurses up the parents until one has isMain set; a stem without such an ancestor reaches a
    /// null parentStem.
    /// </summary>
    public Stem MainStem()
    {
        if (isMain)
        {
            return this;
        }
        else
        {
            return parentStem.MainStem();
        }
    }
    Vector3 curlStart;
    Vector3 curlDirection;
    Vector3 curlUp;

    void OnDrawGizmos()
    {
    }
    
    /// <summary>
    /// growthT is the fraction of grown length and drives the gradient and taper. time is the raw
    /// spline time and drives the lobes along the stem. lobeBoostAmount returns the average of the
    /// two lobe signals, in [-1, 1].
    /// </summary>
    private float RadiusOfStemAtTimeAtAngle(float growthT,float angle, float time, out float lobeBoostAmount)
    {
        float lobeModThisAngle = Mathf.Sin(angle * Mathf.Deg2Rad *
                                           branchingPattern.lobeRotationFrequency);
        // A signed cube keeps the sign but flattens small values, so lobes stand out near their
        // peaks.
        lobeModThisAngle = Mathf.Sign(lobeModThisAngle) * Mathf.Abs(Mathf.Pow(lobeModThisAngle, 3));

        // Maps the lobe signal from [-1, 1] to [min - (max - min), max], so negative signals go
        // below min.
        float lobeModThisAngleClamped = branchingPattern.lobeRotationModMin + (branchingPattern.lobeRotationModMax -
                                                                               branchingPattern.lobeRotationModMin) *
            lobeModThisAngle;


        float lobeModThisTime = Mathf.Sin(time * branchingPattern.lobeTimeFrequencyPerUnit * Mathf.PI * 2);
        float lobeModThisTimeClamped = branchingPattern.lobeTimeModMin + (branchingPattern.lobeTimeModMax -
                                                                          branchingPattern
                                                                              .lobeTimeModMin) *
            lobeModThisTime;

        
        float baseRadiusAtTime = baseStemRadius * branchingPattern.stemRadiusModStartEnd.GetValueAtTime(growthT);
        
        
        // Example: base 1, angle mod 0.2 and time mod -0.1 give a radius of 1.1. Mods summing
        // below -1 are floored at zero.
        float radius = Mathf.Max(0,baseRadiusAtTime + baseRadiusAtTime*lobeModThisAngleClamped + baseRadiusAtTime*lobeModThisTimeClamped);

        lobeBoostAmount = (lobeModThisAngle + lobeModThisTime) / 2;

        // Example: taper time 0.2 with growthT 0.05 scales the radius to 0.25. It never goes below
        // 1 percent.
        float taperTime = isMain? branchingPattern.mainStemTaperTime : branchingPattern.subStemsTaperTime;
        if (growthT < taperTime)
        {
            radius *= Mathf.Max(0.01f, growthT / taperTime);
        }

        return radius;
    }

    /// <summary>
    /// Maps the angle lobe from [-1, 1] to [0, 1], blending lobePatternColor at troughs to white at
    /// peaks.
    /// </summary>
    private Color ColorOfStemAtTimeAtAngle(float time, float angle)
    {
        float maxAngleLerp = (Mathf.Sin(angle * Mathf.Deg2Rad *
                                            branchingPattern.lobeRotationFrequency) + 1) / 2;
        
        return Color.Lerp(branchingPattern.lobePatternColor, Color.white, maxAngleLerp);
    }

    [ExecuteInEditMode]
    void OnDestroy()
    {
        // Frees the mesh built in Generate, which no other object is shown to destroy.
        DestroyImmediate(stemMesh);
    }
}
