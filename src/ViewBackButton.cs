using UnityEngine;
using TMPro;
using UnityEngine.UI;
/// <summary>
/// Has no behaviour.
/// </summary>
public class ViewBackButton: MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
