/*
 * A placeable doodad that turns its light objects on or off from saved state and keeps a static
 * list of enabled instances. Whenever its lights or its placement change, it calls
 * PlantAndPot.RecalculateLight.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightSourceDoodad : Doodad
{
    public GameObject[] lightSources;

    private static List<LightSourceDoodad> allLightSourceDoodads = new List<LightSourceDoodad>();

    public static List<LightSourceDoodad> AllLightSourceDoodads()
    {
        return allLightSourceDoodads;
    }

    protected override void OnEnable()
    {
        allLightSourceDoodads.Add(this);

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        allLightSourceDoodads.Remove(this);

        base.OnDisable();
    }

    public override void LoadObj(SaveData data)
    {
        base.LoadObj(data);
        // Applies the saved on/off state only after the base load has filled doodadData.
        SetLights(doodadData.on);

    }

    public override void PickUp()
    {
        base.PickUp();

        PlantAndPot.RecalculateLight();
    }

    public override void SetDown()
    {
        base.SetDown();

        PlantAndPot.RecalculateLight();

    }

    public override void Stash()
    {
        base.Stash();

        PlantAndPot.RecalculateLight();
    }

    void SetLights(bool on)
    {
        foreach (var lightSource in lightSources)
        {
            lightSource.SetActive(on);
        }
    }

    public void SetOn(bool val)
    {
        doodadData.on = val;
        // The new state is saved first, then shown, then the light is recalculated.
        SaveLoad.Save();
        SetLights(val);
        PlantAndPot.RecalculateLight();
    }

}
