/*
 * Shows one attached effect as a sprite with a number for its remaining turns or uses. SetBuff
 * looks the effect's icon name up in a set of sprite names from the atlas. It fills the sprite and
 * the count and shows the object only when the name exists, and otherwise it hides the icon. Clear
 * empties and hides the icon, which the container uses to send it back to its pool.
 */
using TalsaRa;
using Game.AttachEffect;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>付与効果のアイコン表示</summary>
    public class BattleUIAttachEffectIcon : MonoBehaviourExtend
    {
        [SerializeField]
        protected UISprite _iconSprite;

        [SerializeField]
        protected UILabel _turnLabel;

        /// <summary>
        /// Built from the atlas sprite list on first use and kept afterwards; it stays empty if
        /// there is no sprite or atlas.
        /// </summary>
        protected HashSet<string> _spriteNameSetCache;

        protected HashSet<string> _SpriteNameSet
        {
            get
            {
                if (_spriteNameSetCache == null)
                {
                    _spriteNameSetCache = new HashSet<string>();

                    if (_iconSprite != null && _iconSprite.atlas != null)
                    {
                        _iconSprite.atlas.spriteList.ForEach(spriteData =>
                        {
                            this._spriteNameSetCache.Add(spriteData.name);
                        });
                    }
                }
                return _spriteNameSetCache;
            }
        }

        public bool IsActive
        {
            // Reads the object's own active flag, not its active state in the hierarchy; the
            // container uses this to tell pooled icons from shown ones.
            get { return MonoBehaviourExtend.IsActiveSelfAndExist(gameObjectSafe); }
            protected set { MonoBehaviourExtend.SetActiveGameObject(gameObjectSafe, value); }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
            _iconSprite = null;
            _turnLabel = null;

            _spriteNameSetCache = null;
        }

        public virtual void SetBuff(AttachEffectBase attachEffect)
        {
            var spriteName = attachEffect.GetIconName();

            var isExistSprite = _SpriteNameSet.Contains(spriteName);
            // An unknown sprite name hides the icon instead of showing a blank or wrong sprite.
            if (!isExistSprite)
            {
                Clear();
                return;
            }

            _iconSprite.spriteName = spriteName;

            // The shown number is the smaller of the two counts when both are positive, otherwise
            // whichever one is positive, otherwise 0. For example, turns 3 and uses 2 gives 2;
            // turns 0 and uses 5 gives 5.
            var turn = 0;
            if (attachEffect.remainTurn > 0 && attachEffect.remainUseCount > 0)
            {
                turn = Mathf.Min(attachEffect.remainTurn, attachEffect.remainUseCount);
            }
            else if (attachEffect.remainTurn > 0)
            {
                turn = attachEffect.remainTurn;
            }
            else if (attachEffect.remainUseCount > 0)
            {
                turn = attachEffect.remainUseCount;
            }
            _turnLabel.text = turn.ToString();

            MonoBehaviourExtend.SetActiveGameObjectByComponent(_iconSprite, true);

            // The object is activated last, after the sprite and label are filled.
            IsActive = true;
        }

        public virtual void Clear()
        {
            _iconSprite.spriteName = null;

            _turnLabel.text = string.Empty;

            MonoBehaviourExtend.SetActiveGameObjectByComponent(_iconSprite, false);

            IsActive = false;
        }
    }
}
