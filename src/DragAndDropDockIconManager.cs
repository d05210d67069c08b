/*
 * Lets an icon be dragged from a list into party slot grids and dragged again between or out of
 * them. A drag runs OnPress, which records the press time, then OnDragStart, which applies the
 * direction or hold restriction and, with cloneOnDrag, hands the touch to a clone icon.
 * OnDragDropStart lifts the icon under the drag root and locks unusable slots, OnDrag moves it,
 * and OnDragEnd passes the hovered object to OnDragDropRelease. Release either keeps the icon in a
 * slot Grid, tagged AtkIcon, or destroys it, and then has MissionPartyManager rebuild the party.
 */
using System;
using UnityEngine;

public class DragAndDropDockIconManager : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold, }

    public Restriction restriction = Restriction.None;

	/// <summary>
	/// Only consulted for Restriction.PressAndHold: a drag may start only once this many seconds
	/// have passed since OnPress recorded the press.
	/// </summary>
	[HideInInspector] public float pressAndHoldDelay = 1f;
	
	/// <summary>
	/// When true, the touch is handed to a clone icon and the clone is what moves; release switches
	/// it off for icons that end up in a slot Grid.
	/// </summary>
	public bool cloneOnDrag = false;

	protected Transform mTrans;

    /// <summary>
    /// Parent before the drag was lifted, used as the fallback parent when the drop finds no
    /// container; release overwrites it with the icon's new parent.
    /// </summary>
    protected Transform mParent;
    protected Collider mCollider;
	protected UIButton mButton;

	protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;

    protected float mPressTime = 0f;
    protected UIDragScrollView mDragScrollView;
	/// <summary>
	/// int.MinValue means no drag is in progress; OnDrag and OnDragEnd act only while this equals
	/// the touch being processed, so only the object that started the drag moves.
	/// </summary>
	protected int mTouchID = int.MinValue;
    /// <summary>
    /// Panel added for the duration of a drag so the icon sorts above the rest of the UI; release
    /// destroys it.
    /// </summary>
    protected UIPanel _panel;

    /// <summary>
    /// Virtual and called directly on a freshly made clone, because Unity would otherwise run Start
    /// only later, after OnDragDropStart has already used the cached components.
    /// </summary>
    virtual protected void Start ()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

    void OnPress (bool isPressed)
	{
		// Only the press-down time is kept; the PressAndHold check compares it with the time at
		// drag start.
		if (isPressed) mPressTime = RealTime.time;
	}

    protected virtual void OnDragStart()
	{
		// Ignored while this component already owns a drag, so a second finger cannot start
		// another.
		if (!enabled || mTouchID != int.MinValue) return;

        // カットインマネージャーを取得し、押されていない状態にする。
        MissionDownIconScript manager = gameObject.GetComponent<MissionDownIconScript>();
        manager.SetPress(false);

        // ドラッグド・アンド・ドロップ方向の条件に満たしているかを判定
        GameObject clone = manager.cloneIconGameObject;
        if (restriction != Restriction.None)
        {
            // The horizontal test applies only while no clone exists yet. Example: a totalDelta of
            // (3, 10) is mostly vertical, so the drag is refused and the touch can scroll instead.
            if (restriction == Restriction.Horizontal && clone == null)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.Vertical && !manager.UpperIconPressed)
            {
                // Refuses a mostly sideways drag, e.g. (10, 3), unless the manager reports the
                // upper icon as pressed.
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.PressAndHold && mPressTime + pressAndHoldDelay > RealTime.time) return;
        }

        // クローンをドラッグド・アンド・ドロップするオプションがONになっている場合、クローンを生成する
        if (cloneOnDrag)
		{
            // クローンアイコンをアタッチしていない場合は、新規でクローンアイコンを生成する
			if (clone == null)
			{
				// An existing clone is reused, otherwise a new one is made and stored on the
				// manager so the next drag finds it.
				clone = manager.cloneIconGameObject = manager.MakeCloneIcon();
			}

            // ドラッグされているアイコンにクローンを設定
            UICamera.currentTouch.dragged = clone;

			// Redirecting the touch to the clone means later OnDrag and OnDragEnd events reach the
			// clone's component, and this one's mTouchID stays unset.
			DragAndDropDockIconManager drag = clone.GetComponent<DragAndDropDockIconManager>();
			drag.Start();
			drag.OnDragDropStart();
		}
		else OnDragDropStart();
    }

    void OnDrag(Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		// Pointer deltas are in screen pixels and are scaled into the UI root's units, e.g. a
		// delta of (5, 0) with pixelSizeAdjustment 2 moves the icon 10 units; mRoot is found in
		// OnDragDropStart.
		OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
	}

    void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		// The object under the pointer is the drop surface; the icon's own input was turned off at
		// drag start, so it does not count as hovered itself.
		OnDragDropRelease(UICamera.hoveredObject);
	}

    protected virtual void OnDragDropStart()
	{
        // 最深階層化
        _panel = gameObject.AddComponent<UIPanel>();
        // A new panel with sortingOrder 5 draws the dragged icon over the slots it passes.
        _panel.sortingOrder = 5;

        if (mDragScrollView != null)
		{
			mDragScrollView.enabled = false;
		}

        // Only one of button and collider is turned off, and release re-enables the same one in
        // the same order.
        if (mButton != null)
        {
            mButton.isEnabled = false;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = false;
        }

        // Touch ID and parent must be stored before the icon is reparented below, since mParent is
        // the return target for a drop outside any container.
        mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;

        // Root, grid and table are looked up from the original parent so the list can close the
        // gap the lifted icon leaves.
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);

        // DragDropRoot（どこでもドラッグドアンドドロップができるオブジェクト）を
        // 上パーティエリアのスクロールビューの親から取得
        UIDragDropRoot dragAndDropHandle = NGUITools.FindInParents<UIDragDropRoot>(MissionPartyManager.Instance.upperScrollView.transform.parent);


        // ドラッグしている間だけ、上パーティエリアでドラッグドアンドドロップができるように
        // DragDropRootのstatic変数にドラッグドアンドドロップエリアの情報を持たせます
        UIDragDropRoot.root = dragAndDropHandle.transform;
		// Moving under the drag root lets the icon travel over the upper party area; z is zeroed
		// so depth does not change after the reparent.
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		TweenPosition tp = GetComponent<TweenPosition>();
		// Position tweens and springs are stopped so they do not pull against the drag movement.
		if (tp != null) tp.enabled = false;

		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;

		// Widgets are told their parent changed so they pick up the new panel.
		NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;

        DockIconUnitData data = gameObject.GetComponent<DockIconUnitData>();

        int party = MissionPartyManager.GetPartyCount();

   		// Visits Party1..PartyN and slots 1 to 3 in each, e.g. a party count of 2 gives six A/B
   		// slot pairs; every pair is first reset to unlocked.
   		for (int k = 1; k <= party; k++)
		{
   			for (int i = 1; i <= 3; i++)
   			{
   				GameObject slot_A = GameObject.Find(String.Format("Party{0}/Slot_A{1}", k,i));
   				// Only a missing A slot is skipped; the matching B slot is looked up and used
   				// without a check.
   				if (slot_A == null) continue;
   				Transform transform_A = slot_A.transform;
   				Transform _Lock_A = transform_A.Find ("Impossible");
   				Transform _Grid_A  = transform_A.Find ("Grid");
   				GameObject slot_B = GameObject.Find(String.Format("Party{0}/Slot_B{1}", k,i));
   				Transform transform_B = slot_B.transform;
   				Transform _Lock_B = transform_B.Find ("Impossible");
   				Transform _Grid_B  = transform_B.Find ("Grid");

   				_Lock_A.gameObject.SetActive (false);
   				_Grid_A.gameObject.SetActive (true);
    
   				_Lock_B.gameObject.SetActive (false);
   				_Grid_B.gameObject.SetActive (true);
    
   				// For the MSType values tested here, empty A or B slots are locked by hiding their
   				// Grid. A drop whose new parent is one of these hidden Grids is then seen in
   				// OnDragDropRelease as an inactive parent, and the icon is destroyed.
   				if(data.MSType == 4 && _Grid_A.childCount == 0)
   				{
   					_Lock_A.gameObject.SetActive (true);
   					_Grid_A.gameObject.SetActive (false);
   				}
 
   				if(data.MSType == 2 || data.MSType == 5)
   				{
   					if(_Grid_B.childCount == 0)
   					{
   						_Lock_B.gameObject.SetActive (true);
   						_Grid_B.gameObject.SetActive (false);
   					}
   				}
   			}
   		}
	}

    protected virtual void OnDragDropMove(Vector3 delta)
	{
		// The delta is already in local units, converted in OnDrag.
		mTrans.localPosition += delta;
	}

    protected virtual void OnDragDropRelease(GameObject surface)
	{
		// MissionPartyManagerクラスを取得
		GameObject manager = GameObject.Find("MissionPartyManager");
		if(manager == null){
			// The error is only logged, and the lookup continues on the next line.
			Debug.LogError("MissionPartyManager not found.");
		}
		MissionPartyManager sm = manager.GetComponent<MissionPartyManager>();

       // 最深階層化を解除
        Destroy(_panel);

        // オリジナルのアイコンをアンロックする
        if (cloneOnDrag)
          {

            sm.origin_icon.transform.Find("Lock").transform.gameObject.SetActive(false);
            }
        // Clearing the touch ID stops further OnDrag handling and lets a new OnDragStart through.
        mTouchID = int.MinValue;

        if (mButton != null)
        {
            mButton.isEnabled = true;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = true;
        }

		// If we have a surface, set it as the parent, otherwise revert back to the original parent
		UIDragDropContainer container = (surface) ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;

		if (container != null)
		{
			// A container's reparentTarget takes priority over the container itself as the new
			// parent.
			mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition;
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		else
		{
            // An icon already placed in a party, dropped outside every container, is removed: its
            // unit is cleared as party leader, the icon is destroyed and the party rebuilt.
            if(transform.gameObject.tag == "AtkIcon")
              {
                transform.gameObject.tag = "Untagged";
                String leader_id = transform.Find("user_unit_id").GetComponent<UILabel>().text;
                MissionPartyManager.ResetPartyLeaderUnitId( leader_id );
                 NGUITools.Destroy(gameObject);
                        sm.SetParty();
                        return;
               }
            mTrans.parent = mParent;
		}

		// The new parent becomes the fallback for the next drag, and grid and table are looked up
		// again so the destination rearranges as well.
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);

		if (mDragScrollView != null)
		{
			mDragScrollView.enabled = true;
		}

		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
		
		if(transform.gameObject.tag == "AtkIcon")
		  {
		    Debug.Log("case1");
		    // A placed icon that lands anywhere but a Grid, or in a Grid deactivated as a locked
		    // slot, is removed the same way as a drop outside containers.
		    if(gameObject.transform.parent.name != "Grid")
		      {
		        Debug.Log("case2");
	        NGUITools.Destroy(gameObject);
	        transform.gameObject.tag = "Untagged";
            String leader_id = transform.Find("user_unit_id").GetComponent<UILabel>().text;
            MissionPartyManager.ResetPartyLeaderUnitId( leader_id );
		        sm.SetParty();

		        return;
		      }

		    Debug.Log("case3");
		    if(gameObject.transform.parent.gameObject.activeInHierarchy == false)
		      {
		        Debug.Log("case4");
		      NGUITools.Destroy(gameObject);
		      transform.gameObject.tag = "Untagged";
            String leader_id = transform.Find("user_unit_id").GetComponent<UILabel>().text;
            MissionPartyManager.ResetPartyLeaderUnitId( leader_id );
		      sm.SetParty();
		      return;
		      }


		    // A Grid that now holds more than one child was already occupied, so the dropped icon
		    // is discarded. Every MSListIcon has its Block hidden, and the list icon with the same
		    // user_unit_id gets its normal frame sprite back.
		    if(gameObject.transform.parent.childCount > 1)
		      {
	        Debug.Log("case6");
	         transform.gameObject.tag = "Untagged";
	         NGUITools.Destroy(gameObject);
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("MSListIcon");
            foreach (GameObject gameObject1 in gameObjects)
              {
	        gameObject1.transform.Find("Block").gameObject.SetActive(false);
                   
		        if(transform.Find("user_unit_id").GetComponent<UILabel>().text == gameObject1.transform.Find("user_unit_id").GetComponent<UILabel>().text)
		          {
		      gameObject1.GetComponent<UISprite>().spriteName = "frm_unit_sht_v2";
		      }
		      }
	         sm.SetParty();
		      }else if(gameObject.transform.parent.name != "Grid")
		    {
		      Debug.Log("Case7");
		        NGUITools.Destroy(gameObject);
		        sm.SetParty();
		    }else{		
		        // The icon stays in the slot: it is tagged as placed, later drags move it directly
		        // instead of a clone, and it is limited to vertical starts.
		        transform.gameObject.tag = "AtkIcon";
                        restriction = DragAndDropDockIconManager.Restriction.Vertical;
                        cloneOnDrag = false;
		        sm.SetParty();
		    }

		  }else{
		    // For an icon coming from the list, occupancy is checked before the parent name and
		    // the active state; e.g. a drop into a Grid that already has one icon gives childCount
		    // 2 and is rejected.
		    if(gameObject.transform.parent.childCount > 1)
		      {
           Debug.Log("case6");
	      NGUITools.Destroy(gameObject);
	      GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("MSListIcon");
	      foreach (GameObject gameObject1 in gameObjects)
		{
		  gameObject1.transform.Find("Block").gameObject.SetActive(false);
                    
		  if(transform.Find("user_unit_id").GetComponent<UILabel>().text == gameObject1.transform.Find("user_unit_id").GetComponent<UILabel>().text)
		    {
		      gameObject1.GetComponent<UISprite>().spriteName = "frm_unit_sht_v2";
		    }
		}
	      sm.SetParty();
		      }else if(gameObject.transform.parent.name != "Grid")
		    {
		      Debug.Log("Case7");
		        NGUITools.Destroy(gameObject);
		        sm.SetParty();
		    }else if(gameObject.transform.parent.gameObject.activeInHierarchy == false){
		      Debug.Log("Case77");
		        NGUITools.Destroy(gameObject);
		        sm.SetParty();

		    }else{		
		        transform.gameObject.tag = "AtkIcon";
                        restriction = DragAndDropDockIconManager.Restriction.Vertical;
                        cloneOnDrag = false;
		        sm.SetParty();
		    }
		  }

	}
}
