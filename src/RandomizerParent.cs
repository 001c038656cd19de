/*
 * Adds a child Randomizer ordered one above the highest found under this object, or 0 when there
 * is none; orders 0 and 2 give 3.
 */
using UnityEngine;

public class RandomizerParent : MonoBehaviour
{
    public GameObject AddRandomizer() {
      int highestOrder = -1;
      foreach (Randomizer randomizer in GetComponentsInChildren<Randomizer>()) {
        if (randomizer.order > highestOrder) highestOrder = randomizer.order;
      }
      GameObject go = new GameObject();
      go.AddComponent<Randomizer>().order = highestOrder+1;
      go.transform.parent = transform; return go;
    }
}
