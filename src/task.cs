/*
 * A data component holding a task entry's item, check sprite, text, list index and effect
 * references.
 */
using UnityEngine;

public class task : MonoBehaviour {
	public TaskItem taskItm;
	public tk2dSprite checkSpr;
	public bool complete;
	public string text;
	public int idInList;

	public tk2dTextMesh txtMesh;
	public ParticleSystem ps;
	public Animation anim;
}
