// Stand-in for iTween's path helpers (PointOnPath, PathLength, PutOnPath): a Catmull-Rom spline through the
// nodes, the end nodes doubled as outer control points, the percentage spread evenly over the segments.
using UnityEngine;

public static class iTween
{
	const int SamplesPerSegment = 64;

	public static Vector3 PointOnPath( Vector3[] path, float percent )
	{
		if( path == null || path.Length == 0 ) return Vector3.zero;
		int segments = path.Length - 1;
		if( segments == 0 ) return path[0];
		float t = System.Math.Clamp( percent, 0f, 1f ) * segments;
		int i = System.Math.Min( (int)t, segments - 1 );
		float u = t - i;
		Vector3 p0 = path[i == 0 ? 0 : i - 1], p1 = path[i], p2 = path[i + 1], p3 = path[i + 2 > segments ? segments : i + 2];
		float u2 = u * u, u3 = u2 * u;
		return 0.5f * ( 2f * p1 + ( p2 - p0 ) * u + ( 2f * p0 - 5f * p1 + 4f * p2 - p3 ) * u2 + ( 3f * p1 - p0 - 3f * p2 + p3 ) * u3 );
	}

	public static float PathLength( Vector3[] path )
	{
		if( path == null || path.Length < 2 ) return 0f;
		int steps = ( path.Length - 1 ) * SamplesPerSegment;
		float length = 0f;
		Vector3 prev = PointOnPath( path, 0f );
		for( int s = 1; s <= steps; s++ )
		{
			Vector3 p = PointOnPath( path, (float)s / steps );
			length += Vector3.Distance( prev, p );
			prev = p;
		}
		return length;
	}

	public static void PutOnPath( GameObject target, Vector3[] path, float percent ) { PutOnPath( target.transform, path, percent ); }

	public static void PutOnPath( Transform target, Vector3[] path, float percent ) { target.position = PointOnPath( path, percent ); }
}
