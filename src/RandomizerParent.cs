/*
 * Adds a child Randomizer ordered one above the highest found under this object, or 0 when there
 * is none; orders 0 and 2 give 3.
 */
using UnityEngine;

public class RandomizerParent : MonoBehaviour
{
    public GameObject AddRandomizer() {
      int m = -1;
      foreach (Randomizer x in GetComponentsInChildren<Randomizer>()) {
        if (x.order > m) m = x.order;
      }
      GameObject go = new GameObject();
      go.AddComponent<Randomizer>().order = m+1;
      go.transform.parent = transform; return go;
    }
}
