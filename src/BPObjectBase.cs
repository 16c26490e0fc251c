using Dalnomex;
using TalsaRa;
using UnityEngine;


/// <summary>
/// BPオブジェクト用
/// </summary>
public class BPObjectBase : MonoBehaviourExtend
{
	#region const settings
	/// <summary>
	/// BP灯ったスプライト
	/// </summary>
	private const string BP_ACTIVE_SPRITE_NAME = "ico_header_arena_genki_active";

	/// <summary>
	/// BP灯ってないスプライト
	/// </summary>
	private const string BP_INACTIVE_SPRITE_NAME = "ico_header_arena_genki_inactive";
	#endregion



	#region inspector settings
	/// <summary>
	/// BPのスプライト
	/// </summary>
	[SerializeField]
	private UISprite[] _sprite;
	#endregion



	#region public method

	/// <summary>
	/// BPの初期化
	/// </summary>
	/// <param name="count">カウント</param>
	public void InitView (int count)
	{
		// 0より小さければ、0
		if (count < 0)
		{
			// Negative counts are treated as zero, which lights no sprites.
			count = 0;
		}

		for (int ii = 0; ii < _sprite.Length; ++ii)
		{
			// Lights the first count sprites in array order; counts above the array length light
			// them all.
			if (ii < count)
			{
				// 光っているスプライト
				this._sprite [ii].spriteName = BP_ACTIVE_SPRITE_NAME;
			}
			else
			{
				// 光っていないスプライト
				this._sprite [ii].spriteName = BP_INACTIVE_SPRITE_NAME;
			}
		}
	}
	#endregion
}
