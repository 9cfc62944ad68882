/*
 * A mutable integer grid cell used by the maze code, with a 0 to 25 bounds test and a
 * straight-line distance.
 */
using UnityEngine;

public class Point {
	public int x;
	public int y;

	public Point (int xx, int yy) {
		x = xx;
		y = yy;
	}

	void Start () {
	
	}

	public bool OutsideBounds () {
		if (x < 0 || y < 0) {
			return true;
		}
		if (x > 25 || y > 25) {
			return true;
		}
		return false;
	}

	public float DistanceBetween(Point target) {
		return Vector3.Distance (new Vector3 (x, 0, y), new Vector3 (target.x, 0, target.y));
	}

	public void SubtractPoint (Point p) {
		// Reflects p through this point, giving 2x - p.x and 2y - p.y; for example, (5, 5) minus
		// (3, 4) becomes (7, 6).
		x = x + (x - p.x);
		y = y + (y - p.y);
	}
}
