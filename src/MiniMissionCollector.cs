/*
 * Touch triggers for mini missions. A collector trigger forwards player contact to whatever
 * MMCollectorBase subclass was assigned to it. A floating number picks a value from 1 to
 * MM_CollectNumbers.Instance.FinalNumber and keeps facing the main camera. When the player touches
 * it and MM_CollectNumbers.Process accepts the number, its label fades and grows.
 */
using UnityEngine;
using System.Collections;

public class MMCollectorBase
{
	public MMCollectorBase()
	{
		
	}
	
	/// <summary>
	/// The base does nothing; subclasses override this to react when the player touches the item.
	/// </summary>
	public virtual void CollectCall (Collider other)
	{
		
	}
}
public class MiniMIssion_ItemCollectOnTouch : MonoBehaviour
{	
	private MMCollectorBase CollectorBase;
	public void SetCollector (MMCollectorBase mm)
	{
		CollectorBase = mm;
	}
	
	void OnTriggerEnter (Collider other)
	{
		// Nothing is forwarded until SetCollector has been called.
		if (CollectorBase != null)
		{
			if (other.gameObject.layer == (int)LAYERS.PLAYER)
			{
				CollectorBase.CollectCall(this.gameObject.collider);
			}
		}
	}
}

/// <summary>
/// Floating number from 1 to the running challenge's final number that the player can touch;
/// Random.Range with ints excludes the upper bound.
/// </summary>
public class MiniMission_CollectNumbers_Object : MonoBehaviour
{
	public int NumberPicked = 0;
	public UILabel TheLabelX;
	
	void Start ()
	{
		// Int Random.Range excludes the max, so with a FinalNumber of 5 the pick is 1 through 5.
		NumberPicked = Random.Range(1, MM_CollectNumbers.Instance.FinalNumber + 1);
		TheLabelX.text = string.Empty + NumberPicked;
	}
	
	IEnumerator RemoveNumber ()
	{
		AudioManager.Instance.PlayGeneralSoundEventOneShot("0;COUNTDOWN");
		float total_time = 0.5f;
		float amount = 0;
		// A rate of 2 per second takes amount from 0 to 1 in about half a second while alpha falls
		// to zero.
		float rate = 1.0f / total_time;
		Vector3 scaled_size = TheLabelX.cachedTransform.localScale * 3;
		TheLabelX.color = new Color(1, 0.8235294f, 0);
		while (amount < 1)
		{
			amount += Time.deltaTime * rate;
			TheLabelX.alpha = 1 - amount;
			// Lerping from the current scale each frame compounds the growth toward triple size.
			TheLabelX.cachedTransform.localScale = Vector3.Lerp(TheLabelX.cachedTransform.localScale, scaled_size, amount);
			yield return null;
		}
		
		//update the ui and clear up the stuff
		Destroy(TheLabelX.gameObject, 0.1f);
	}
	
	void Remove ()
	{
		if (TheLabelX != null)
			TheLabelX.text = string.Empty;
		Destroy(gameObject, 0.01f);
	}
	
	void OnDisable ()
	{
		Remove();
	}
	
	void Update ()
	{
		//look at the camera..
		if (transform != null && Camera.main != null && Camera.main.transform != null)
		{
			transform.LookAt(Camera.main.transform);
		}
	}
	
	void OnDestroy ()
	{
		Remove();
	}
	
	void OnTriggerEnter (Collider Other)
	{
		if (Other.gameObject.layer == (int)LAYERS.PLAYER)
		{
			//check
			if (MM_CollectNumbers.Process(NumberPicked))
			{
				//start grow action..
				MM_CollectNumbers.Process(NumberPicked);
				StartCoroutine(RemoveNumber());
			}
		}
	}
}
