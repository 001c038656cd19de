/// <summary>
/// Holds a task's title texts, description, duration in minutes and two costs, lCost and bCost;
/// ButtonTitle adds each nonzero cost behind its sprite tag.
/// </summary>
public class Task
{
    public string title;
    public string titleAsVerb;
    public string description;
    public int lCost;
    public int bCost;

    public double durationMinutes;

    public Task(string _title, string _titleAsVerb, string _description, double _minutes, int _lCost, int _bCost)
    {
        title = _title;
        titleAsVerb = _titleAsVerb;
        description = _description;
        lCost = _lCost;
        bCost = _bCost;
        
        durationMinutes = _minutes;
    }

    /// <summary>
    /// Example: Study with lCost 0 and bCost 10 gives "Study  &lt;sprite=1&gt; 10".
    /// </summary>
    public string ButtonTitle()
    {
        string output = title;
        if(lCost > 0)
        {
            output += "  <sprite=0> " + lCost;
        }

        if(bCost > 0)
        {
            output += "  <sprite=1> " + bCost;
        }
        return output;
    }
}
