/*
 * Base for saved scene objects: loading stores the record and its id, and saving logs an error
 * unless overridden.
 */
using UnityEngine;
using UnityEngine.Events;

public class Saveable : MonoBehaviour
{
	public SaveData saveData;

	public int objId = 0;

	public virtual void LoadObj(SaveData data)
	{
		this.objId = data.id;
		this.saveData = data;
	}

	public virtual void SaveObj()
	{
		Debug.LogError("base save: bad!");
	}
}
