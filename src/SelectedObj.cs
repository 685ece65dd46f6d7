/*
 * Turns its own renderer on or off to show or hide the selection mark.
 */
using UnityEngine;

//Отметка выбранного объекта.
public class SelectedObj : MonoBehaviour {

  public void Show() {
    renderer.enabled = true;
  }

  public void Hide() {
    renderer.enabled = false;
  }
}
