/// <summary>
/// A tutorial made from its saved record.
/// </summary>
public class Tutorial
{
    public TutorialData tutorialData;

    // A record loaded again, as after reloading the save, replaces the tutorial made from it before.
    public static void Load(SaveData data)
    {
        TutorialControl.tutorials.RemoveAll(x => x.tutorialData.id == data.id);
        TutorialControl.tutorials.Add(new Tutorial { tutorialData = (TutorialData)data });
    }

    public void Skip()
    {
        tutorialData.complete = true;
    }
}
