/*
 * Button handler that asks the furniture view to move the plant whose id it holds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MovePlantButton : MonoBehaviour
{
	public int id;

	public void MovePlant()
	{
		FurnitureView.furnitureView.MovePlant(id);
	}
}
