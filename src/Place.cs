/*
 * Gives the rectangle size and offset that PathFind.SetPlace blocks on the grid.
 */
using UnityEngine;

public class Place : MonoBehaviour {
	public Vector2 size;
	public Vector2 center;
}
