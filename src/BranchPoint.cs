/*
 * Draws editor gizmos for this point: a white unit-length line along away and a red line to the
 * world position to.
 */
using UnityEngine;

public class BranchPoint : MonoBehaviour {

  public Vector3 away;
  public Vector3 to;

  private void OnDrawGizmos() {
    Gizmos.color = Color.white;
    Gizmos.DrawLine(transform.position, transform.position + away.normalized);
    Gizmos.color = Color.red;
    Gizmos.DrawLine(transform.position, to);
  }
}
