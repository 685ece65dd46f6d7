/*
 * Holds a pair of integer grid coordinates, column x and row y.
 */
using UnityEngine;

public struct int2 {
	public int x;
	public int y;
	
	public int2(int x, int y) {
		this.x = x;
		this.y = y;
	}
	
	public override string ToString () {
		return "x = " + x + "  y = " + y;
	}
}
