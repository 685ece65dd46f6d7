/*
 * Supplies distance estimates from grid offsets dx and dy, chosen by enum through GetFunction.
 */
using System;

public class Heuristic
{
	public enum HeuristicTypes
	{
		manhattan,
		euclidean,
		chebyshev
	}
	
	public delegate float HeuristicFunction(int dx, int dy);
	
	public Heuristic ()
	{
	}

	public static HeuristicFunction GetFunction(HeuristicTypes type)
	{
		if (type == HeuristicTypes.manhattan)
	{
			return new HeuristicFunction(Manhattan);
	}
	else if (type == HeuristicTypes.euclidean)
	{
			return new HeuristicFunction(Euclidean);
	}
	else if (type == HeuristicTypes.chebyshev)
	{
			return new HeuristicFunction(Chebyshev);
	}
	// Returns null for an unknown type.
	return null;
}
	
	public static float Manhattan(int dx, int dy) 
	{
	return dx + dy;
}
	
	public static float Euclidean(int dx, int dy)
	{
		return (float)Math.Sqrt(dx * dx + dy * dy);
	}
	
	/// <summary>
	/// Returns the larger of the two offsets.
	/// </summary>
	public static float Chebyshev(int dx, int dy){
		if (dx > dy) return dx;
		else return dy;
	}
}
