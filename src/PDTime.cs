/*
 * Keeps a game clock that runs at timeScale and passes the game minutes elapsed since the last
 * frame to every plant and task furniture.
 */
using UnityEngine;

public class PDTime : MonoBehaviour
{
	public static float lastUpdateTime;

	public static float time
	{
		get
		{
			return Time.time + SaveLoad.gameState.generalData.timeBoost;
		}
	}

	public static float timeScale
	{
		get
		{
			return SaveLoad.gameState.generalData.timeScale;
		}
		set
		{
			SaveLoad.gameState.generalData.timeScale = value;
		}
	}

	private void Update()
	{
		// timeBoost grows by deltaTime times (timeScale - 1); with timeScale 3, one real second
		// adds 2, so game time advances 3 seconds.
		SaveLoad.gameState.generalData.timeBoost += Time.deltaTime * (timeScale - 1f);
		double elapsedMinutes = (time - lastUpdateTime) / 60f;
		foreach (PlantAndPot plantAndPot in PlantAndPot.AllPlantAndPots())
		{
			plantAndPot.UpdateGrowth(elapsedMinutes);
		}
		foreach (TaskFurniture taskFurniture in TaskFurniture.AllTaskFurniture())
		{
			taskFurniture.UpdateTask(elapsedMinutes);
		}
	}

	private void LateUpdate()
	{
		// Recorded after all Update calls, so the next frame measures from this frame's game time.
		lastUpdateTime = time;
	}
}
