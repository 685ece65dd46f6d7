/*
 * Keeps a grid of walkable and obstacle bytes, one per cell, stored row by row, and searches it
 * with a jump point form of A*. Find turns world points into cells and rejects bad ones. FindPath
 * pops the cheapest node from the heap. IdentifySuccessors asks GetNeighbors for pruned
 * directions, and Jump walks each direction until it reaches a jump point. BackTrace then turns
 * the parent chain into world points. CreateData or Scan must fill data, and Init must run before
 * any search, since it creates the heap and sets hSize and the heuristic. The outer ring of cells
 * is always made obstacle so that the walks stop inside the array.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A search node: node is the cell index, g is the cost from the start, f is that cost plus the
/// estimate used for heap order, and parent is the previous jump point, or null at the start.
/// </summary>
[System.Serializable]
public class FNode {
	public int node;
	public FNode parent;
	public float g;
	public float f;
	
	public FNode(int n) {
		node = n;
		parent = null;
		g = 0;
		f = 0;
	}
	
	public FNode(int n, FNode p, float g, float f) {
		node = n;
		parent = p;
		this.g = g;
		this.f = f;
	}
	
	public override string ToString () {
		if(parent == null)
			return "Node "+node+": no parent, f = " + f + ", g = " + g;
		
		return "Node "+node+": parent = "+parent.node+", f = " + f + ", g = " + g;
	}
}

public class PathFind : MonoBehaviour {
	/// <summary>
	/// These are the cell values in data.
	/// </summary>
	private const byte walkable = 0;
	private const byte obstacle = 1;
	
	public bool render;
	public float size;
	public int width;
	public int height;
	/// <summary>
	/// Cell states are indexed y*width+x, so for width 20 the cell (3,1) is index 23.
	/// </summary>
	public byte[] data;
	public Vector2 startPos;
	public Vector2 goalPos;
	/// <summary>
	/// World position of the lower-left corner of cell (0,0), copied from the transform in Init.
	/// </summary>
	public Vector2 pathPos;
	public Heuristic.HeuristicTypes heuristic;
	Heuristic.HeuristicFunction FHeuristic;
	public Heap heap;
	public List<Vector2> lastPath;
	/// <summary>
	/// Half a cell, added in BackTrace so that path points sit at cell centres.
	/// </summary>
	float hSize;
	int start;
	int goal;
	/// <summary>
	/// Start and goal cells of the current search; gN feeds the heuristic.
	/// </summary>
	int2 sN;
	int2 gN;
	
	void Start () {
		Init();
	}
	
	/// <summary>
	/// Allocates a fresh grid (new bytes are zero, so walkable) and marks the first and last rows
	/// and columns as obstacle. GetNeighbors and the jump walks read one cell past the current one
	/// without bounds checks and rely on this ring.
	/// </summary>
	public void CreateData () {
		data = new byte[width*height];
		
		// down & top border
		int top = width*(height-1);
		for(int x=0; x<width; x++) { 
			data[	x] = obstacle;
			data[top+x] = obstacle;
		}

		// left & right border
		for(int y=0; y<height; y++) { 
			data[	  y*width] =			obstacle;
			data[y*width+width-1] = obstacle;
		}
	}
	
	public void Init () {
		heap = new Heap();
		pathPos = transform.position;
		hSize = size/2;
		FHeuristic = Heuristic.GetFunction(heuristic);
	}
	
	public void SetObstacle (int x, int y)	{ SetObstacle(y*width+x);	}
	public void SetObstacle (int n)			{ data[n] = obstacle;		}
	public void ClearObstacle (int x, int y){ ClearObstacle(y*width+x);	}
	public void ClearObstacle (int n)		{ data[n] = walkable;		}
	
	public int2 GetNode (Vector2 pos) {
		return new int2((int)((pos.x - pathPos.x) / size), (int)((pos.y - pathPos.y) / size));
	}
	
	/// <summary>
	/// Maps both points to cells with GetNode; with pathPos (0,0) and size 10, the point (35,12)
	/// gives (3,1). Returns null when either cell lies outside columns 0..width-2 or rows
	/// 0..height-2, or is an obstacle; otherwise it runs FindPath.
	/// </summary>
	public List<Vector2> Find (Vector2 p1, Vector2 p2) {
		startPos = p1;		goalPos = p2;
		int2 sN = GetNode(startPos);	int2 gN = GetNode(goalPos);
		if(sN.x<0 || sN.y<0 || gN.x<0 || gN.y<0 ||		// if out of bounds
			sN.x>width-2 || sN.y>height-2 ||  			// if out of bounds
			gN.x>width-2 || gN.y>height-2 ||			// if out of bounds
			data[sN.y*width+sN.x]==obstacle || data[gN.y*width+gN.x]==obstacle)	// if start or goal are obstacle
			return null;									// do nothing
		return FindPath(sN, gN);
	}
	
	/// <summary>
	/// Clears the heap, seeds it with the start, and expands popped nodes until the goal is popped;
	/// it returns null once the heap runs dry. The path ends use startPos and goalPos as last
	/// stored by Find.
	/// </summary>
	public List<Vector2> FindPath (int2 n1, int2 n2) {
		Profiler.Instance.Counter.Start();
		// calculate indexes
		sN = n1;	gN = n2;
		start = sN.y*width+sN.x;
		goal = gN.y*width+gN.x;
		heap.nodes.Clear();
		heap.Add(new FNode(start));
		
		while(!heap.Empty) {
			FNode n = heap.Pop();
			if(n.node == goal) {
				// BackTrace runs from goal to start, so the list is reversed. The start cell
				// centre is then replaced by the exact start point, and the exact goal point is
				// appended after the goal cell centre.
				lastPath = BackTrace(n);	lastPath.Reverse();
				lastPath[0] = startPos;
				lastPath.Add(goalPos);
				Profiler.Instance.Counter.StopAndLog();
				return lastPath;
			}
			IdentifySuccessors(n);
		}
		return null;
	}
	
	/// <summary>
	/// Follows parent links until it reaches the node with no parent, adding each cell centre. With
	/// width 20, node 23, pathPos (0,0), size 10 and hSize 5, this gives row 1, column 3 and the
	/// point (35,15).
	/// </summary>
	public List<Vector2> BackTrace (FNode node) {
		List<Vector2> path = new List<Vector2>();
		while(true) {
			// get position
			int y = node.node/width;
			int x = node.node-y*width;
			float v1 = pathPos.x+hSize+x*size;
			float v2 = pathPos.y+hSize+y*size;

			path.Add(new Vector2(v1, v2));
			// parent's null - it's start
			if(node.parent == null) { break; }
			else { node = node.parent; }
		}
		return path;
	}
	
	/// <summary>
	/// For each pruned direction, Jump finds the next jump point. Its g is the parent's g plus
	/// Heuristic.Euclidean of the column and row gaps. A node not yet reached is added to the heap;
	/// one already there is re-parented and reordered only when the new g is lower.
	/// </summary>
	public void IdentifySuccessors (FNode n) {
		int y = n.node/width;
		int x = n.node-y*width;
		List<int> list = GetNeighbors(n.parent, n.node, x, y);
		int nn;
		for(int i=0; i<list.Count; i++) {
			if((nn = Jump(n.node, list[i])) > -1) {
				int yy = nn/width;
				int xx = nn-yy*width;
				float distance = Heuristic.Euclidean(Mathf.Abs(xx-x), Mathf.Abs(yy-y));
				float g = n.g + distance;
				// A null result is treated as a cell that has not been reached yet.
				FNode neighbor = heap.Contain(nn);
				if(neighbor == null || g < neighbor.g) {
				float f = g + FHeuristic(Mathf.Abs(gN.x-xx), Mathf.Abs(gN.y-yy));
					if(neighbor == null) {
						neighbor = new FNode(nn, n, g, f);
						heap.Add(neighbor);
					}
					else {
						neighbor.parent = n;
						neighbor.g = g;
						neighbor.f = f;
						heap.UpdateItem(neighbor);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the adjacent cells worth jumping toward. At the start, with no parent, every
	/// walkable straight neighbour is kept, and a diagonal is kept only if a straight cell beside
	/// it was walkable. With a parent, only the travel direction and any forced neighbours are
	/// kept.
	/// </summary>
	public List<int> GetNeighbors (FNode parent, int node, int x, int y) {	// Returns a list of those neighbouring nodes you can reach from current node.	List<int> //	[a, d, b] //	[e, Y, f] //	[g, c, z]	(a-z) are successors, Y - current
		List<int> list = new List<int>();
		if(parent == null) {
			bool right, left, bottom, top;
			right = left = bottom = top = false;
			if(data[node+			1] == walkable) {			list.Add(node+			1);			right	= true; }
			if(data[node-			1] == walkable) {			list.Add(node-			1);			left	= true; }
			if(data[node+		width] == walkable) {			list.Add(node+		width);			bottom	= true; }
			if(data[node-		width] == walkable) {			list.Add(node-		width);			top		= true; }
			bool fbottom, ftop, fright, fleft;
			fbottom = ftop = fright = fleft = false;
			fright = bottom || right;		fleft = bottom || left;		// node can have bottomright or bottomleft diagonal successors
			// fbottom guards the node-width+1 diagonal and ftop guards the node-width-1 diagonal.
			fbottom = top || right;	ftop = top || left;		// node can have topright or topleft diagonal successors
			if(fright && data[node+width+1] == walkable)	{	list.Add(node+width+1);	}// bottomright
			if(fleft && data[node+width-1] == walkable)		{	list.Add(node+width-1);	}// bottomleft
			if(fbottom && data[node-width+1] == walkable)	{	list.Add(node-width+1);	}// topright
			if(ftop && data[node-width-1] == walkable)		{	list.Add(node-width-1);	}// topleft
		}
		else {
			int yp = parent.node/width;
			int xp = parent.node-yp*width;
			
			// normalize direction
			int dx = x - xp;	int dy = y - yp;
			if(dx > 1)			{ dx = 1;			}
			else if(dx < -1)	{ dx = -1;			}
			if(dy > 1)			{ dy = 1;			}
			else if(dy < -1)	{ dy = -1;			}
			
			if(dx!=0 && dy!=0) {							// 1 type is diagonal	- i can move in follow models:forward, forward diagonal & side		\	1 2	e 2 2	e 1 2		\	2 1	e 2 2	e 2 1
				int byWidth = dy*width;
				if(data[node+dx]==walkable)			{	list.Add(node+dx);			}
				if(data[node+byWidth]==walkable)	{	list.Add(node+byWidth);		}
				if(data[node+dx]==walkable || data[node+byWidth]==walkable) {
					if(data[node+dx+byWidth]==walkable){	list.Add(node+dx+byWidth);	}
				}
				// Forced neighbours: when the cell behind on one axis is blocked, the diagonal
				// past it on that side is kept as well.
				if(data[node-dx]==obstacle && data[node+byWidth]==walkable && data[node+byWidth-dx]==walkable) {		list.Add(node+byWidth-dx);	}
				if(data[node-byWidth]==obstacle && data[node+dx]==walkable && data[node-byWidth+dx]==walkable) {		list.Add(node-byWidth+dx);	}
			}
			else if(dy==0) {	// 2 type is horizontal	- i can move only in this line	1 2	e 2 2	e 2 1
				// A straight move keeps the cell ahead, plus a diagonal ahead on any side whose
				// cell beside node is blocked.
				if(data[node+dx]==walkable) {		list.Add(node+dx);
					if(data[node+width]==obstacle && data[node+width+dx]==walkable) {		list.Add(node+width+dx);	}	// upper
					if(data[node-width]==obstacle && data[node-width+dx]==walkable) {		list.Add(node-width+dx);	}	// lower
				}
			}
			else {			// 3 type is vertical	- i can move only in this line
				int y_a = dy*width;
				if(data[node+y_a]==walkable) {		list.Add(node+y_a);
					if(data[node+1]==obstacle && data[node+y_a+1]==walkable) {		list.Add(node+y_a+1);		}// right
					if(data[node-1]==obstacle && data[node+y_a-1]==walkable) {		list.Add(node+y_a-1);		}// left
				}
			}
		}
		return list;
	}
	
	/// <summary>
	/// Works out the step from n1 to the adjacent n2 by index difference and calls the matching
	/// walk. With width 20: 1 is right, 20 is vertical only, 21 gives hor 1 and ver 1, and 19 gives
	/// hor -1 and ver 1.
	/// </summary>
	public int Jump (int n1, int n2) {
		int divhorver = n2-n1;
		int hor = 0;	int ver = 0;
		if(divhorver > 0) {
			if(divhorver == 1)				{		hor =  1;			}
			else {	ver =  1;
				if(divhorver == width-1)	{		hor = -1;			}
				else if(divhorver ==width+1){		hor =  1;			}
			}
		}
		else {
			if(divhorver == -1)				{		hor = -1;			}
			else {	ver = -1;
				if(divhorver == -width-1)	{		hor = -1;			}
				else if(divhorver ==-width+1){		hor =  1;			}
			}
		}
		if(hor==0)	return JumpVertical(n1, ver);
		if(ver==0)	return JumpHorizontal(n1, hor);
		return JumpDiagonal(n1, hor, ver);
	}
	public int JumpHorizontal (int x, int y, int dx) {	return JumpHorizontal(y*width+x, dx);	}
	/// <summary>
	/// Steps along the row until it hits an obstacle (-1), reaches the goal, or finds a forced
	/// neighbour: a blocked cell above or below whose next cell in dx is open while the cell ahead
	/// is open. The border columns end the loop inside the array.
	/// </summary>
	public int JumpHorizontal (int n, int dx) {	// Test whether a or b are diagonal successors of current to prune a.			/*	1 2	e 2 2		2 1	e 2 2	*/
		while(true) {
			n += dx;								// go to next node
			if(data[n]==obstacle)				{	return -1;					}// Obstacle, no jumpnode.
			else if(n==goal)					{	return n;					}// goal node
			else if(data[n+width]==obstacle || data[n-width]==obstacle) {	// obstacle in upper or lower
				if(data[n+dx]==walkable) {										// n has neighbour in dir horizontally
					if((data[n+width]==obstacle && data[n+width+dx]==walkable) || (data[n-width]==obstacle && data[n-width+dx]==walkable)) {	// to
						return n;														// upper or lower
					}
				}
			}
		}
	}
	public int JumpVertical (int x, int y, int dy) {	return JumpVertical(y*width+x, dy);	}
	public int JumpVertical (int n, int dy) {		// check for jump in vertical					/*	1 2	e 2 2	e 2 1	*/
		// Scaled to an index step, so each pass moves one row.
		dy *= width;
		while(true) {
			n += dy;								// go to next node
			if(data[n]==obstacle)				{	return -1;					}// Obstacle, no jumpnode.
			else if(n==goal)					{	return n;					}// goal node
			else if(data[n+1]==obstacle || data[n-1]==obstacle) {			// obstacle in right or left
				if(data[n+dy]==walkable) {										// n has neighbour in dir horizontally
					if((data[n+1]==obstacle && data[n+1+dy]==walkable) || (data[n-1]==obstacle && data[n-1+dy]==walkable)){// to
						return n;														// right or left
					}
				}
			}
		}
	}
	
	public int JumpDiagonal (int x, int y, int dx, int dy) {	return JumpDiagonal(y*width+x, dx, dy);	}
	/// <summary>
	/// Moves one diagonal cell per pass. Apart from an obstacle or the goal, a cell is a jump point
	/// if it has a forced neighbour or if a straight walk in dx or dy from it finds one. It returns
	/// -1 when both straight cells ahead are blocked, so the walk never squeezes between two
	/// corners.
	/// </summary>
	public int JumpDiagonal (int n, int dx, int dy) {		// test current for jump points			1 2	e 2 2	e 2 1
		int byWidth = dy*width;
		int sum = byWidth+dx;
		while(true) {
			n += sum;								// get inxeed by summation of indexes
			if(data[n]==obstacle)			{	return -1;					}// Obstacle, no jump point.
			else if(n==goal)				{	return n;					}// goal node
			else if((data[n-dx]==obstacle && data[n-dx+byWidth]==walkable) || (data[n-byWidth]==obstacle && data[n-byWidth+dx]==walkable)) {
				return n;								// to jump points
			}
			else if(JumpHorizontal(n, dx)>0 || JumpVertical(n, dy)>0)	{		return n;			}	// At least one return non -1.
			else if(data[n+dx]==obstacle && data[n+byWidth]==obstacle) {		return -1;			}	// Blocked, no jump points.
		}
	}
	
	/// <summary>
	/// Uses the transform's current position as the origin; with size 10, the offset (35,12) gives
	/// 1*width+3.
	/// </summary>
	public int GetNodeByPos (Vector3 pos) {
		Vector3 dPos = pos-transform.position;
		int x = (int)(dPos.x/size);	int y = (int)(dPos.y/size);
		return y*width+x;
	}
	public void SetObstacle (Vector3 pos) {
		int node = GetNodeByPos(pos);
		if(data[node]==walkable)
			data[node] = obstacle;
	}
	public void ClearObstacle (Vector3 pos) {
		int node = GetNodeByPos(pos);
		if(data[node]==obstacle)
			data[node] = walkable;
	}
	
	/// <summary>
	/// Snaps the place to whole units, with z taking the y value, then blocks every cell its
	/// rectangle covers. Adding hSize before dividing rounds each edge to the nearest cell line:
	/// with size 10, centre x 50 and half width 15, left is (50-15+5)/10 = 4 and right is 7.
	/// Columns 4 to 6 are blocked, since right and top are exclusive.
	/// </summary>
	public void SetPlace (Place place) {
		place.transform.position = new Vector3(
			Mathf.Round(place.transform.position.x),
			Mathf.Round(place.transform.position.y),
			place.transform.position.y);
		Vector3 pos = transform.position;
		Vector2 center = place.transform.position;	center += place.center - new Vector2(pos.x, pos.y);
		float w = place.size.x/2;	float h = place.size.y/2;
		// Recomputed here so the rounding does not depend on Init having run.
		hSize = size/2;
		int left = (int)((center.x-w+hSize)/size);
		int bot  = (int)((center.y-h+hSize)/size);
		int right= (int)((center.x+w+hSize)/size);
		int top  = (int)((center.y+h+hSize)/size);
		for(int x=left; x<right; x++) {
			for(int y=bot; y<top; y++) {
				data[y*width+x] = obstacle;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the grid from scratch and then stamps every loaded Place on it, so moved places
	/// take only their new cells.
	/// </summary>
	public void Scan () {
		CreateData();
		Place[] pl = FindObjectsOfType(typeof(Place)) as Place[];
		foreach(Place p in pl)
			SetPlace(p);
	}
}
