/*
 * Read-only view of a BattleBackgroundData that exposes a background resource id and four position
 * or rotation vectors. Each Vector3 property builds a new vector from the matching three float
 * fields on every read. Nothing is cached, so later changes to the data show up at once.
 */
using UnityEngine;

namespace Game
{
	public class BattleBackgroundInfo
	{
		private BattleBackgroundData _data;

		public BattleBackgroundInfo(BattleBackgroundData data)
		{
			this._data = data;
		}

		public string backgroundResourceId
		{
			get
			{
				return this._data.backgroundResourceId;
			}
		}

		/// <summary>
		/// Built from the three centerPosition getters on each call. Vector3 is a struct, so
		/// changing the returned value does not change the data.
		/// </summary>
		public Vector3 centerPosition
		{
			get
			{
				return new Vector3(this.centerPositionX, this.centerPositionY, this.centerPositionZ);
			}
		}

		public float centerPositionX
		{
			get
			{
				return this._data.centerPositionX;
			}
		}

		public float centerPositionY
		{
			get
			{
				return this._data.centerPositionY;
			}
		}

		public float centerPositionZ
		{
			get
			{
				return this._data.centerPositionZ;
			}
		}

		/// <summary>
		/// Follows the same three-float pattern as centerPosition, read from angleX, angleY and
		/// angleZ.
		/// </summary>
		public Vector3 angles
		{
			get
			{
				return new Vector3(this.angleX, this.angleY, this.angleZ);
			}
		}

		public float angleX
		{
			get
			{
				return this._data.angleX;
			}
		}

		public float angleY
		{
			get
			{
				return this._data.angleY;
			}
		}

		public float angleZ
		{
			get
			{
				return this._data.angleZ;
			}
		}

		/// <summary>
		/// Assembled from the motionPosition fields, which are stored separately from the center
		/// position.
		/// </summary>
		public Vector3 characterMotionPosition
		{
			get
			{
				return new Vector3(this.motionPositionX, this.motionPositionY, this.motionPositionZ);
			}
		}

		public float motionPositionX
		{
			get
			{
				return this._data.motionPositionX;
			}
		}

		public float motionPositionY
		{
			get
			{
				return this._data.motionPositionY;
			}
		}

		public float motionPositionZ
		{
			get
			{
				return this._data.motionPositionZ;
			}
		}

		public Vector3 characterMotionAngles
		{
			get
			{
				return new Vector3(this.motionAngleX, this.motionAngleY, this.motionAngleZ);
			}
		}

		public float motionAngleX
		{
			get
			{
				return this._data.motionAngleX;
			}
		}

		public float motionAngleY
		{
			get
			{
				return this._data.motionAngleY;
			}
		}

		public float motionAngleZ
		{
			get
			{
				return this._data.motionAngleZ;
			}
		}
	}
}
