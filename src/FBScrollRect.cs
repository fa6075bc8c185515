/*
 * A ScrollRect that also runs the optional onBeginDrag callback after the base class starts a
 * drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FBScrollRect : ScrollRect {
	public UnityAction onBeginDrag;
	public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if(onBeginDrag != null)
		{
			onBeginDrag.Invoke();
		}
	}
}
