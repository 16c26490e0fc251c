/*
 * Turns a left mouse-button release into a character touch event. While enabled, Update asks
 * CharacterManager which parts were touched and passes the highest-priority one to
 * CharacterTouchAction. Initialize stores the model index used for collider toggling.
 */
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;
using UnityEngine;

namespace Home
{
	public class HomeModelTouchManager : MonoBehaviourExtend
	{
		public System.Action<CharacterTouchData> CharacterTouchAction;

		int _modelIndex;

		/// <summary>
		/// Starts false, so no touches are forwarded until Enabled(true) is called.
		/// </summary>
		bool _enabled = false;

		public void Initialize(int modelIndex)
		{
			_modelIndex = modelIndex;
		}

		public void SetCharacterColliderActive(bool active)
		{
			var model = CharacterManager.Instance.GetCharacterModel(_modelIndex);

			if (model != null)
			{
				model.SetEnableColliders(active);
			}
		}

		public void Enabled(bool enabled)
		{
			_enabled = enabled;
		}

		public void Update()
		{
			if(_enabled == false)
			{
				return;
			}
			if(Input.GetMouseButtonUp(0))
			{
				var ctd = _GetTouchedCharacter();
				if (ctd != null)
				{
					CharacterTouchAction.InvokeSafe(ctd);
				}
			}
		}

		/// <summary>
		/// 押したキャラクター情報を取得
		/// 優先順位が高いところを再生する
		/// </summary>
		/// <returns></returns>
		private CharacterTouchData _GetTouchedCharacter()
		{
			var list = CharacterManager.Instance.GetTouchedAllCharacterPartsData(20f);

			if (list != null)
			{
				CharacterTouchData max = null;

				foreach (var ctd in list)
				{
					// Strict comparison keeps the first of equal-priority parts; head (3) beats
					// chest (2) and arm (1).
					if (max == null || _GetCtdPriority(ctd) > _GetCtdPriority(max))
					{
						max = ctd;
					}
				}

				return max;
			}

			return null;
		}

		private int _GetCtdPriority(CharacterTouchData ctd)
		{
			// A list of only NONE parts still returns its first entry, because the first item is
			// always taken as the initial maximum.
			if (ctd == null || ctd.detail == CharacterModelDefine.BodyType.NONE)
			{
				return 0;
			}

			switch (ctd.detail)
			{
				case CharacterModelDefine.BodyType.HEAD:
					return 3;
				case CharacterModelDefine.BodyType.CHEST:
					return 2;
				case CharacterModelDefine.BodyType.BODY:
				case CharacterModelDefine.BodyType.ARM:
				default:
					return 1;
			}
		}
	}
}
