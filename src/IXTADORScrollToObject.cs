/* IXTADORScrollToObject: based on NGUI's UICenterOnChild, where you do not center on the child, but at a specific y; will return results to SpringPanel.OnFinished to restore control to the gamepad
 */

using UnityEngine;

/// <summary>
/// Attaching this script to a scroll view lets it scroll to a given object, offset by a vertical adjustment.
/// </summary>
public class IXTADORScrollToObject : MonoBehaviour
{
	/// <summary>
	/// Copied onto each spring created by Recenter, so the listener hears when the scroll settles.
	/// </summary>
	public SpringPanel.OnFinished onFinished;
	
	/// <summary>
	/// Draggable panel found in the parents
	/// </summary>
	UIDraggablePanel mDrag;
	
	/// <summary>
	/// Current center object
	/// </summary>
	GameObject mCenteredObject;
	
	/// <summary>
	/// Currently centered object.
	/// </summary>
	public GameObject centeredObject { get { return mCenteredObject; } }
	
	/// <summary>
	/// Recenter the draggable list on the given object.
	/// </summary>
	public void Recenter( GameObject obj, float y_adjustment )
	{
		if( mDrag == null )
		{
			// Looked up once and cached. With no draggable panel in the parents, the script
			// disables itself for good.
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			
			if( mDrag == null )
			{
				Debug.LogWarning( GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this );
				enabled = false;
				return;
			}
			
			// Fixed clip size and offset, applied only on first lookup. It assumes a UIPanel on
			// this same object; GetComponent gives null if there is none.
			UIPanel p = GetComponent<UIPanel>();
			Vector4 clipRange4 = p.clipRange;
			clipRange4.z = 1300;
			clipRange4.w = 943.9f;
			clipRange4.x = 138.5f;
			clipRange4.y = -93.31f;
			p.clipRange = clipRange4;
		}
		if( mDrag.panel == null )
			return;
		
		// Calculate the panel's center in world coordinates
		Vector4 min_max_x = mDrag.panel.clipRange;
		Transform t = mDrag.panel.cachedTransform;
		Vector3 local = t.localPosition;
		local.x += min_max_x.x;
		local.y += min_max_x.y;
		
		Vector3 panelCenter = t.parent.TransformPoint(local);
		// Subtracting pending momentum corrects for drift. The momentum is then zeroed so the
		// spring does not fight a fling.
		Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;

		float min = float.MaxValue;
		
		Transform trans = obj.transform;
		Transform t2 = this.transform;
		
		if( trans != null ) {
			mCenteredObject = trans.gameObject;

			// Figure the difference between the chosen child and the panel's center in local coordinates
			Vector3 cp = t.InverseTransformPoint( trans.position );
			Vector3 cc = t.InverseTransformPoint( panelCenter );
			Vector3 offset = cp - cc;
			// A positive y_adjustment moves the target, so the item sits off centre instead of in
			// the middle (the shop passes 200).
			offset.y += y_adjustment;;
			// Clamp to pannable region
			if( mDrag.scale.x == 0f )
				offset.x = 0f;
			
			// Axes the panel cannot scroll are locked, so the spring moves only along its scroll
			// direction.
			if (mDrag.scale.y == 0f) offset.y = 0f;
			if (mDrag.scale.z == 0f) offset.z = 0f;
			
			// Create the spring
			SpringPanel.Begin( mDrag.gameObject, t.localPosition - offset, 8.0f ).onFinished = onFinished;
		}
		else
		{
			mCenteredObject = null;
		}
	}
}
