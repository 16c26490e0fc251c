using UnityEngine;

namespace CSwing
{
	/// <summary>
	/// These are reference types, so every holder of an instance sees changes to its fields.
	/// </summary>
	public class CSwingSphereCollider
	{
		public Vector3 position;
		public float radius;
	}

	/// <summary>
	/// The capsule is the segment between the two positions, widened by radius.
	/// </summary>
	public class CSwingCapsuleCollider
	{
		public Vector3 startPosition;
		public Vector3 endPosition;
		public float radius;
	}

	/// <summary>
	/// C-Swing collision.
	/// </summary>
	public struct CSwingCollision {

		/// <summary>
		/// The normal.
		/// </summary>
		public Vector3 normal;

		/// <summary>
		/// The position.
		/// </summary>
		public Vector3 position;

		/// <summary>
		/// Initializes a new instance of the <see cref="CSwing.CSwingCollision"/> struct.
		/// </summary>
		/// <param name="normal">Normal.</param>
		/// <param name="position">Position.</param>
		public CSwingCollision(Vector3 normal, Vector3 position) {
			// The struct copies by value. normal is stored as given and is not normalized here.
			this.normal = normal;
			this.position = position;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="CSwing.CSwingCollision"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="CSwing.CSwingCollision"/>.</returns>
		public override string ToString() {
			return string.Format("[CSwingCollision: normal={0}, position={1}]", normal, position);
		}
	}
}
