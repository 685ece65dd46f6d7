/*
 * Plays one of several tumbleweed animation pairs at random intervals drawn from delay.x to
 * delay.y. The same pair never plays twice in a row unless there is only one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TwoAnims {
	public Animation animMove, animJump;

	public void Play () {
		animMove.Play();
		animJump.Play();
	}
}

public class Tumbleweed : MonoBehaviour {
	public Vector2 delay;
	public TwoAnims[] tw;
	public float timer;
	int cur;

	// Use this for initialization
	void Start () {
		// -1 matches no index, so every pair can be chosen the first time.
		cur = -1;
		timer = UnityEngine.Random.Range(delay.x, delay.y);
	}
	
	// Update is called once per frame
	void Update () {
		timer -= dMain.dt;

		if (timer <= 0) {
			List<int> idField = new List<int>(); // поле случайных неповторяющихся номеров
			for (int i=0; i < tw.Length; i++) {
				// Skips the pair that played last. With a single pair it stays eligible, so the
				// list is never empty unless tw is empty, in which case the lookup below throws.
				if (i != cur || tw.Length == 1) idField.Add(i);
			}
			cur = idField[UnityEngine.Random.Range(0, idField.Count)]; // случайный номер
			tw[cur].Play();
			timer = UnityEngine.Random.Range(delay.x, delay.y);
		}
	}
}
