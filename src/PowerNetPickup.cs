/*
 * A net is launched from the pose of CharacterObject.A(). Update flies it forward at
 * PlayerControl.I().GetCurrentSpeed() + 147 along an arc set by Trigger until it falls back to its
 * starting height. Once deployed, OnTriggerStay stuns overlapping aliens and reparents them under
 * CollectedAliens. After 0.5 s the net shrinks and stops gathering. A layer-19 contact while the
 * player is not jumping collects every gathered alien, and the net then flies toward MonsterTaker,
 * shrinks and deactivates.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerNetPickup : MonoBehaviour
{
	public Transform CollectedAliens;
	public float StartY;
	
	/// <summary>
	/// The flags form stages: deploying, then deployed and waiting or shrinking, then collected.
	/// </summary>
	private bool FinishedDeploying = false;
	private bool BeingCollected = false;
	private float DeployFinishStarTime;
	private float CollectedTimeStamp;
	private bool StopCollecting = false;
	private Transform CollectedTransform;
	
	private List<AlienObject>  ToDelete;
	
	/// Jump Variable
	public Vector3 JumpMoveDirection = Vector3.zero;
	private float JumpSpeed = 3.2f;
	private float JumpGravity = 6.0f;
	private float Speed = 147.0f;

	// Use this for initialization
	void Start ()
	{
		if (this.ToDelete == null)
		{
			this.ToDelete = new List< AlienObject >();
		}
		this.ToDelete.Clear();
		this.transform.position = CharacterObject.A().transform.position;
		this.transform.rotation = CharacterObject.A().transform.rotation;	
		StartY = this.transform.position.y;
		DeployFinishStarTime = 0;	
		StopCollecting = false;
		BeingCollected = false;
		CollectedTimeStamp = 0;
		CollectedTransform = GameObject.Find("MonsterTaker").transform; 
	}

	// Update is called once per frame
	void Update ()
	{
		if (!FinishedDeploying)
		{
			// JumpMoveDirection is added without a deltaTime factor, so it is a per-frame
			// displacement.
			transform.position = transform.position + 
									transform.forward * ( PlayerControl.I().GetCurrentSpeed() + Speed ) * Time.deltaTime + 
									JumpMoveDirection;
			// Without a prior Trigger the offset is zero and y stays at StartY, so deployment
			// finishes on the first frame.
			if ( transform.position.y > StartY )
			{
				JumpMoveDirection = JumpMoveDirection - Vector3.up * JumpGravity * Time.deltaTime;		
			}	
			else
			{
				JumpMoveDirection = Vector3.zero;		
				FinishedDeploying = true;
			}		
		}
		else if (BeingCollected)
		{
			if (CollectedTransform != null)
			{
				// At 60 fps the factor passed is 0.5.
				transform.position = MathS.Vector3Lerp(transform.position, CollectedTransform.position, Time.deltaTime * 30);
				if (transform.localScale.x > 0.05f)
				transform.localScale -= new Vector3(0.8f, 0.8f, 0.8f) * Time.deltaTime;
				// 0.2 s after collection the net deactivates, which stops Update, and is destroyed
				// 5 s later.
				if (Time.time - CollectedTimeStamp > 0.2f) 
				{
					gameObject.SetActiveRecursively(false);
					Destroy(gameObject, 5);
				}
			}
		}
		else
		{
			// Zero is the unset marker, so the first deployed frame records the time.
			if (DeployFinishStarTime == 0)
			{
				DeployFinishStarTime = Time.time;
			}
			else
			if (Time.time - DeployFinishStarTime > 0.5f)
			{
				// Shrinks 2 units per second until x scale is 0.3, taking 0.35 s from scale 1.
				// StopCollecting is set on the first shrinking frame, so a net already at or below
				// 0.3 keeps gathering.
				if (transform.localScale.x > 0.3f)
				{
					transform.localScale -= new Vector3(2.0f, 2.0f, 2.0f) * Time.deltaTime;
					StopCollecting = true;
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Starts the arc at 3.2 units per frame upward; Update subtracts 6·deltaTime from it each
	/// frame.
	/// </summary>
	public void Trigger( ) 
	{	
		JumpMoveDirection = Vector3.up * JumpSpeed;
	}
	
	private void OnTriggerEnter(Collider other)
    {			
		if (!FinishedDeploying) return; // do not perform check until net has finished deploying
		if (other.gameObject.layer == 19)
		{
			if ( PlayerControl.I().IsJumping( ) ) 
			{
				return ;
			}
			
			// Only children registered with AlienManager.I() are collected.
			for ( int i = 0; i < CollectedAliens.GetChildCount();i++ )
			{
				AlienObject alien = AlienManager.I().GetAlien( CollectedAliens.GetChild( i ).gameObject.GetInstanceID( ) );
				if ( alien != null )
				{
					// mark the alien for collection instead of deleting it here
					this.ToDelete.Add( alien );
				}
			}
			
			for ( int i = 0; i < this.ToDelete.Count; i++ )
			{
				AlienObject obj =  this.ToDelete[i];
				obj.GetCollected();
				obj.gameObject.SetActiveRecursively( false );     
                PlayerControl.I().CurrentAlienTarget = null;
			}
			
			this.ToDelete.Clear();
			
			BeingCollected = true;
			CollectedTimeStamp = Time.time;
			
		}
    }
	
	private void OnTriggerStay(Collider other)
    {			
		if (!FinishedDeploying) return; // do not perform check until net has finished deploying
		if (StopCollecting) return;
		
		if (other.gameObject.layer == 20)
		{			
			// The alien root is two levels above the hit collider; roots already under
			// CollectedAliens are skipped.
			if (other.transform.parent.parent.parent != CollectedAliens)
			{
				AlienObject alien = other.transform.parent.parent.gameObject.GetComponent<AlienObject>();
				if (alien != null)
				{
					alien.AlienState = eAlienObjectState.ALIEN_STUNNED;					
					other.transform.parent.parent.parent = CollectedAliens;
				}
			}
		}
    }
}
