/*
 * Lays out one grid of foreground models centred on the sheet's own origin, using its trait values
 * for counts, spacing and scale. Each item shares the primary material and is put on the art
 * layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtSheet : MonoBehaviour{

    public void Generate(Dictionary<string,object> traits, Material primaryColorMat){
        // Trait values are unboxed by direct cast, so each key must exist and hold exactly the
        // cast type, or the cast throws.
        int itemPerRow = (int)traits["ForegroundObjPerRow"];
        int itemPerColumn = (int)traits["ForegroundObjPerColumn"];
        float itemSpacingX = (float)traits["ForegroundObjSpacingX"]; 
        float itemSpacingY = (float)traits["ForegroundObjSpacingY"]; 
        // Moves the grid back by half its span; with 4 items at spacing 1 the items sit at -1.5,
        // -0.5, 0.5 and 1.5.
        Vector3 itemCornerOffset = new Vector3(itemSpacingX*(itemPerRow-1), itemSpacingY*(itemPerColumn-1))*-0.5f;
        Vector3 itemScale = new Vector3((float)traits["ForegroundObjScaleX"],(float)traits["ForegroundObjScaleY"], (float)traits["ForegroundObjScaleZ"]);

        for (int x = 0; x < itemPerRow; x++){
            for (int y = 0; y < itemPerColumn; y++){

                // The loops make ForegroundObjPerRow times ForegroundObjPerColumn items, stepping
                // x by the X spacing and y by the Y spacing.
                GameObject item = Instantiate(traits["ForegroundObjModel"] as GameObject);
                // Every item references the same material, so changing it retints the whole grid.
                item.GetComponent<MeshRenderer>().sharedMaterial = primaryColorMat; 
                item.transform.SetParent(transform);

                item.transform.localPosition = itemCornerOffset + new Vector3(itemSpacingX*x, itemSpacingY*y);
                item.transform.localScale = itemScale;
                item.layer = Constants.ART_LAYER;
            }
        }
    }
}
