/*
 * Base for point hit tests: a center offset added to the transform position, with each subclass
 * deciding the shape.
 */
using UnityEngine;

public abstract class d2DBaseCollider : MonoBehaviour
{
	public Vector2 center;
	
	protected Transform transf;
	
	public abstract bool TestPoint(Vector2 pt);
}
