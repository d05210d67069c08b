/*
 * Draws a stretched sprite as a direction line from a start point to a target in the parent's
 * local space. While dragging (IsMoving), Update casts the mouse onto the world plane y = 0 and
 * redraws the line to that point. Once the path is fixed with Init or IsPathFix, Update keeps the
 * line between the bound unit and its target every frame. UpdatePosition lays the line out in the
 * XY plane or, with UseEventMissionCartesianPlane, in the XZ plane.
 */
using UnityEngine;

public class MoveDirection : MonoBehaviour {
	
	bool m_isDone;
	Vector3 beginPos;
	Vector3 targetPos;
	
	Vector3 m_prevPos;
	Vector3 m_prevTarget;
	Color m_prevColor;
	
	GameObject m_myUnit;
	GameObject m_targetUnit;

	bool m_isVisible = false;
	public GameBoard m_gameBoard;
	
	public bool UseEventMissionCartesianPlane = false; //if true is EventMissionCartesianplane 

	//ドラッグの終端座標
	Vector3 dragPos = new Vector3(0.0f, 0.0f, 0.0f);
	public Gamelogic.Grids.FlatHexPoint m_selectedMarkerHex = new Gamelogic.Grids.FlatHexPoint(-99, -99);


	/// <summary>
	/// Setting true flattens the sprite to 0.3 height, keeps the length already set in x, and saves
	/// begin and target as the point Restore returns to. Setting false resets the color to white,
	/// clears the start point and sets the scale back to 1.
	/// </summary>
	public bool IsPathFix
	{
		set
		{
			m_isDone = value;
			
			float scale_x = 1.0f;
			float scale_y = 1.0f;
			
			if (value)
			{
				scale_x = transform.localScale.x;
				scale_y = 0.3f;
				
				m_prevPos = beginPos;
				m_prevTarget = targetPos;
			}
			else
			{
				GetComponent<UISprite>().color = Color.white;
				beginPos = Vector3.zero;
			}
			
			transform.localScale = new Vector3(scale_x, scale_y, 1);
		}
	}
	
	public bool IsMoving { get; set; }
	
	// Use this for initialization
	void Start () {
		IsMoving = false;
	}

	// Update is called once per frame
	void Update () {
		if (m_isDone)
		{
			// Each frame Init re-anchors the line at the unit and marks the path fixed again; when
			// the target unit is gone the last target position is kept.
			if (m_myUnit != null) {
				//if enemy died,  not reset.
				if (m_targetUnit != null) {
					targetPos = m_targetUnit.transform.localPosition;
				}
				Init(m_myUnit.transform.localPosition, targetPos, UseEventMissionCartesianPlane);
			}
			
		}
		else
		if (IsMoving)
		{
			Vector3 p1 = Input.mousePosition;
			Vector3 p2 = Input.mousePosition;
			
			p1.z = 0;
			p2.z = 1;
			
			p1 = Camera.main.ScreenToWorldPoint(p1);
			p2 = Camera.main.ScreenToWorldPoint(p2);
			
			Vector3 vec2 = p2 - p1;
			
			vec2 = vec2.normalized;
			
			// Screen points at depth 0 and 1 give the mouse ray, and k is the distance along it at
			// which y reaches 0, e.g. p1.y = 10 and vec2.y = -0.5 give k = 20.
			float k = (0 - p1.y) / (vec2.y);
			
			Vector3 position = new Vector3(p1.x + vec2.x * k, 0, p1.z + vec2.z * k);
			
			position = transform.parent.transform.InverseTransformPoint(position);

			dragPos = position;

			UpdatePosition(beginPos, position);

			if (m_gameBoard != null)
			{
				m_gameBoard.UpdateCursorPosition();
			}
		}
	}
	
	
	
	public void SetBeginPos(Vector3 pos)
	{
		beginPos = pos;
		IsMoving = true;
	}
	
	public void SetEndPos(Vector3 pos)
	{
		UpdatePosition(beginPos, pos);
	}

	//ドラッグの終端座標取得
	public Vector3 GetDragPos()
	{
		return dragPos;
	}


	void UpdatePosition2(Vector3 begin, Vector3 target) {
		beginPos = begin;
		targetPos = target;
		
		Vector3 dir = (target - beginPos).normalized;
		float rotation = (Mathf.Atan2(dir.z, dir.x) - Mathf.PI) * Mathf.Rad2Deg;
		
		transform.localPosition = new Vector3(beginPos.x + GetComponent<UIWidget>().height * 0.5f * 0.3f * -dir.z, beginPos.y, beginPos.z + GetComponent<UIWidget>().height * 0.5f * 0.3f * -dir.x);
		
		Quaternion q = Quaternion.identity;
		q.eulerAngles = new Vector3(0, -rotation, 0);
		
		transform.localRotation = q;
		
		float dif = Vector3.Distance(target, beginPos);
		float size = dif / (GetComponent<UIWidget>().width * 1);
		
		transform.localScale = new Vector3(size, 1, 1);
	}
	void UpdatePosition(Vector3 begin, Vector3 target)
	{
		if (UseEventMissionCartesianPlane) {
			UpdatePosition2(begin, target);
			return;
		}
		
		beginPos = begin;
		targetPos = target;
		
		Vector3 dir = (target - beginPos).normalized;
		// The angle is measured in the XY plane and turned by 180 degrees; the position is offset
		// from the start by 0.15 of the widget height, weighted by the direction components.
		float rotation = (Mathf.Atan2(dir.y, dir.x) - Mathf.PI) * Mathf.Rad2Deg;
		
		transform.localPosition = new Vector3(beginPos.x + GetComponent<UIWidget>().height * 0.5f * 0.3f * -dir.y, beginPos.y, beginPos.z + GetComponent<UIWidget>().height * 0.5f * 0.3f * -dir.x);
		
		Quaternion q = Quaternion.identity;
		q.eulerAngles = new Vector3(0, 0, rotation);
		
		transform.localRotation = q;
		
		float dif = Vector3.Distance(target, beginPos);
		// Length scales with the widget width: a distance of 200 with width 100 gives an x scale
		// of 2.
		float size = dif / (GetComponent<UIWidget>().width * 1);
		
		transform.localScale = new Vector3(size, 1, 1);
	}	

	public void Init(Vector3 begin, Vector3 target, bool useEventMissionCartesianplane = false)
	{
		UseEventMissionCartesianPlane = useEventMissionCartesianplane;
		UpdatePosition(begin, target);
		IsPathFix = true;
	}
	
	public void Restore()
	{
		// Init uses its default argument here, so the restored line is always laid out in the XY
		// plane.
		Init(m_prevPos, m_prevTarget);
		SetColor(m_prevColor);
		IsPathFix = true;
		IsMoving = false;
	}
	
	public void SetColor(Color color)
	{
		GetComponent<UISprite>().color = color;
		m_prevColor = color;
	}
	
	
	public void SetObject(GameObject unit)
	{
		m_myUnit = unit;
	}
	public void SetTargetObject(GameObject unit)
	{
		m_targetUnit = unit;
	}
}
