/*
 * Builds a sensor picture of the colliders inside an alien's trigger and turns it into a suggested
 * steering direction and speed. Enter, stay and exit calls add, refresh and drop AITriggerObject
 * records keyed by instance ID. Each record stores a bearing, a squared distance, their change
 * since the last update and a quadrant from 1 to 4. On each call, Think counts records per
 * quadrant and removes stale ones. It then combines forced values, boundary flags, the player
 * catchment timer and the escape timer into SuggestedDirection and SuggestedSpeed. Outside code
 * sets those flags and reads the suggestions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tracked collider; values stay zero until UpdateTriggerObjectSensors measures it.
/// </summary>
public class AITriggerObject
{
	public GameObject TriggerGameObject;
	public Transform TriggerTransform;
	
	public float ObjectAngle;
	public float ObjectAngleDelta;
	
	public float ObjectDistanceSqr;
	public float ObjectDistanceSqrDelta;
	
	public AIObjectStateEnum AIState;
	public int DetectionArea;
		
	public AITriggerObject()
	{		
		Reset();
	}
	
	public AITriggerObject(Collider other)
	{
		Reset();
		InitFromColliderObject(other);
	}
	
	public void InitFromColliderObject(Collider other)
	{
		TriggerGameObject = other.gameObject;
		TriggerTransform = other.gameObject.transform;
	}
			
	public void Reset()
	{
		TriggerGameObject = null;
		TriggerTransform = null;
		ObjectAngle = ObjectDistanceSqr = ObjectDistanceSqrDelta = ObjectAngleDelta = 0.0f;
		AIState = AIObjectStateEnum.AIO_NONE;
		// -1 matches no case in Think's switch, so a record that has not been measured is counted
		// in no quadrant.
		DetectionArea = -1;
	}
}

public class AITriggerManager {

	public Transform AIObjectTransform;
	
	/// <summary>
	/// Keyed by the instance ID of the collider's GameObject, so several colliders on one object
	/// share a single entry.
	/// </summary>
	Dictionary<int, AITriggerObject> TriggerObjects;
	
	public bool IsWithinPlayerCatchmentArea;
	public float PlayerCatchmentAreaStartTime;
	
	public float LastDirectionChangeTime;
		
	public bool IsTouchingPlayerBarrier;
	public bool IsTouchingLeftBoundries;
	public bool IsTouchingRightBoundries;
	
	public int UpdateObjectsInFront;
	public int UpdateObjectsInBack;
	public int UpdateObjectsToLeft;
	public int UpdateObjectsToRight;
	
	public AIObjectRecDirection ForcedDirection;
	public AIObjectSpeed ForcedSpeed;
	
	public AIObjectRecDirection SuggestedDirection;	
	public AIObjectSpeed SuggestedSpeed;
	
	public AIObjectRecDirection CurrentDirection;
	public AIObjectSpeed CurrentSpeed;
	
	public float DefaultDirectionSpeed;
	public float CurrentDirectionSpeed;
	
	public float FastDirectionSpeed;
	
	public bool ObjectCollision12;
	public bool ObjectCollision34;
	
	public bool IsEscaping;
	public float EscapeStartTime;
	
	public bool IsPaused;
	
	/// <summary>
	/// Keys gathered during Think's foreach and removed after it, because a Dictionary cannot
	/// change while it is being enumerated.
	/// </summary>
	List<int> ToDelete;
	
	/// <summary>
	/// Reset runs first and never touches AIObjectTransform, so the transform set here survives
	/// later Reset calls.
	/// </summary>
	public AITriggerManager(GameObject AIManagerObject)
	{
		Reset();
		AIObjectTransform = AIManagerObject.transform;
	
	}
	
	/// <summary>
	/// The two collections are created once and then only cleared, so a Reset drops every tracked
	/// record.
	/// </summary>
	public void Reset()
	{
		if(TriggerObjects == null)
			TriggerObjects = new Dictionary<int, AITriggerObject>();
		
		if(ToDelete == null)
			ToDelete = new List<int>();
		
		ToDelete.Clear();
		
		TriggerObjects.Clear();
		
		IsWithinPlayerCatchmentArea = false;
		IsTouchingPlayerBarrier = false;
		IsTouchingLeftBoundries = false;
		IsTouchingRightBoundries = false;
		
		PlayerCatchmentAreaStartTime = 0.0f;
		
		UpdateObjectsInFront = 0;
		UpdateObjectsInBack = 0;
		UpdateObjectsToLeft = 0;
		UpdateObjectsToRight = 0;
		
		LastDirectionChangeTime = 0.0f;
		
		ObjectCollision12 = false;
		ObjectCollision34 = false;
		
		IsEscaping = false;
		EscapeStartTime = 0.0f;
		
		IsPaused = false;
		
		ForcedDirection = SuggestedDirection = CurrentDirection  = AIObjectRecDirection.AID_NONE;
		ForcedSpeed = SuggestedSpeed = CurrentSpeed              = AIObjectSpeed.AIS_NONE;
		
		CurrentDirectionSpeed = DefaultDirectionSpeed = 0.15f;
		FastDirectionSpeed = 2.55f;
	}
	
	/// <summary>
	/// On the first call each delta equals the full value, because the fields start at zero.
	/// </summary>
	public void UpdateTriggerObjectSensors(AITriggerObject my_trigger_object)
	{
						//compute object's relative angle to alien object
			float prev_ObjectAngle = my_trigger_object.ObjectAngle;
			// Bearing runs clockwise from the alien's forward, measured around world up.
			my_trigger_object.ObjectAngle = AITools.AngleVec(AIObjectTransform.forward, my_trigger_object.TriggerTransform.position - AIObjectTransform.position, Vector3.up);
			my_trigger_object.ObjectAngleDelta = my_trigger_object.ObjectAngle - prev_ObjectAngle;
	
			//compute distance from alien
			float prev_ObjectDistanceSqr = my_trigger_object.ObjectDistanceSqr;
       	my_trigger_object.ObjectDistanceSqr	= (my_trigger_object.TriggerTransform.position - AIObjectTransform.position).sqrMagnitude;
			my_trigger_object.ObjectDistanceSqrDelta = my_trigger_object.ObjectDistanceSqr - prev_ObjectDistanceSqr;
			
			// The four sectors are 90 degrees wide, centred on front, right, back and left. For
			// example, 100 falls in (45,135] and becomes area 2, and exactly 45 counts as front.
			if(my_trigger_object.ObjectAngle > 315.0f || my_trigger_object.ObjectAngle <= 45.0f)	//in front of me very wide
			{ 
				my_trigger_object.DetectionArea = 1;
			}
			else if(my_trigger_object.ObjectAngle > 45.0f && my_trigger_object.ObjectAngle <= 135.0f) //right of me
			{
				my_trigger_object.DetectionArea = 2;
			}
			else if(my_trigger_object.ObjectAngle > 135.0f && my_trigger_object.ObjectAngle <= 225.0f) //behind me
			{
				my_trigger_object.DetectionArea = 3;
			}
			else if(my_trigger_object.ObjectAngle > 225.0f && my_trigger_object.ObjectAngle <= 315.0f) //left of me
			{
				my_trigger_object.DetectionArea = 4;
			}
	}
	
	/// <summary>
	/// Every enter builds and measures a new record. If the ID is already tracked, the existing
	/// record is kept and the new one is discarded.
	/// </summary>
	public void ObjectTriggerEnter(Collider other)
	{
			AITriggerObject ato = new AITriggerObject(other);
			
			UpdateTriggerObjectSensors(ato);
			
			ato.AIState = AIObjectStateEnum.AIO_DETECTED;
			
			if(!TriggerObjects.ContainsKey(other.gameObject.GetInstanceID()))
				TriggerObjects.Add(other.gameObject.GetInstanceID(), ato);
	}
	
	/// <summary>
	/// Colliders with no record, such as ones that entered before a Reset, are ignored.
	/// </summary>
	public void ObjectTriggerStay(Collider other)
	{
		if(!TriggerObjects.ContainsKey(other.gameObject.GetInstanceID()))
			return;
		
		AITriggerObject ato = TriggerObjects[other.gameObject.GetInstanceID()];
		
		UpdateTriggerObjectSensors(ato);
		
	}
	
	public void ObjectTriggerExit(Collider other)
	{
		if(!TriggerObjects.ContainsKey(other.gameObject.GetInstanceID()))
			return;
		
		AITriggerObject ato = TriggerObjects[other.gameObject.GetInstanceID()];	
		ato.Reset();

		TriggerObjects.Remove(other.gameObject.GetInstanceID());
		
		ato = null;
	}
	
	/// <summary>
	/// Picks a new SuggestedDirection only when the current one points into a touched boundary, a
	/// random wait has passed since the last change, or a collision flag is set. Otherwise the
	/// previous suggestion is kept.
	/// </summary>
	public void DecideRightOrLeftDirection()
	{
		if(	(IsTouchingLeftBoundries && SuggestedDirection == AIObjectRecDirection.AID_LEFT) ||
			(IsTouchingRightBoundries && SuggestedDirection == AIObjectRecDirection.AID_RIGHT) ||
			(Time.time - LastDirectionChangeTime > Random.Range(0.5f, 3.0f)) ||
			ObjectCollision12 || ObjectCollision34
			)
		{
				SuggestedDirection = AIObjectRecDirection.AID_NONE;
			
				LastDirectionChangeTime = Time.time;
				
				// With neither boundary touched and both sides empty, randm 0-32 gives right,
				// 33-65 left and 66-99 no turn. If only one side is empty there is a 50% chance to
				// turn toward it, and if both sides hold objects the direction stays NONE.
				if(!IsTouchingLeftBoundries && !IsTouchingRightBoundries)
				{
					if(UpdateObjectsToLeft == 0 && UpdateObjectsToRight == 0)
					{
						int randm = Random.Range(0, 100);
							
						if(randm < 33)
							SuggestedDirection = AIObjectRecDirection.AID_RIGHT;
						else if(randm < 66)
							SuggestedDirection = AIObjectRecDirection.AID_LEFT;						
					}
					else if(UpdateObjectsToLeft == 0)
					{
						if(Random.Range(0, 100) < 50)
							SuggestedDirection = AIObjectRecDirection.AID_LEFT;
					}
					else if(UpdateObjectsToRight == 0)
					{
						if(Random.Range(0, 100) < 50)
							SuggestedDirection = AIObjectRecDirection.AID_RIGHT;
					}
				}
				else if(IsTouchingRightBoundries)
				{
					SuggestedDirection = AIObjectRecDirection.AID_LEFT;
				}
				else if(IsTouchingLeftBoundries)
				{
					SuggestedDirection = AIObjectRecDirection.AID_RIGHT;
				}
			
				// The collision flags override the choice above, and both set together means no
				// turn. With 34 alone the alien turns right only if the left boundary is untouched
				// and nothing is to the right; 12 alone mirrors this to the left.
				if(ObjectCollision12 && ObjectCollision34)
				{
					SuggestedDirection = AIObjectRecDirection.AID_NONE;
				}
				else if(ObjectCollision34)
				{
					if(!IsTouchingLeftBoundries && UpdateObjectsToRight == 0)
						SuggestedDirection = AIObjectRecDirection.AID_RIGHT;
				}
				else if(ObjectCollision12)
				{
					if(!IsTouchingRightBoundries && UpdateObjectsToLeft == 0)
						SuggestedDirection = AIObjectRecDirection.AID_LEFT;
				}
		}		
	}
			
	/// <summary>
	/// While paused, the last suggestions are left exactly as they were.
	/// </summary>
	public void Think()
	{	
		if(IsPaused)
			return;
		
		// The counts are rebuilt from zero, so they reflect only the records that survive this
		// pass.
		UpdateObjectsInFront = UpdateObjectsInBack = UpdateObjectsToLeft = UpdateObjectsToRight = 0;
		ObjectCollision12 = ObjectCollision34 = false;
		
		bool IsAbovePlayer = false;
		
		
		foreach(KeyValuePair<int, AITriggerObject> ato in TriggerObjects)
		{			
			AITriggerObject aismObject = ato.Value;
			
			if(aismObject != null)
			{
				// A record is purged when its transform is gone, which Unity's overloaded null
				// check also reports for destroyed objects. It is also purged when the transform's
				// great-grandparent is named RecycleNode. Purged records are not counted.
				if(aismObject.TriggerTransform == null ||
					aismObject.TriggerTransform.parent != null && aismObject.TriggerTransform.parent.parent != null && aismObject.TriggerTransform.parent.parent.parent != null &&
					aismObject.TriggerTransform.parent.parent.parent.name == "RecycleNode")
				{
					ToDelete.Add(ato.Key);
					continue;
				}
				
				switch(aismObject.DetectionArea)
				{
					case 1:
					{
						UpdateObjectsInFront++;
							
						break;
					}
					case 2:
					{
						UpdateObjectsToRight++;
						break;
					}
					case 3:
					{
						UpdateObjectsInBack++;
						break;
					}
					case 4:
					{
						UpdateObjectsToLeft++;
                        break;
					}
					
				}
			}
		}
		
		if(ToDelete.Count > 0)
		{
			for(int i = 0; i < ToDelete.Count; i++)
			{
				TriggerObjects.Remove(ToDelete[i]);
			}
			
			ToDelete.Clear();
		}
				
		
		// Applied early so that it still stands when the escape branch below returns on the call
		// that ends an escape.
		if(ForcedSpeed != AIObjectSpeed.AIS_NONE)
		{
			SuggestedSpeed = ForcedSpeed;
		}
		
		// A forced direction into a touched boundary becomes NONE; without a forced direction, the
		// random chooser runs instead.
		if(ForcedDirection != AIObjectRecDirection.AID_NONE)
		{
			if( (IsTouchingRightBoundries && ForcedDirection == AIObjectRecDirection.AID_RIGHT) ||
				(IsTouchingLeftBoundries && ForcedDirection == AIObjectRecDirection.AID_LEFT) )
			{
				SuggestedDirection = AIObjectRecDirection.AID_NONE;
			}
			else
			{
				SuggestedDirection = ForcedDirection;	
			}
		}
		else
		{
			DecideRightOrLeftDirection();	
		}	
		
		// An escape lasts 1.5 s from EscapeStartTime, and AIS_ESCAPE is held until then. On the
		// call that ends it, speed keeps its earlier value, for example a forced speed. Either way
		// the rest of Think is skipped.
		if(IsEscaping)
		{
			if(Time.time - EscapeStartTime > 1.5f)
			{
				IsEscaping = false;	
				EscapeStartTime = 0.0f;
			}
			else
				SuggestedSpeed = AIObjectSpeed.AIS_ESCAPE;
		
			return;
		}
		
		if(IsAbovePlayer && !IsTouchingPlayerBarrier)
			return;
		
		// Inside the catchment area the alien matches the player with no turning. Once a random
		// 1.5-4 s has passed since PlayerCatchmentAreaStartTime, it starts an escape; this
		// threshold is drawn again on every call.
		if(IsWithinPlayerCatchmentArea)
		{
			if(Time.time - PlayerCatchmentAreaStartTime > Random.Range(1.5f, 4.0f))
			{
				SuggestedSpeed = AIObjectSpeed.AIS_ESCAPE;
				IsEscaping = true;
				EscapeStartTime = Time.time;
			}
			else
			{
				SuggestedSpeed = AIObjectSpeed.AIS_PLAYER;
				SuggestedDirection = AIObjectRecDirection.AID_NONE;
			}	
		}
		else if(IsTouchingPlayerBarrier)
		{
			SuggestedSpeed = AIObjectSpeed.AIS_ESCAPE;
			IsEscaping = true;
			EscapeStartTime = Time.time;
		}
		else if(UpdateObjectsInBack > 0)
		{
			if(UpdateObjectsInFront == 0)
				SuggestedSpeed = AIObjectSpeed.AIS_ESCAPE;
			else
				SuggestedSpeed = AIObjectSpeed.AIS_NONE;
		}
		else if(UpdateObjectsInFront > 0)
		{
			SuggestedSpeed = AIObjectSpeed.AIS_SLOW;
		}
		else 
		{
			SuggestedSpeed = AIObjectSpeed.AIS_NONE;
		}
		
		// A forced speed overrides the sensor choice unless this call has just started an escape.
		if(ForcedSpeed != AIObjectSpeed.AIS_NONE && !IsEscaping)
		{
			SuggestedSpeed = ForcedSpeed;
		}
	}
}
