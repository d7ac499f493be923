/*
 * Lets a UI object follow the pointer while it is dragged; for the whole drag every Item with a
 * CanvasGroup stops taking raycasts, and on release they take them again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	/// <summary>
	/// Static, so shared by every instance: the object in a drag, or null outside one.
	/// </summary>
	public static GameObject itemBeingDragged;
	Vector3 startPosition;
	Transform startParent;

	public bool is_item = true;

	void Start(){

	}

	void Update(){
	
	}

	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
	{
		itemBeingDragged = gameObject;
		startPosition = transform.position;
		startParent = transform.parent;

		Item[] items = (Item[])FindObjectsOfType (typeof(Item));

		for(var i = 0;i < items.Length;i++){

			if(items[i].GetComponent<CanvasGroup>()){
				items[i].GetComponent<RawImage> ().raycastTarget = false;
				items[i].GetComponent<CanvasGroup> ().blocksRaycasts = false;
			}
		}
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		transform.position = Input.mousePosition;
	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		itemBeingDragged = null;

		Item[] items = (Item[])FindObjectsOfType (typeof(Item));

		for(var i = 0;i < items.Length;i++){

			if(items[i].GetComponent<CanvasGroup>()){
				items[i].GetComponent<RawImage> ().raycastTarget = true;
				items[i].GetComponent<CanvasGroup> ().blocksRaycasts = true;
			}
		}

		// With is_item set, the object returns to its start position unless its parent changed
		// during the drag, in which case it stays where it was dropped.
		if (is_item && startParent == transform.parent) {
			transform.position = startPosition;
		}

	}
	#endregion
}
