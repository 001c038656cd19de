using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the loaded tutorials; the active ones are those not yet complete.
/// </summary>
public class TutorialControl : MonoBehaviour
{
    public static List<Tutorial> tutorials = new List<Tutorial>();

    public static List<Tutorial> activeTutorials
    {
        get { return tutorials.Where(x => !x.tutorialData.complete).ToList(); }
    }
}
