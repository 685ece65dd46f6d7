/*
 * Static helpers: picking from an array by a 0 to 1 progress value, weighted random state
 * selection, 2D vector rotation and building a single textured quad mesh.
 */
using UnityEngine;
using System;

namespace CustomUtil {
	public class Stuff {
		/// <summary>
		/// Progress is clamped to 0..1 and scaled onto the last index, then truncated. With 5
		/// entries and 0.6, the index is 4*0.6=2.4, so 2. Only exactly 1 reaches the last entry. An
		/// empty array throws.
		/// </summary>
		public static int GetNumByProgress(float progr, int[] data) { // 0 to 1
			if (progr < 0) progr = 0;
			else if (progr > 1) progr = 1;

			return data[(int)((data.Length-1)*progr)];
		}
	}

	public class ProbabilityState {
		/// <summary>
		/// Returns an index picked at random with probability proportional to its weight. With
		/// weights {1,3} the roll is 0..4, and a roll of 2.5 passes weight 1 and returns 1.
		/// </summary>
		public static int GetNewState(float[] matrix, int curState) { // возвращается номер нового состояни¤
			float buf = 0;
			int len = matrix.Length;
			for (int i=0; i<len; i++) buf += matrix[i];
			float roll = UnityEngine.Random.Range(0, buf);
			int id=0;
			buf = matrix[0];

			while (buf < roll) {
				id++;
				// Stopping at the last index keeps id in range even if float rounding leaves the
				// running sum below the roll.
				if (id == len-1) break;
				buf += matrix[id];
			}

			return id;
		}
	}

	public class VUtil {
		/// <summary>
		/// Rotates counterclockwise by angleRad using the standard 2D rotation matrix.
		/// </summary>
		public static Vector2 Rotate (Vector2 origin, float angleRad) {
			float buf_s = Mathf.Sin(angleRad);
			float buf_c = Mathf.Cos(angleRad);
			return new Vector2(origin.x*buf_c - origin.y*buf_s, origin.x*buf_s + origin.y*buf_c);
		}
	}

	public class MeshUtil {
		/// <summary>
		/// Vertices run bottom-left, bottom-right, top-right, top-left. (hx,hy) is the pivot
		/// measured from the top-left corner, so the quad spans y from hy-height up to hy. Both
		/// triangles are wound clockwise, which Unity draws as front faces toward a camera looking
		/// along +z.
		/// </summary>
		public static Mesh CreateMesh(float width, float height, float hx, float hy) {
			Mesh m = new Mesh();
			m.vertices = new Vector3[] {
				new Vector3(-hx, -height+hy, 0.0f),
				new Vector3(width-hx, -height+hy, 0.0f),
				new Vector3(width-hx, hy, 0.0f),
				new Vector3(-hx, hy, 0.0f),
			};
			int[] tri = new int[6];
			
			// Lower left triangle.
			tri[0] = 2;
			tri[1] = 1;
			tri[2] = 0;
			
			// Upper right triangle.
			tri[3]=3;
			tri[4]=2;
			tri[5]=0;
			
			m.triangles = tri;
			m.uv = new Vector2[] {
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(1, 1),
				new Vector2(0, 1)
			};
			return m;
		}
	}
}
