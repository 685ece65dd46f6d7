/*
 * Test a point against an axis-aligned box around the offset center; rotation and scale are
 * ignored, and a disabled component reports no hit.
 */
using UnityEngine;

public class d2DCollider : d2DBaseCollider
{
	public Vector2	size;
	
	void Awake()
	{
	    transf = GetComponent<Transform>();	
	}
	
	public override bool TestPoint(Vector2 pt)
	{
	    if(enabled)
		{
			float x = transf.position.x+center.x;
			float y = transf.position.y+center.y;
			// For example, size (4,2) at center (0,0) accepts x from -2 to 2 and y from -1 to 1,
			// edges included.
			float halfX = size.x / 2f;
			float halfY = size.y / 2f;
			if(pt.x >= x - halfX && pt.x <= x + halfX && pt.y >= y - halfY && pt.y <= y + halfY)
				return true;

			return false;
		}
		return false;
	}
}
