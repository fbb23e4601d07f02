// Stand-in for iTween's iTweenPath component: named node lists registered while enabled, plus the project's
// `closed` flag (GetClosedPath), which stock iTweenPath does not have.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>( StringComparer.OrdinalIgnoreCase );

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();
	public bool closed;

	void OnEnable() { paths[pathName ?? ""] = this; }

	void OnDisable()
	{
		iTweenPath p;
		if( paths.TryGetValue( pathName ?? "", out p ) && p == this ) paths.Remove( pathName ?? "" );
	}

	static iTweenPath Find( string name )
	{
		iTweenPath p;
		return name != null && paths.TryGetValue( name, out p ) && p ? p : null;
	}

	public static Vector3[] GetPath( string requestedName )
	{
		var p = Find( requestedName );
		return p == null ? null : p.nodes.ToArray();
	}

	public static bool GetClosedPath( string requestedName )
	{
		var p = Find( requestedName );
		return p != null && p.closed;
	}
}
