/*
 * Component that holds a reference to the Plant it belongs to.
 */
using UnityEngine;

public class Branchable : MonoBehaviour
{
  public Plant plant;
}
