// Stand-in for the Unity engine's Transform: position, rotation and scale in a parent chain, with the
// direction and point conversions the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		internal Transform parentTransform;

		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				// Only world position and rotation are kept, unlike Unity's parent setter, which
				// also changes localScale to keep the world scale.
				position = p;
				rotation = r;
			}
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parentTransform != null)
				point = parentTransform.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);


		internal override Object Copy()
		{
			var t = (Transform)base.Copy();
			t.children = new List<Transform>();
			return t;
		}
	}
}
