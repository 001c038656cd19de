/*
 * Scales a randomized float by how far its parent plant has grown, when mapToGrowth is set.
 */
using UnityEngine;

//Genes are inherited from Randomizer. The difference to Randomizers is that Genes can be mapped to growth rather than time. This means they will be updated by Plant's update() method, rather than Pulsar's timechange. This will allow us to map via a curve whatever we want as a function of growth, basically get around our tweening system. I would prefer not to do these needlessly or allow too many of them overall.  There might be other duplicate function between Randomizer and Gene's I don't need---not a thing right now

public class Gene : Randomizer { 
	private Plant plant;

	//we want to modify the value returned by randomizer by a fraction based on how grown the plant is. This function is actually called first by Randomizer.cs base class function UpdateMod. Doing it here is the actual intended function behind putting randomizer's base update-->UpdateMod. As soon as this initial function is called we need to find the Plant, then how grown it is, and return the number modified
	public override object GetValue()
	{
		// The base value must be a boxed float. A base of 4 with growthTime 0.25 gives 1, and any
		// growthTime of 1 or more leaves it at 4.
		float val = (float)base.GetValue();
		if(mapToGrowth)
		{
			// The Plant is looked up once and then cached for later calls.
			if(plant == null)
				plant = GetComponentInParent<Plant>();
			val *= Mathf.Clamp01(plant.growthTime);
		}
		return val;
	}
}
