/*
 * Decides whether a plant shows one of a fixed set of rare traits by reading named entries from
 * its primaryTraits dictionary. It also supplies a short display text for each trait.
 * CheckRareTrait and DescriptionForTrait switch over the same enum, so a new trait needs a case in
 * both.
 */
using UnityEngine;
using System.Collections.Generic;

public static class RareTrait {

  public enum traits {
    flowerPetalHasTwoColors,
    flowerColorGradient,
    leafIsVariegated,
    stemColorGradient,
    rareStemColor,
    small,
    big,
    teamPlayer,
    moody,
    powerful
  };

  /// <summary>
  /// Each entry is cast to the type stored under its key. A missing key throws from the dictionary
  /// indexer, and a value of another type fails the cast. Color-pair traits count only when the two
  /// colors differ, so a gradient flag with equal ends is not rare.
  /// </summary>
  public static bool CheckRareTrait(traits trait, Plant plant) {
    Dictionary<string, object> primaryTraits = plant.primaryTraits;
    switch (trait) {
      case traits.flowerPetalHasTwoColors:
        return plant.flowering && (bool)primaryTraits["flowerPetalHasTwoColors"] && (Color)primaryTraits["flowerPetalColorAlt"] != (Color)primaryTraits["flowerPetalColor"];
      case traits.flowerColorGradient:
        return plant.flowering && (bool)primaryTraits["flowerColorIsGradient"] && (Color)primaryTraits["flowerGradientEndColor"] != (Color)primaryTraits["flowerPetalColor"];
      case traits.leafIsVariegated:
        return (plant.leafy && (bool)primaryTraits["leafIsVariegated"]);
      case traits.stemColorGradient:
        return (bool)primaryTraits["stemColorGradient"] && (Color)primaryTraits["stemEndColor"] != (Color)primaryTraits["stemStartColor"];
      case traits.rareStemColor:
        return (bool)primaryTraits["stemStartColor.isRare"];
      case traits.small:
        // Small and big read the same entry with fixed thresholds, so a value from 0.05 to 0.95
        // inclusive is neither.
        return (float)primaryTraits[".sizeValue"] < 0.05f;
      case traits.big:
        return (float)primaryTraits[".sizeValue"] > 0.95f;
      case traits.teamPlayer:
        return (bool)primaryTraits["teamPlayer"];
      case traits.moody:
        return (bool)primaryTraits["moody"];
      case traits.powerful:
        return (bool)primaryTraits["powerful"];
      default:
        return false;
    }
  }

  /// <summary>
  /// Values without a case fall through to a placeholder text rather than throwing.
  /// </summary>
  public static string DescriptionForTrait(traits trait) {
    switch (trait) {
      case traits.flowerPetalHasTwoColors:
        return "multi-colored flowers";
      case traits.flowerColorGradient:
        return "flower color gradient";
      case traits.leafIsVariegated:
        return "variegated leaves";
      case traits.stemColorGradient:
        return "multi-colored stem";
      case traits.rareStemColor:
        return "fancy stem color";
      case traits.small:
        return "small but strong";
      case traits.big:
        return "gentle giant";
      case traits.teamPlayer:
        return "a real team player";
      case traits.moody:
        return "an aura of mystery";
      case traits.powerful:
        return "powerful!!!";
      default:
        return "no description found";
    }
  }
}
