using UnityEngine;

/// <summary>
/// Collider that will adapt itself to surround the target rectangle.
/// </summary>

[ExecuteInEditMode]
public class RelativeCollider : MonoBehaviour
{
	/// <summary>
	/// Target widget that will serve as a volume for the collider.
	/// Leave it empty to use this object's own transform.
	/// </summary>

	public Transform target;

	/// <summary>
	/// Reposition every update if 'auto' is set to 'true'.
	/// </summary>

	public bool auto = true;

	/// <summary>
	/// Scale the collider after it has been changed.
	/// </summary>

	public Vector3 scale = Vector3.one;

	/// <summary>
	/// After the change has taken place, this script will be destroyed.
	/// </summary>

	public bool runOnlyOnce = false;

	BoxCollider _collider;
	bool _started = false;
	
	/// <summary>
	/// Init runs before _started is set so the first Update already has a collider to resize.
	/// </summary>
	public void Start()
	{
		Init();
		_started = true;
		Update();
	}

	public void Update ()
	{
		if (auto) Reposition();
	}

	/// <summary>
	/// Reposition the collider to cover the targeted widget.
	/// </summary>

	public void Reposition ()
	{
		// Lets Reposition be called before Start, which otherwise would leave _collider unset.
		if (!_started) Init();

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);

		Vector3 center = b.center;
		// The center is scaled as well as the size, so a scale other than one also moves the
		// collider relative to this object.
		center.Scale(scale);

		// Assigns only on change, so the collider is not touched every frame when nothing moved.
		if (_collider.center != center)
			_collider.center = center;

		Vector3 size = b.size;
		size.Scale(scale);

		if (_collider.size != size)
			_collider.size = size;

		if (runOnlyOnce && Application.isPlaying)
			Destroy(this);
	}

	void Init ()
	{
		_collider = GetComponent<BoxCollider>();
		
		// A new trigger BoxCollider is added only when the object has no BoxCollider.
		if (_collider == null) {
			_collider = gameObject.AddComponent<BoxCollider>();
			_collider.isTrigger = true;
		}
		// With no target set, the collider covers this object's own widget bounds.
		if (target == null) target = transform;
	}
}
