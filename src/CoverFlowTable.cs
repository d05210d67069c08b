/*
 * Wraps a scroll view with centre-on-child snapping: it reads the scroll axis in Awake, centres a
 * default child a frame after Start, and after each drag works out the centred child index,
 * raising SelectedChanged when it differs from the last index seen.
 */
using System;
using UnityEngine;
using System.Collections;

public class CoverFlowTable : MonoBehaviour
{
	public delegate void OnSelectedChanged(int idx);
	
	/// <summary>
	/// 0 for horizontal movement, 1 otherwise; set in Awake and read by the items in their own
	/// Start.
	/// </summary>
	[HideInInspector]
	public int direction;
	public int defaultSelected = -1;
	
	private UIGrid grid;
	private UIScrollView scrollView;
	private UICenterOnChild centerOnChild;
	private int _selectedIdx;
	private int temp = -1;
	public OnSelectedChanged SelectedChanged;
	
	private void Awake ()
	{
		scrollView = transform.GetComponent<UIScrollView>();
		grid = transform.GetComponent<UIGrid>();
		centerOnChild = transform.GetComponent<UICenterOnChild>();

		if (scrollView == null)
			scrollView = transform.parent.GetComponent<UIScrollView>();

		if (scrollView == null)
		{
			Debug.LogError("please add ScrollView component first");
			return;
		}
		
		direction = scrollView.movement == UIScrollView.Movement.Horizontal ? 0 : 1;
	}
	
	private void Start()
	{
		StartCoroutine(WaitingForSomeThing());
		scrollView.onDragFinished += DragFinished;
	}
	System.Collections.IEnumerator WaitingForSomeThing()
	{
		// The one-frame wait lets other components' Start methods run before the default child is
		// centred.
		yield return null;

		if(defaultSelected != -1) selectedIndex = defaultSelected;
	}

	public int selectedIndex {
		get {
			return _selectedIdx;
		}
		set {
			_selectedIdx = value;
			Transform t = transform.GetChild(_selectedIdx);

            if (null != t)
			    centerOnChild.CenterOn(t);
		}
	}

	public string selectedName {
		get {
			return centerOnChild.centeredObject.name;
		}
	}

	public GameObject selectedGameObject {
		get {
			return centerOnChild.centeredObject;
		}
	}
	
	private void DragFinished()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		UICenterOnChild compCenter = grid.GetComponent<UICenterOnChild>();
		compCenter.Recenter();
		
		int selectedChildnum = 0;
		// E.g. target.x 230, cellWidth 100 and 4 children: (230 + 10) / 100 is 2, 2 % 4 is 2, so
		// the index is 4 - 2 = 2; a quotient that is a multiple of the child count gives 0.
		if (spring.target.x > 0)
		{
			if ((int)(spring.target.x + 10) / (int)grid.cellWidth % grid.transform.childCount == 0)
				selectedChildnum = grid.transform.childCount - grid.transform.childCount;
			else
			{
				var secondNum = Math.Abs((int)((spring.target.x + 10) / grid.cellWidth));
				var firstNum = secondNum % grid.transform.childCount;
				var num = grid.transform.childCount - firstNum;
				selectedChildnum = num;
			}
		}
		else
			selectedChildnum = Math.Abs((int)((spring.target.x) - 10) / (int)grid.cellWidth) % grid.transform.childCount;
		
		// The first drag only records the index; later drags raise the event only on a change.
		if (temp == -1)
			temp = selectedChildnum;
		else if (temp != selectedChildnum)
		{
			temp = selectedChildnum;
			if (SelectedChanged != null)
				SelectedChanged(selectedChildnum);
		}
	}
}
