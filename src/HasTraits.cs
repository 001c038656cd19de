/*
 * Turns an integer seed into a dictionary of named traits by rolling every child Gene and
 * Randomizer, and keeps a small ring of pre-rolled floats for repeatable cheap randomness.
 * GetTraitDictionary recreates randomizer from the seed. CreatePrimaryTraitDictionary then draws
 * the ring from that same randomizer. Call Reseed before these to get new results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HasTraits : MonoBehaviour
{
    public int seed;
    public Dictionary<string, object> primaryTraits;
    public List<float> handyRandoms = new List<float>();
    protected int handyRandomCount = 10;

    public Transform parentToThis;
    public System.Random randomizer;
    public System.Random secondaryRandomizer;

    protected int currentHandyRandomIndex;

    public void Reseed()
    {
        // The seed lands in 0..999; for example, Random.value 0.4567 gives 456.
        seed = Mathf.FloorToInt(UnityEngine.Random.value * 1000f);
    }

    public void CreatePrimaryTraitDictionary()
    {
        primaryTraits = GetTraitDictionary(false);
        secondaryRandomizer = new System.Random(seed);
        handyRandoms.Clear();
        currentHandyRandomIndex = 0;
        for (int i = 0; i < handyRandomCount; i++)
        {
            // Draws from the randomizer that GetTraitDictionary created on the call above, so this
            // loop must follow that call.
            handyRandoms.Add((float)randomizer.NextDouble());
        }
    }

    public Dictionary<string, object> GetTraitDictionary(bool secondaryRandomization)
    {
        Dictionary<string, object> traits = new Dictionary<string, object>();

        randomizer = new System.Random(seed);


        foreach (Gene gene in this.GetComponentsInChildren<Gene>())
        {
            gene.RollFromSeed();
            gene.SetValue(false);
        }

        // Every randomizer rolls, in ascending order, before any value is set.
        foreach (Randomizer traitRandomizer in this.GetComponentsInChildren<Randomizer>().OrderBy(x => x.order))
        {
            traitRandomizer.RollFromSeed();
        }

        foreach (Randomizer traitRandomizer in this.GetComponentsInChildren<Randomizer>().OrderBy(x => x.order))
        {
            traitRandomizer.SetValue(secondaryRandomization);
            // Each trait is keyed by its GameObject name, with a second entry under the name plus
            // ".isRare".
            traits[traitRandomizer.gameObject.name] = traitRandomizer.GetValue();
            traits[traitRandomizer.gameObject.name + ".isRare"] = traitRandomizer.IsRare();

            if (traitRandomizer.gameObject.name == "stemLength")
            {
                // This is stem length's position within its range: range 2..6 with value 5 gives
                // 0.75. Equal bounds divide by zero.
                float sizeScaler =
                    (traitRandomizer.valueFloatRange - traitRandomizer.minFloatRange) / 
                    (traitRandomizer.maxFloatRange - traitRandomizer.minFloatRange);
                traits[".sizeValue"] =  sizeScaler;
            }
        }
        return traits;
    }

    public System.Random GetRandom()
    {
        return new System.Random(seed);
    }


    public float GetHandyRandomAndIterate()
    {
        float handyRandom = handyRandoms[currentHandyRandomIndex];
        currentHandyRandomIndex++;

        // Wraps after handyRandomCount draws, so the eleventh call returns the first value again.
        if (currentHandyRandomIndex >= handyRandomCount)
        {
            currentHandyRandomIndex = 0;
        }
        return handyRandom;
    }

    public float GetHandyRandomInRange(float min, float max)
    {
        return min + (max - min) * GetHandyRandomAndIterate();
    }
    public int GetHandyRandomIntInRange(float min, float max)
    {
        // Rounds to the nearest integer, so for min 1 and max 3 the end values each get half the
        // span that 2 gets.
        return Mathf.RoundToInt(min + (max - min) * GetHandyRandomAndIterate());
    }
}
