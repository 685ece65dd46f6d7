/*
 * Test whether a point lies within radius of the offset center, edge included; a disabled
 * component reports no hit.
 */
using UnityEngine;

public class d2DCircleCollider : d2DBaseCollider
{
	public float radius;
	
	void Awake()
	{
	    transf = GetComponent<Transform>();	
	}
	
	public override bool TestPoint(Vector2 pt)
	{
	    if(enabled)
		{
		    return Vector2.Distance(new Vector2(transf.position.x+center.x, transf.position.y+center.y), pt) <= radius;		    
		}
		return false;
	}
}
