/*
 * Shows a single BattleUIDamage popup chosen from the inspector type and value. Each popup's
 * completion callback calls _Play again, so the popup keeps repeating while the component is
 * enabled. Disabling hides the popup and moves it back to the anchor position.
 */
using TalsaRa;
using Game;
using UnityEngine;

namespace Sandbox
{
	public class BattleUIDamageTest : MonoBehaviour
	{
		public BattleUIDamage damageUi;
		public Transform damageAnchor;

		public Game.AttachEffect.AttachEffectType type;
        public bool isCritical;
		public int value = 12345;
        public int rank = 1;

		void OnEnable()
		{
            this._Play();
        }

        void OnDisable()
        {
			this.damageUi.gameObject.SetActive(false);
			this.damageUi.transform.position = this.damageAnchor.transform.position;
        }

        void _Play()
		{
            DelayCaller.DelayCall(0.1f, () =>
			{
				this.damageAnchor = this.damageAnchor ?? this.transform;

                
                // Buff, debuff and ailment results use ShowAttachResult. A type that counts as a
                // buff with value 1 or a debuff with value -1, but whose actual value matched
                // neither, shows a miss. Anything else is shown as good-compatibility common
                // damage.
                if (AttachEffectManager.IsBuff(type, value))
				{
                    this.damageUi.ShowAttachResult(type, value, rank, _ => this._Play());
                }
                else if (AttachEffectManager.IsDebuff(type, value))
                {
                    this.damageUi.ShowAttachResult(type, value, rank, _ => this._Play());
                }
                else if (AttachEffectManager.IsAilment(type))
                {
                    this.damageUi.ShowAttachResult(type, value, rank, _ => this._Play());
                }
                else if (AttachEffectManager.IsBuff(type, 1) || AttachEffectManager.IsDebuff(type, -1))
                {
                    this.damageUi.ShowMiss(_ => this._Play());
                }
                else
				{
                    this.damageUi.ShowDamage(this.value, isCritical, false, GameEnum.Compatibility.GOOD, DalnomexLabelColor.ColorType.DAMAGE_COMMON, _ => this._Play());
				}
            });
		}
	}
}
