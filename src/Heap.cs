/*
 * Open list for path search, kept as a List sorted by ascending f; Pop takes the lowest f and
 * UpdateItem re-sorts one node after its f changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Heap
{
	public List<FNode> nodes;	
	
	public Heap  () {
		nodes = new List<FNode>();
	}
	
	public void Add(FNode node)
	{	
		int i = 0;
		for (; i < nodes.Count; i++) {
			// Inserts before the first strictly larger f, so nodes with equal f come out in the
			// order they were added.
			if (node.f < nodes[i].f) {
				break;
			}
		}
		nodes.Insert(i, node);
	}
	
	public FNode Contain(int node) {
		for (int i = 0; i < nodes.Count; i++) {
		if (nodes[i].node == node) {
			return nodes[i];
		}
	}
	return null;
}
	
	public void UpdateItem(FNode n) {
		nodes.Remove(n);
		Add(n);
	}
	
	public FNode Pop()
	{
		if (nodes.Count > 0) {
			FNode n = nodes[0];
			nodes.RemoveAt(0);
			return n;
		}
		return null;
	}
	
	public bool Empty {
		get{
			return nodes.Count < 1;
		}
	}
}
