/*
 * Static helpers for Unity game objects: timing checks, texture filling, destruction that also
 * clears the caller's reference, hierarchy walks and component lookup, physics and direction math,
 * range tests, list filtering and conversion between lists and integer-keyed Hashtables. The
 * methods stand alone, apart from the CloneGO and HashtableToArray overloads, which forward to
 * their fullest form, and the hierarchy walkers, which recurse once per child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

internal class Utils
{
	public delegate void ApplyCallback<T>(T component);
	public delegate void BehaviourApplyCallback(Behaviour component);
	public delegate void GOApplyCallback(GameObject go);
	public delegate bool Filter<T>(T item);

	public class DelayTimer 
	{
		float StartTime;
		float Delay;
		
		public DelayTimer()
		{ }
		
		public void Start( float delay )
		{
			Delay = delay;
			StartTime = Time.time;
		}
		
		public bool IsItTime()
		{
			// Stays true from the moment Delay has passed until Start is called again; before any
			// Start both fields are 0, so it reports true.
			return ( Time.time - StartTime ) >= Delay;
		}
	}

	public static void ClearTexture( Texture2D texture, Color col )
	{
		for( int j = 0; j < texture.height; j++ )
		{
			for( int i = 0; i < texture.width; i++ )
			{
				texture.SetPixel( i,j, col );
			}
		}

		// Apply uploads the SetPixel changes to the GPU; until then the texture keeps showing its
		// old contents.
		texture.Apply();
	}

	public static void DestroyObject<T>( ref T obj ) where T : UnityEngine.Object
	{
		if( obj != null )
		{
			UnityEngine.Object.Destroy( obj );
			// Taking the reference by ref lets the caller's variable be cleared, so a second call
			// does nothing.
			obj = null;
		}
	}

	public static void DestroyGO( ref GameObject obj )
	{
		if( obj != null )
		{
			UnityEngine.Object.Destroy( obj );
			obj = null;
		}
	}

	public static float GetRadiusOfHierarchy( GameObject root )
	{
		Vector3 root_pos = root.transform.position;
		Collider[] colliders = root.GetComponentsInChildren< Collider >();
		float sphere_radius = 0;

		Collider root_col = root.GetComponent< Collider >();
		if( root_col )
		{
			sphere_radius = root_col.bounds.extents.magnitude;
		}

		foreach( Collider col in colliders )
		{
			float col_mag = col.bounds.extents.magnitude;
			float pos_mag = ( col.transform.position - root_pos ).magnitude;

			float l;

			// Both terms are non-negative, so the first Abs always wins and l is the transform
			// distance plus the bounds half-diagonal, e.g. 3 + 1 gives 4.
			l = Mathf.Max( Mathf.Abs( pos_mag + col_mag ), Mathf.Abs( pos_mag - col_mag ) );
				
			sphere_radius = Mathf.Max( l, sphere_radius );
		}

		return sphere_radius;
	}

	public static void ApplyExplosionForce( Rigidbody rb, Vector3 pos, float radius, float force )
	{
		Vector3 vec = rb.transform.position - pos;
		float vec_len = vec.magnitude;
		// Force falls linearly from full at pos to zero at radius and beyond; e.g. force 100,
		// radius 10 and distance 4 give 60.
		float force_amount = force * ( 1.0f - Mathf.Clamp( vec_len / radius, 0, 1 ) );
		Vector3 final_vec = vec.normalized * force_amount;
		rb.AddForce( final_vec );
	}

	public static void GOApply( GameObject go, GOApplyCallback callback )
	{
		// Parents are visited before their children, depth first, so the callback sees each object
		// before anything beneath it.
		if( go != null ) { callback( go ); }

		foreach( Transform i in go.transform )
		{
			GOApply( i.gameObject, callback );
		}
	}

	public static void Apply< T >( IList< T > components, ApplyCallback<T> callback )
	{
		foreach( T t in components )
		{
			callback( t );
		}
	}

	public static void BehaviourApply( Component[] components, BehaviourApplyCallback callback )
	{
		foreach( Component c in components )
		{
			// Components that are not Behaviours reach the callback as null.
			Behaviour b = c as Behaviour;

			callback( b );
		}
	}

	public static T AddCopiedComponent< T >( GameObject go, T old_component ) where T: Behaviour
	{
		// The copy is added by the runtime type of old_component, so a subclass instance yields
		// the same subclass.
		T new_component = go.AddComponent( old_component.GetType() ) as T;

		FieldInfo[] myFieldInfo;
		// GetFields with no binding flags returns only public fields, so private fields and
		// properties are not copied.
		myFieldInfo = old_component.GetType().GetFields();

		foreach( FieldInfo fi in myFieldInfo )
		{
			fi.SetValue( new_component, fi.GetValue( old_component ) );
		}

		return new_component;
	}

	public static Vector3 RandomDirection( Vector3 up, Vector3 forward )
	{
		Vector3 result;

		// Turning about up keeps forward's length and its component along up, and swings only the
		// rest.
		result = Quaternion.AngleAxis( UnityEngine.Random.Range( 0.0f, 360.0f ), up ) * forward;
		return result;
	}

	public static Vector3 RandomiseDirection( Vector3 up, Vector3 forward, float amount )
	{
		Vector3 result;

		// Rotates forward about up by a random angle in [-amount, amount] degrees, e.g. amount 30
		// gives an angle from -30 to 30.
		result = Quaternion.AngleAxis( UnityEngine.Random.Range( -amount, amount ), up ) * forward;
		return result;
	}

	public static T FindComponentInParents< T >( GameObject o ) where T : MonoBehaviour
	{
		// The walk starts at the parent, so a component on o itself is never returned, unlike
		// FindParentComponentInclusive.
		for( Transform par = o.transform.parent; par != null; par = par.parent )
		{
			if( par.gameObject != null )
			{
				T mb = par.gameObject.GetComponent< T >();
				if( mb != null )
				{
					return mb;
				}
			}
		}
		
		return null;
	}

	public static T FindParentComponentInclusive< T >( GameObject go ) where T: Component
	{
		for( Transform par = go.transform; par != null; par = par.parent )
		{
			T comp = par.gameObject.GetComponent< T >();
			if( comp != null ) { return comp; }
		}

		return null;
	}

	public static T GetComponentInChildrenRecursive< T >( GameObject go ) where T : Component
	{
		// Depth first: the object itself, then each child's whole subtree in order, returning the
		// first match.
		T comp = go.GetComponent< T >();
		if( comp != null ) { return comp; }

		foreach( Transform child in go.transform )
		{
			comp = GetComponentInChildrenRecursive< T >( child.gameObject );
			if( comp != null ) { return comp; }
		}

		return null;
	}

	public static float GetAngleSignBetween( Vector3 up, Vector3 dir1, Vector3 dir2 )
	{
		Vector3 cross_fire = Vector3.Cross( up, dir1 );

		// The sign of dir2 along up × dir1 tells which side of dir1 it lies on; a dir2 exactly in
		// that plane counts as positive.
		if( Vector3.Dot( cross_fire, dir2 ) < 0 ) 
		{ return -1; }

		return 1;
	}

	public static float DistanceToLine( Ray ray, Vector3 point )
	{
        // The cross product's magnitude is the perpendicular distance because Unity's Ray keeps
        // its direction at unit length.
        return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
	}

	public static GUIText CreateText( string text, float x, float y )
	{
		GameObject tmp = new GameObject( "GUIText" );
		GUIText tmp_gui = (GUIText)tmp.AddComponent( "GUIText" );

		// GUIText reads its screen position from the transform's x and y in viewport units, where
		// 0 to 1 spans the screen.
		tmp_gui.transform.position = new Vector3( x, y, 0.0f );
		tmp_gui.text = text;

		return tmp_gui;
	}

	public static bool IsWithinRange( Vector3 pos1, Vector3 pos2, float distance )
	{
		// Comparing squared lengths avoids a square root; the bound is strict, so a point exactly
		// distance away is out of range.
		return ( ( pos2 - pos1 ).sqrMagnitude < distance * distance );
	}

	public static bool IsWithinRange( Transform pos1, Transform pos2, float distance )
	{
		return ( ( pos2.position - pos1.position ).sqrMagnitude < distance * distance );
	}

	public static bool IsWithinRange2D( Vector3 pos1, Vector3 pos2, float distance )
	{
		// Dropping y compares only the separation in the horizontal x-z plane.
		Vector2 p1 = new Vector2( pos1.x, pos1.z );
		Vector2 p2 = new Vector2( pos2.x, pos2.z );

		return ( ( p2 - p1 ).sqrMagnitude < distance * distance );
	}

	public static T Select< T >( IEnumerable<T> list, Filter< T > filter )
	{
		// A null list and a list with no match both return default(T), as does a matching item
		// equal to default.
		if( list == null ) 
		{
			return default( T );
		}

		foreach( T o in list )
		{
			if( filter( o ) )
			{
				return o;
			}
		}

		return default( T );
	}

	public static List< T > SelectAll< T >( IList< T > list, Filter< T > filter )
	{
		List< T > return_val = new List< T >();

		if( list == null ) 
		{
			return return_val;
		}

		foreach( T o in list )
		{
			if( filter( o ) )
			{
				return_val.Add( o );
			}
		}

		return return_val;
	}

	public static T RandomChoice< T >( IList< T > list )
	{
		if( list == null || list.Count == 0 ) { return default( T ); }

		// The int overload of Random.Range excludes its maximum, so the index runs from 0 to
		// Count-1.
		return list[ UnityEngine.Random.Range( 0, list.Count ) ];
	}

	public static bool IsItTime( ref float last_time, float frequency )
	{
		if( Time.time >= last_time + frequency )
		{
			// On success last_time jumps to now rather than advancing by frequency, so late checks
			// shift the schedule instead of catching up.
			last_time = Time.time;
			return true;
		}

		return false;
	}
	
	public static GameObject CloneGO( GameObject go, Vector3 pos, Quaternion rotation )
	{
		GameObject new_go = GameObject.Instantiate( go, pos, rotation ) as GameObject;

		// Instantiate adds a clone suffix to the name; copying the source name undoes it.
		if( new_go != null ) new_go.name = go.name;

		return new_go;
	}

	public static GameObject CloneGO( GameObject go, Vector3 pos )
	{
		return CloneGO( go, pos, go.transform.rotation );
	}

	public static GameObject CloneGO( GameObject go )
	{
		return CloneGO( go, go.transform.position, go.transform.rotation );
	}
	
	public static Hashtable ArrayToHashtable<T>( IList<T> arr )
	{
		Hashtable table = new Hashtable();

		if( arr != null )
		{
			for( int i = 0; i < arr.Count; i++ )
			{
				// The keys are the int indices 0 to Count-1, the form HashtableToArray reads back.
				table[ i ] = arr[ i ];
			}
		}

		return table;
	}

	public static T[] HashtableToArray<T>( Hashtable table )
	{
		return HashtableToArray<T>( table, -1 );
	}

	public static T[] HashtableToArray<T>( Hashtable table, int array_size )
	{
		int max_index = 0;

		if( table != null && table.Count > 0 )
		{
			// With no size given, the length is the largest key plus one; e.g. keys 0, 2 and 5
			// give length 6, with slots 1, 3 and 4 left default.
			if( array_size <= 0 )
			{
				foreach( object o in table.Keys )
				{
					int index = Convert.ToInt32( o );

					if( index > max_index )
					{ 
						max_index = index; 
					}
				}
			}
			else
			{
				// With a size given, keys at or beyond it, and negative keys, are dropped when the
				// array is filled.
				max_index = array_size - 1;
			}

			T[] new_list = new T[ max_index + 1 ];

			foreach( object o in table.Keys )
			{
				int index = Convert.ToInt32( o );

				if( index >= 0 && index <= max_index )
				{
					// ChangeType converts each stored value to T, so for example a stored double
					// can fill an int array.
					new_list[ index ] = (T)Convert.ChangeType( table[ o ], typeof( T ) );
				}
			}

			return new_list;
		}
		else if( array_size > 0 )
		{
			return new T[ array_size ];
		}

		return new T[] { };
	}
}
