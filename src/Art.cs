/*
 * Builds a procedural art piece from trait dictionaries. It clears earlier output, builds the
 * primary trait set and makes two material copies. It then instantiates a background, a run of
 * rotated sheets and a run of text items under parentToThis, and finally sets the snapshot
 * camera's angle. The first sheet and first text use the primary traits, and later ones get a
 * fresh dictionary from GetTraitDictionary(true).
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Art : HasTraits{
    public Color primaryColor;
    public Color secondaryColor;
    public Material basePrimaryColorMat;
    public Material baseTextMat;

    Material primaryColorMat;
    Material secondaryColorMat;

    public SnapshotCamera cam;

    public void Generate(){

        // Clearing first removes the previous materials and children, so repeated calls do not
        // stack geometry.
        Cleanup();

        CreatePrimaryTraitDictionary();

        // GenerateMaterials reads primaryTraits, so it must follow CreatePrimaryTraitDictionary.
        GenerateMaterials();

        GameObject background = Instantiate(primaryTraits["BackgroundObjModel"] as GameObject);
        background.GetComponent<MeshRenderer>().sharedMaterial = secondaryColorMat;
        background.transform.SetParent(parentToThis);
        // -Vector3.back is (0,0,1), so the background sits 10 units along local +z.
        background.transform.localPosition = -Vector3.back*10f;


        int sheetCount = (int)primaryTraits["SheetCount"];
        Vector3 sheetOffset = new Vector3((float)primaryTraits["SheetOffsetX"], (float)primaryTraits["SheetOffsetY"], (float)primaryTraits["SheetOffsetZ"]);
        Vector3 sheetBaseRotation = new Vector3(0,0,(float)primaryTraits["SheetBaseRotation"]);
        Vector3 sheetCumulativeRotation = new Vector3(0,0,(float)primaryTraits["SheetCumulativeRotation"]);
        for (int i = 0; i < sheetCount; i++){

            Dictionary<string,object> traits =  i == 0?primaryTraits:GetTraitDictionary(true);

            ArtSheet sheet = new GameObject().AddComponent<ArtSheet>();
            sheet.Generate(traits, primaryColorMat);
            sheet.transform.SetParent(parentToThis);
            // Sheet i sits at i times the offset, with its z rotation growing by the cumulative
            // step. For example, sheet 2 is at 2*offset and rotated base+2*step.
            sheet.transform.localPosition = sheetOffset*i;
            sheet.transform.localEulerAngles = sheetBaseRotation + i*sheetCumulativeRotation;
        }

        int numTexts = (int)primaryTraits["textCount"];
        Vector3 textOffset = (Vector3)primaryTraits["textOffset"];
        Vector3 textBaseRotation = new Vector3(0,0,(float)primaryTraits["textBaseRotation"]);
        Vector3 textCumulativeRotation = new Vector3(0,0,(float)primaryTraits["textCumulativeRotation"]);
        for (int i = 0; i < numTexts; i++){

            Dictionary<string,object> traits =  i == 0?primaryTraits:GetTraitDictionary(true);

            ArtText text = new GameObject().AddComponent<ArtText>();
            text.Generate(traits, baseTextMat, this);
            text.transform.SetParent(parentToThis);
            // Position is textOffset*(0.5i - 0.5). For three texts that gives -0.5, 0 and +0.5
            // times textOffset.
            text.transform.localPosition = -textOffset*0.5f + 0.5f*textOffset*i;
            text.transform.localEulerAngles = textBaseRotation + i*textCumulativeRotation;
        }

        cam.transform.localEulerAngles = (Vector3)primaryTraits["CameraAngle"];
    }

    void GenerateMaterials(){
        // Copying the base material keeps the color, smoothness and metallic edits off the shared
        // asset.
        primaryColorMat = new Material(basePrimaryColorMat);
        primaryColorMat.SetColor("_Color", primaryColor);
        primaryColorMat.SetFloat("_Glossiness", (float)primaryTraits["PrimaryMatSmoothness"]);
        primaryColorMat.SetFloat("_Metallic", (float)primaryTraits["PrimaryMatMetallic"]);

        secondaryColorMat = new Material(basePrimaryColorMat);
        secondaryColorMat.SetColor("_Color", secondaryColor);
    }

    [ExecuteInEditMode]
    void OnDestroy(){
        Cleanup();
    }  

    void Cleanup(){

        // Both materials are created together in GenerateMaterials, so checking one covers both.
        if(primaryColorMat != null){
            DestroyImmediate(primaryColorMat);
            DestroyImmediate(secondaryColorMat);
        }

        // The search includes parentToThis itself and inactive children, hence the skip.
        // Destroying a parent also destroys its descendants, so later entries can already compare
        // equal to null.
        foreach (Transform child in parentToThis.GetComponentsInChildren<Transform>(true)){
            if(child != parentToThis && child != null && child.gameObject != null){
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
