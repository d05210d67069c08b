// Part of the Unity engine stand-in: the spatial part of transforms, computed from the parent chain.
namespace UnityEngine
{
	public partial class Transform
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint (localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		// The product of the scales up the chain (exact when no parent is both rotated and unevenly scaled).
		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale (parentValue.lossyScale, localScaleValue); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get {
				Vector3 o = TransformPoint (Vector3.zero);
				Matrix4x4 m = Matrix4x4.identity;
				Vector3 r = TransformPoint (Vector3.right) - o, u = TransformPoint (Vector3.up) - o, f = TransformPoint (Vector3.forward) - o;
				m.m00 = r.x; m.m01 = u.x; m.m02 = f.x; m.m03 = o.x;
				m.m10 = r.y; m.m11 = u.y; m.m12 = f.y; m.m13 = o.y;
				m.m20 = r.z; m.m21 = u.z; m.m22 = f.z; m.m23 = o.z;
				return m;
			}
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale (localScaleValue, p);
			return parentValue == null ? inParent : parentValue.TransformPoint (inParent);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 inParent = parentValue == null ? p : parentValue.InverseTransformPoint (p);
			return Divide (Quaternion.Inverse (localRotationValue) * (inParent - localPositionValue), localScaleValue);
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection (Vector3 direction) { return Quaternion.Inverse (rotation) * direction; }

		static Vector3 Divide (Vector3 v, Vector3 s)
		{
			return new Vector3 (s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		public void Translate (Vector3 translation) { position += TransformDirection (translation); }

		public void Rotate (float xAngle, float yAngle, float zAngle) { localRotationValue = localRotationValue * Quaternion.Euler (xAngle, yAngle, zAngle); }

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt (Transform target) { LookAt (target.position, Vector3.up); }

		public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }

		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation (d, worldUp);
		}

		public int GetChildCount () { return children.Count; }
	}
}
