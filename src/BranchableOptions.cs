/*
 * Holds two lists of Stem.BranchableTypes, split into early and late options.
 */
using System.Collections.Generic;
using UnityEngine;

public class BranchableOptions : MonoBehaviour {
  public List<Stem.BranchableTypes> earlyBranchableOptions;
  public List<Stem.BranchableTypes> lateBranchableOptions;
}
