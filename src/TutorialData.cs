using System;
using System.Collections.Generic;

/// <summary>
/// The saved record of one tutorial.
/// </summary>
[Serializable]
public class TutorialData : SaveData
{
    public TutorialData(string _type, int _id, Dictionary<string, string> _data) : base(_type, _id, _data)
    {
    }

    public bool complete
    {
        // A missing key reads as not complete.
        get { return data.ContainsKey("complete") && data["complete"] == "True"; }
        set { data["complete"] = value.ToString(); }
    }
}
