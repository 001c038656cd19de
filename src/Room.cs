/*
 * Holds one room's cameras, id and object lists. Enabling or disabling the room only sets the
 * active state of each GameObject in roomObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour
{
  public Camera titleScreenCamera;
  public Camera roomCamera;
  public int id;
  public List<GameObject> roomObjects;
  public List<Furniture> defaultFurniture = new List<Furniture>();

  public void EnableAll() {
    EnableChildren(true);
  }

  public void DisableAll() {
    EnableChildren(false);
  }

  void EnableChildren(bool val) {
    foreach (GameObject roomObject in roomObjects) roomObject.SetActive(val);
  }
}
