/*
 * Serializable holder for one integer and one integer array.
 */
using System;

[Serializable]
public class HistoryImageItem {
	public int si;
	public int[] id;
}
