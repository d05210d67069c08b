// Stands in for NGUI: the base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnStart,
		OnUpdate,
		OnEnable,
	}

	/// <summary>One edge's anchor: the edge sits at 'relative' (0 = left/bottom, 1 = right/top) of the target, plus 'absolute' pixels.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set (float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt (absolute + 0.5f);
		}
	}

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }
}
