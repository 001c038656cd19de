/*
 * Lets the player draw in window steam while the furniture is in view focus, the bathroom is
 * steamy and the mouse is held over it. Each frame it spawns a writing object at the cursor and
 * fills larger gaps to the previous point with extra ones.
 */
using UnityEngine;

public class Condensation : MonoBehaviour
{
   private Vector3 lastClick = Vector3.zero;
   private Furniture furniture;
   public GameObject writing;
   private ClickDetector3D clickDetector3D;

   void Start()
   {
      furniture = GetComponentInParent<Furniture>();
      clickDetector3D = GetComponent<ClickDetector3D>();

      // Renderers show only when the furniture has data and its roomID equals 1.
      foreach (MeshRenderer childRend in GetComponentsInChildren<MeshRenderer>())
      {
         childRend.enabled = furniture != null && furniture.furnitureData.data != null &&
                             furniture.furnitureData.roomID == 1;
      }
   }

   void Update()
   {
      if (FocusController.viewFocus == furniture && Shower.steamyBathroom && Input.GetMouseButton(0) &&
          clickDetector3D.MouseOver())
      {
         Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
         // Fixes every mark at the same depth.
         mousePos = new Vector3(mousePos.x, mousePos.y, -25f);
         MakeTrail(mousePos);

         float mag = (lastClick - mousePos).magnitude;
         // A zero lastClick means no earlier point in this stroke, so no gap is filled.
         if (lastClick.magnitude > 0f && mag > 0.06f)
         {
            float travel = 0f;
            while (travel < 1f)
            {
               MakeTrail(Vector3.Lerp(mousePos, lastClick, travel));
               // Marks are about 0.06 apart, so a 0.5 gap adds about 9.
               travel = Mathf.MoveTowards(travel, 1f, 0.06f / mag);
            }
         }
         lastClick = mousePos;
      }
      else
      {
         lastClick = Vector3.zero;
      }
   }

   void MakeTrail(Vector3 pos)
   {
      GameObject newTrail = Instantiate(writing);
      newTrail.transform.position = pos;
      newTrail.transform.parent = transform;
   }
}
