/*
 * Drives a horizontal strip of character icons, one per challengeable end content, with a larger
 * icon in the middle slot. Awake splits the serialized loaders into slot icons keyed by slot index
 * plus one spare, and builds the slot positions; Initialize then fills every slot around a given
 * center. Flick animates every icon one slot over and brings the spare in from offscreen at the
 * opposite edge. It then rotates the keys so key and slot agree again, and the icon that left
 * becomes the new spare.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using TalsaRa;
using Dalnomex;
using Network;
using System.Collections.Generic;

namespace Home.EndContent
{
	public class CharacterListController : MonoBehaviourExtend
	{
		private const int CENTER_ICON_SIZE = 64;
		private const int SIDE_ICON_SIZE = 48;
		//adjust valueはバグではない!デザインの都合
		private Vector3 TMP_ICON_INITIAL_POSITION = Vector3.zero;

		[SerializeField]
		private List<TextureAssetLoader> _iconAssets;
		private Dictionary<int, TextureAssetLoader> _icons;
		private TextureAssetLoader _tmpIcon;

		/// <summary>
		/// Home positions indexed by slot key: index 3 is the raised center and the ends sit at
		/// plus or minus half the screen width, so seven slots have a position.
		/// </summary>
		private List<Vector3> ICON_INITIAL_POSITION;

		void Awake()
		{
			TMP_ICON_INITIAL_POSITION = new Vector3(ScreenManager.ScreenHalfSize.x * 1.333f, 7);

			ICON_INITIAL_POSITION = new List<Vector3>() {
				new Vector3(-ScreenManager.ScreenHalfSize.x, 7),
				new Vector3(-ScreenManager.ScreenHalfSize.x * 0.666f, 7),
				new Vector3(-ScreenManager.ScreenHalfSize.x * 0.333f, 7),
				new Vector3(0,14),
				new Vector3(ScreenManager.ScreenHalfSize.x * 0.333f, 7),
				new Vector3(ScreenManager.ScreenHalfSize.x * 0.666f, 7),
				new Vector3(ScreenManager.ScreenHalfSize.x, 7),
			};

			// The last serialized loader is the spare that slides in during a flick; the others
			// become slot icons keyed 0 upward.
			_tmpIcon = _iconAssets[_iconAssets.Count - 1];

			_icons = new Dictionary<int, TextureAssetLoader>();

			for (int i = 0; i < _iconAssets.Count - 1; i++)
			{
				_icons.Add(i, _iconAssets[i]);
			}
		}

		/// <summary>
		/// Needs Awake to have run. The slot at key Count / 2 gets the center size (key 3 for seven
		/// icons); the spare is parked offscreen right.
		/// </summary>
		public void Initialize(int centerPosition)
		{
			foreach (var _icon in _icons)
			{
				_icon.Value.transform.localPosition = ICON_INITIAL_POSITION[_icon.Key];
				var details = EndContentHelper.GetEnableChallengeEC();
				var detail = details[ConvertCharacterIndex(centerPosition, _icon.Key)];
				var character = DalnomexDataManager.GetMaster().GetCharacterInfo(detail.ec.characterId);
				_icon.Value.LoadAsset(DalnomexResourceDefine.Image.GetCharacterIcon(character.assetId));
				if(_icon.Key == _icons.Count / 2)
				{
					_icon.Value.texture.width = _icon.Value.texture.height = CENTER_ICON_SIZE;
				}
				else
				{
					_icon.Value.texture.width = _icon.Value.texture.height = SIDE_ICON_SIZE;
				}
			}
			_tmpIcon.transform.localPosition = TMP_ICON_INITIAL_POSITION;
		}

		private int ConvertCharacterIndex(int centerPosition,int index)
		{
			var ec_count = EndContentHelper.GetEnableChallengeECCount();
			// Adds the slot's offset from the center to the center's list index, then wraps once.
			// Example: 7 slots and 10 entries, center 0, slot 0 gives -3, wrapped to 7; center 9,
			// slot 6 gives 12, wrapped to 2. One wrap assumes the offset is no larger than the
			// entry count.
			var ConvertIndex = centerPosition + (index - _icons.Count/2);
			if(ConvertIndex < 0) ConvertIndex += ec_count; 
			else if(ConvertIndex >= ec_count) ConvertIndex -= ec_count;
			return ConvertIndex;
		}

		public IEnumerator Flick(InputManager.Direction direction,int centerPosition,float duration)
		{
			var seq = DOTween.Sequence();
			foreach (var _icon in _icons)
			{
				seq.Join(_icon.Value.transform.DOLocalMove(GetMovePosition(direction, _icon.Key), duration)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			}
			// The current center shrinks back to side size, while below its neighbour on the side
			// the icons come from grows to center size.
			seq.Join(DOTween.To(() => _icons[_icons.Count / 2].texture.width,
					s => _icons[_icons.Count / 2].texture.width = _icons[_icons.Count / 2].texture.height = s,
					SIDE_ICON_SIZE, duration)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			if (direction == InputManager.Direction.RIGHT)
			{
				seq.Join(DOTween.To(() => _icons[_icons.Count / 2 - 1].texture.width,
						s => _icons[_icons.Count / 2 - 1].texture.width = _icons[_icons.Count / 2 - 1].texture.height = s,
						CENTER_ICON_SIZE, duration)
							.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			}
			else if (direction == InputManager.Direction.LEFT)
			{
				seq.Join(DOTween.To(() => _icons[_icons.Count / 2 + 1].texture.width,
						s => _icons[_icons.Count / 2 + 1].texture.width = _icons[_icons.Count / 2 + 1].texture.height = s,
						CENTER_ICON_SIZE, duration)
							.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			}

			// The spare shows the entry that maps to the entering edge slot for the passed
			// centerPosition: slot 0 on RIGHT, the last slot otherwise.
			var ecDetail = EndContentHelper.GetEnableChallengeEC()[ConvertCharacterIndex(centerPosition, direction == InputManager.Direction.RIGHT ? 0 : _icons.Count - 1)];
			var character = DalnomexDataManager.GetMaster().GetCharacterInfo(ecDetail.ec.characterId);
			_tmpIcon.LoadAsset(DalnomexResourceDefine.Image.GetCharacterIcon(character.assetId));
			_tmpIcon.texture.width = _tmpIcon.texture.height = SIDE_ICON_SIZE;

			if (direction == InputManager.Direction.RIGHT)
			{
				_tmpIcon.transform.localPosition = new Vector3 (-TMP_ICON_INITIAL_POSITION.x, TMP_ICON_INITIAL_POSITION.y);
				seq.Join(_tmpIcon.transform.DOLocalMove(ICON_INITIAL_POSITION[0], duration)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			}
			else
			{
				_tmpIcon.transform.localPosition = TMP_ICON_INITIAL_POSITION;
				seq.Join(_tmpIcon.transform.DOLocalMove(ICON_INITIAL_POSITION[ICON_INITIAL_POSITION.Count - 1], duration)
					.SetEase(DalnomexCommonAnimation.MOVE_EASE));
			}
			// The key rotation below runs only after the sequence completes, so until this
			// coroutine finishes the keys still name the old slots.
			yield return seq.Play().WaitForCompletion();

			TextureAssetLoader _tmp = null;

			if (direction == InputManager.Direction.RIGHT)
			{
				// Moving right, the icon that left at the right edge becomes the spare, each key
				// shifts up by one, and the old spare, now at the left edge, takes key 0.
				_tmp = _tmpIcon;
				_tmpIcon = _icons[_icons.Count - 1];

				for (int i = _icons.Count - 2; i >= 0; i--)
				{
					_icons[i + 1] = _icons[i];
				}
				_icons[0] = _tmp;
			}
			else
			{
				_tmp = _tmpIcon;
				_tmpIcon = _icons[0];
         
				for (int i = 1; i < _icons.Count; i++)
				{
					_icons[i - 1] = _icons[i];
				}
				_icons[_icons.Count - 1] = _tmp;
			}
		}

		/// <summary>
		/// The edge icon with no neighbour in the flick direction goes to the offscreen spot on the
		/// side it leaves by; every other icon goes to its neighbour's home position.
		/// </summary>
		private Vector3 GetMovePosition(InputManager.Direction direction,int iconIndex)
		{
			if (direction == InputManager.Direction.RIGHT && iconIndex == _icons.Count - 1)
			{
				return TMP_ICON_INITIAL_POSITION;
			}
			if (direction == InputManager.Direction.LEFT && iconIndex == 0)
			{
				return new Vector3(-TMP_ICON_INITIAL_POSITION.x, TMP_ICON_INITIAL_POSITION.y);
			}
			var index = direction == InputManager.Direction.RIGHT ? iconIndex + 1 : iconIndex -1;
			return ICON_INITIAL_POSITION[index];
		}
	}
}
