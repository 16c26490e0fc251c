/*
 * Sends a character's face to the ally slot or the enemy slot, chosen by the info's isUser flag,
 * and clears the other slot so only one face shows at a time; visibility is forwarded to both
 * slots.
 */
using UnityEngine;

#pragma warning disable 0649

namespace Game
{
	public class BattleUICharaTexturePanel : MonoBehaviour
	{
		[SerializeField]
		private BattleUICharaTexture	_allyTexture;
		[SerializeField]
		private BattleUICharaTexture	_enemyTexture;

		public BattleUICharaTexture AllyTexture{
			get{ return _allyTexture; }
		}
		public BattleUICharaTexture EnemyTexture{
			get{ return _enemyTexture; }
		}

		public Vector3 AllyTexturePosition{
			// Falls back to the origin when the slot is unassigned; EnemyTexturePosition does the
			// same.
			get{ return _allyTexture==null ? Vector3.zero : _allyTexture.transform.position; }
		}
		public Vector3 EnemyTexturePosition{
			get{ return _enemyTexture==null ? Vector3.zero : _enemyTexture.transform.position; }
		}

		public void SetVisibility(bool isVisible){
			_allyTexture.SetVisibility (isVisible);
			_enemyTexture.SetVisibility (isVisible);
		}

		public void SetTexture(BattleCharacterInfo info){
			// A null info returns without touching either slot, so the faces already shown remain.
			if (info == null) {
				return;
			}
			if (info.isUser) {
				AllyTexture.SetTexture (info);
				EnemyTexture.SetTexture (null);
			} else {
				AllyTexture.SetTexture (null);
				EnemyTexture.SetTexture (info);
			}
		}
	}
}
