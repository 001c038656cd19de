/*
 * Keeps cubic curves in one flat array where neighbouring curves share an end point, so n curves
 * use 3n + 1 points. CurveStart maps a chain-wide t to one curve's first point and a local t, and
 * LocalPoint and GetDirection both evaluate through it. GetEvenlySpacedTimes inverts a sampled
 * arc-length table so its times are spread by distance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chain of cubic Bézier curves sharing end points; t runs from 0 to 1 over the whole chain and
/// points and directions come out in world space.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];

    public int ControlPointCount
    {
        get { return points.Length; }
    }

    public Vector3 GetControlPoint(int index)
    {
        return points[index];
    }

    public void SetControlPoint(int index, Vector3 point)
    {
        points[index] = point;
    }

    public void AddCurve()
    {
        Vector3 last = points[points.Length - 1];
        // The three new points copy the old last point, so the added curve starts collapsed to one
        // spot; 4 points become 7, giving two curves.
        System.Array.Resize(ref points, points.Length + 3);
        for (int i = points.Length - 3; i < points.Length; i++)
        {
            points[i] = last;
        }
    }

    public Vector3 GetPoint(float t)
    {
        return transform.TransformPoint(LocalPoint(t));
    }

    public Vector3 GetDirection(float t)
    {
        int i = CurveStart(ref t);
        float u = 1 - t;
        Vector3 velocity = 3 * u * u * (points[i + 1] - points[i]) + 6 * u * t * (points[i + 2] - points[i + 1]) + 3 * t * t * (points[i + 3] - points[i + 2]);
        return (transform.TransformPoint(velocity) - transform.position).normalized;
    }

    public IEnumerable<float> GetEvenlySpacedTimes(float slicesPerUnit)
    {
        // 100 samples per curve; lengths[s] is the distance along the chain up to sample s.
        int samples = (points.Length - 1) / 3 * 100;
        float[] lengths = new float[samples + 1];
        for (int s = 1; s <= samples; s++)
        {
            lengths[s] = lengths[s - 1] + Vector3.Distance(LocalPoint((s - 1) / (float)samples), LocalPoint(s / (float)samples));
        }

        // There is at least one slice; a length of 3.2 at 2 per unit gives 7 slices and 8 times,
        // from 0 to 1.
        int slices = Mathf.Max(1, Mathf.CeilToInt(lengths[samples] * slicesPerUnit));
        int k = 0;
        for (int n = 0; n <= slices; n++)
        {
            float target = lengths[samples] * n / slices;
            // Targets only grow, so k only moves forward.
            while (k < samples - 1 && lengths[k + 1] < target)
            {
                k++;
            }
            float segment = lengths[k + 1] - lengths[k];
            float f = segment > 0 ? Mathf.Clamp01((target - lengths[k]) / segment) : 0;
            yield return (k + f) / samples;
        }
    }

    // The direction turns back where two directions step apart nearly cancel.
    public bool SplineHasTooCloseDirections(float step, float threshold)
    {
        for (float t = 0; t + step <= 1; t += step)
        {
            if ((GetDirection(t) + GetDirection(t + step)).magnitude < threshold)
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 LocalPoint(float t)
    {
        int i = CurveStart(ref t);
        float u = 1 - t;
        return u * u * u * points[i] + 3 * u * u * t * points[i + 1] + 3 * u * t * t * points[i + 2] + t * t * t * points[i + 3];
    }

    private int CurveStart(ref float t)
    {
        int curves = (points.Length - 1) / 3;
        // A t at or past 1 picks the last curve at its end, since the division below would give an
        // index one past it.
        if (t >= 1)
        {
            t = 1;
            return points.Length - 4;
        }
        // Example with 3 curves: t = 0.5 becomes 1.5, so curve 1, local t 0.5, start index 3.
        t = Mathf.Clamp01(t) * curves;
        int curve = (int)t;
        t -= curve;
        return curve * 3;
    }
}
