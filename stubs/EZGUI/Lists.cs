// Stand-in for EZ GUI (Above and Beyond Software) lists: UIScrollList (an ordered list of items that are child
// objects of the list, laid out one after the other every itemSpacing along its orientation and shifted by the
// scroll position 0..1; with snap on, ScrollListTo stops on the nearest item and calls the snapped delegates;
// a tap on a control inside it sets LastClickedControl and calls the list's methodToInvoke) and
// UIListItemContainer (a list item that groups the controls it is given).
using System.Collections.Generic;
using UnityEngine;

public delegate void ItemSnappedDelegate(IUIListObject item);

public class UIScrollList : MonoBehaviour
{
	public enum ORIENTATION { HORIZONTAL, VERTICAL }

	public ORIENTATION orientation = ORIENTATION.VERTICAL;
	public float itemSpacing = 1f;
	public bool snap;
	public bool positionItemsImmediately = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	List<IUIListObject> items = new List<IUIListObject>();
	List<ItemSnappedDelegate> snappedDelegates = new List<ItemSnappedDelegate>();
	float scrollPos;
	bool layoutPending;

	public int Count { get { return items.Count; } }

	public IUIObject LastClickedControl { get; private set; }

	public float ScrollPosition
	{
		get { return scrollPos; }
	}

	public IUIListObject GetItem(int index)
	{
		return items[index];
	}

	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = null;
		foreach (Component c in itemGO.GetComponents<Component>())
			if (c is IUIListObject) { item = (IUIListObject)c; break; }
		if (item == null) item = itemGO.AddComponent<UIListItemContainer>();
		InsertItem(item, items.Count);
	}

	public void InsertItem(IUIListObject item, int index)
	{
		item.transform.parent = transform;
		items.Insert(Mathf.Clamp(index, 0, items.Count), item);
		Layout();
	}

	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = items[index];
		items.RemoveAt(index);
		Drop(item, destroy);
		Layout();
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items.ToArray()) Drop(item, destroy);
		items.Clear();
		scrollPos = 0f;
	}

	void Drop(IUIListObject item, bool destroy)
	{
		if ((item as Object) == null) return;
		if (destroy) Destroy(item.gameObject);
		else item.transform.parent = null;
	}

	public void RepositionItems()
	{
		float offset = scrollPos * Mathf.Max(0, items.Count - 1) * itemSpacing;
		for (int i = 0; i < items.Count; i++)
		{
			Transform t = items[i].transform;
			float along = i * itemSpacing - offset;
			t.localPosition = orientation == ORIENTATION.VERTICAL
				? new Vector3(0f, -along, t.localPosition.z)
				: new Vector3(along, 0f, t.localPosition.z);
		}
		layoutPending = false;
	}

	void Layout()
	{
		if (positionItemsImmediately) RepositionItems();
		else layoutPending = true;
	}

	void LateUpdate()
	{
		if (layoutPending) RepositionItems();
	}

	public void ScrollListTo(float pos)
	{
		scrollPos = Mathf.Clamp01(pos);
		if (snap && items.Count > 0)
		{
			int i = items.Count > 1 ? Mathf.RoundToInt(scrollPos * (items.Count - 1)) : 0;
			scrollPos = items.Count > 1 ? (float)i / (items.Count - 1) : 0f;
			Layout();
			foreach (ItemSnappedDelegate del in snappedDelegates.ToArray()) del(items[i]);
		}
		else Layout();
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate del)
	{
		snappedDelegates.Add(del);
	}

	internal void ControlClicked(IUIObject control)
	{
		LastClickedControl = control;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	List<GameObject> controls = new List<GameObject>();

	// The controls grouped in this item; a control not yet below the item is moved under it.
	public void AddChild(GameObject go)
	{
		if (!controls.Contains(go)) controls.Add(go);
		if (!go.transform.IsChildOf(transform)) go.transform.parent = transform;
	}

	public void RemoveChild(GameObject go)
	{
		controls.Remove(go);
	}
}
