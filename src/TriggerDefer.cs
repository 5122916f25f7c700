/*
 * Turns physics trigger enter, exit and stay callbacks into queued events and delivers them to
 * virtual handlers at a fixed interval rather than at once. Each trigger callback either queues an
 * event through AddCollisionEvent or, when DisableDeferral is set, calls the matching handler
 * immediately. Update runs ProcessCollisionEvents once NextUpdate has passed, which dispatches
 * queued events whose collider is still present and active and then empties the queue. A static
 * list of enabled instances lets BroadcastOnColliderDisabled null out a collider's pending events
 * in every one of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerDefer : MonoBehaviour 
{
	public float Frequency = 1.0f / 15.0f;
	public float NextUpdate;

	public HashSet<int> RegisteredColliders = new HashSet<int>();
	public HashSet<long> UniqueTriggerVals = new HashSet<long>();

	public class CollisionEvent
	{
		public enum EventType { COLLISION_ENTER = 1, COLLISION_EXIT = 2, COLLISION_STAY = 3 };
		
		public CollisionEvent(EventType type, Collider collider) 
		{ Type = type; 
			Collider = collider; }
		
		public EventType Type;
		public Collider Collider;
	}

	public List< CollisionEvent > Triggers = new List< CollisionEvent >();

	// Some behaviours needs to be deactivated synchronously, e.g. the doors
	protected bool DisableDeferral = false;

	private static List< TriggerDefer > ActiveTriggerDefers = new List< TriggerDefer >();

	private void OnEnable()
	{ 
		ActiveTriggerDefers.Add( this );

		//Initialise these by default so inheriting classes can use them on enable 
		RegisteredColliders = new HashSet<int>();
		UniqueTriggerVals = new HashSet<long>();
		Triggers = new List< CollisionEvent >();
	}

	private void OnDisable()
	{
		ActiveTriggerDefers.Remove( this );
	}

	private void OnDestroy()
	{
		ActiveTriggerDefers.Remove( this );
	}

	public static void BroadcastOnColliderDisabled( Collider obj )
	{
		foreach( TriggerDefer collider in ActiveTriggerDefers )
		{
			collider.OnColliderDisabled( obj );
		}
	}

	//Similiar to trigger exit, but guaranteed to run next update
	// given that the collider has been disabled
	protected void OnColliderDisabled( Collider obj )
	{
		int obj_id = obj.GetInstanceID();

		if( RegisteredColliders.Contains( obj_id ) )
		{
			foreach( CollisionEvent trigger in Triggers )
			{
				if( trigger.Collider == obj )
				{
					// The entry is nulled rather than removed, which keeps the list intact, and
					// ProcessCollisionEvents skips entries with a null collider.
					trigger.Collider = null;
				}
			}

			RegisteredColliders.Remove( obj_id );

			UniqueTriggerVals.RemoveWhere(
				delegate( long e )
				{
					// Shifting right by 32 recovers the instance ID that AddCollisionEvent stored
					// in the upper half, dropping every queued type for this collider.
					return(e>>32) == obj_id;
				}
			);
		}
	}

	protected void AddCollisionEvent( CollisionEvent.EventType t, Collider obj )
	{
		long val = obj.GetInstanceID();
		// The instance ID goes in the upper 32 bits and the event type in the low bits, so each
		// collider queues at most one event per type per interval; e.g. ID 5 with EXIT gives (5 <<
		// 32) + 2.
		val <<= 32;
		val += (int)t;

		if( UniqueTriggerVals.Contains( val ) == false )
		{
			UniqueTriggerVals.Add( val );
			RegisteredColliders.Add( obj.GetInstanceID() );
			Triggers.Add( new CollisionEvent( t, obj ) );
		}
	}

	public virtual void Start()
	{
		// A random offset within one interval spreads the first processing time across instances.
		NextUpdate = Time.time + Random.Range( 0.0f, Frequency );
	}

	protected void ProcessCollisionEvents()
	{
		foreach( CollisionEvent c in Triggers  )
		{
			if( c.Collider != null && c.Collider.gameObject != null && c.Collider.gameObject.active )
			{
				if( c.Type == CollisionEvent.EventType.COLLISION_ENTER )
				{
					OnDeferredTriggerEnter( c.Collider );
				}
				else if( c.Type == CollisionEvent.EventType.COLLISION_EXIT )
				{
					OnDeferredTriggerExit( c.Collider );
				}
				else
				{
					OnDeferredTriggerStay( c.Collider );
				}
			}
		}

		// Clearing after dispatch delivers each queued event once, so a stay event reaches the
		// next interval only if physics reports it again.
		RegisteredColliders.Clear();
		UniqueTriggerVals.Clear();
		Triggers.Clear();
	}

	public virtual void OnDeferredTriggerEnter( Collider other ) {}
	public virtual void OnDeferredTriggerStay( Collider other ) {}
	public virtual void OnDeferredTriggerExit( Collider other ) {}

	public void FlushEvents()
	{
		RegisteredColliders.Clear();
		UniqueTriggerVals.Clear();

		foreach( CollisionEvent c in Triggers  )
		{
			// Pending entries stay in the list with null colliders, so the next
			// ProcessCollisionEvents dispatches none of them before clearing.
			c.Collider = null;
		}
	}

	public void OnTriggerEnter( Collider other )
	{
		if( DisableDeferral == false )
		{
			AddCollisionEvent( CollisionEvent.EventType.COLLISION_ENTER, other );
		}
		else
		{
			OnDeferredTriggerEnter( other );
		}
	}

	public void OnTriggerExit( Collider other )
	{
		if( DisableDeferral == false )
		{
			AddCollisionEvent( CollisionEvent.EventType.COLLISION_EXIT, other );
		}
		else
		{
			OnDeferredTriggerExit( other );
		}
	}

	public void OnTriggerStay( Collider other )
	{
		if( DisableDeferral == false )
		{
			AddCollisionEvent( CollisionEvent.EventType.COLLISION_STAY, other );
		}
		else
		{
			OnDeferredTriggerStay( other );
		}
	}
	
	public void Update()
	{
		if( Time.time > NextUpdate )
		{
			// Advancing by Frequency instead of from Time.time keeps a fixed schedule; after a
			// long stall, each following frame processes once until NextUpdate catches up.
			NextUpdate += Frequency;
			ProcessCollisionEvents();
		}
	}
}
