/*
 * Holds shared static values: a twelve-entry color palette whose first five entries are the core
 * colors followed by white custom slots, Unity layer numbers with layer masks built from them, a
 * room view distance and a hover tint.
 */
using UnityEngine;

public class Constants : MonoBehaviour{

    /// <summary>
    /// Matches the five core entries at the start of colorPalette.
    /// </summary>
    public static int standardColorPalleteLength = 5; 

    public static Color[] colorPalette = new Color[]{
        //Core
        new Color(0.7490196f,0.101960786f,0.18431373f),//Red	BF1A2F
        new Color(0.18823529f,0.2509804f,0.29803923f),//Charcoal	30404C
        new Color(0.039215688f,0.44705883f,0.24313726f),//Green	0A7240
        new Color(0.27058825f,0.30588236f,0.61960787f),//Blue	454E9D
        new Color(0.96862745f,0.8156863f,0.007843138f),//Yellow	F8D002

        //Custom
        Color.white,
        Color.white,
        Color.white,
        Color.white,
        Color.white,

        Color.white,
        Color.white,
    };

    public static int LIGHT_LAYER = 9;
    public static int PLANT_AND_POT_LAYER = 10;
    public static int FURNITURE_LAYER = 11;
    public static int ART_LAYER = 13;
    public static int DOODAD_LAYER = 14;

    /// <summary>
    /// Shifting 1 by the layer number sets that layer's bit. For example, layer 10 gives 1024.
    /// </summary>
    public static LayerMask LIGHT_LAYERMASK = 1 << LIGHT_LAYER;
    public static LayerMask PLANT_AND_POT_LAYERMASK = 1 << PLANT_AND_POT_LAYER;
    public static LayerMask FURNITURE_LAYERMASK = 1 << FURNITURE_LAYER;
    public static LayerMask DOODAD_LAYERMASK = 1 << DOODAD_LAYER;
    /// <summary>
    /// OR-ing masks lets one raycast or query hit any of the combined layers.
    /// </summary>
    public static LayerMask FURNITURE_AND_PLANT_AND_POT_LAYERMASK  =PLANT_AND_POT_LAYERMASK |FURNITURE_LAYERMASK;
    public static LayerMask FURNITURE_AND_PLANT_AND_POT_AND_DOODAD_LAYERMASK = PLANT_AND_POT_LAYERMASK | FURNITURE_LAYERMASK | DOODAD_LAYERMASK  ;

    /// <summary>
    /// Doodad places its view camera this far back along world -z.
    /// </summary>
    public static float ROOM_VIEW_FORWARD = 27;

    public static Color hoverTint = H.DarkenOrLightenColor(Color.white, 0.85f);

}
