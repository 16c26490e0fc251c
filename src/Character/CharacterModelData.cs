/*
 * Holds a character's model id, human flag, talk speed and height. The integer height and the
 * float heightScale are kept in step through a fixed factor of 157, so either one can be set and
 * the other is derived. The three shorter constructors all chain into the full one.
 */
using UnityEngine;

namespace Character
{
    public class CharacterModelData
    {
        public CharacterModelData(bool isHuman) : this(string.Empty, isHuman, 0, 1)
        {
        }

        public CharacterModelData(bool isHuman, int height) : this(string.Empty, isHuman, height, 1)
        {
        }

        public CharacterModelData(CharacterDefine.CharacterDefineData data) : this(data.shortAssetName, true, 0, data.talkSpeed)
        {
        }

        /// <summary>
        /// A talkSpeed of zero, or near enough for Mathf.Approximately, is stored as 1, so
        /// talkSpeed is never zero here.
        /// </summary>
        public CharacterModelData(string id, bool isHuman, int height, float talkSpeed)
        {
            this.id = id;
            this.isHuman = isHuman;
            // heightScale starts at 1 so that a non-positive height passed to UpdateHeight leaves
            // a usable scale.
            this.heightScale = 1f;
            this.UpdateHeight(height);
            if (Mathf.Approximately(talkSpeed, 0f))
            {
                this.talkSpeed = 1f;
            }
            else
            {
                this.talkSpeed = talkSpeed;
            }
        }

        public string id
        {
            get;
            private set;
        }

        public bool isHuman
        {
            get;
            private set;
        }

        public float heightScale
        {
            get;
            private set;
        }

        public int height
        {
            get;
            private set;
        }

        public float talkSpeed
        {
            get;
            private set;
        }

        /// <summary>
        /// Always stores height, but recomputes heightScale only for positive values. For example,
        /// 157 gives 1.0 and 314 gives 2.0, while 0 keeps the previous scale.
        /// </summary>
        public void UpdateHeight(int height)
        {
            this.height = height;
            if (height > 0)
            {
                this.heightScale = (float)height / 157f;
            }
        }

        /// <summary>
        /// This is the inverse of UpdateHeight with rounding: a scale of 1.2 gives 188.4, which is
        /// stored as height 188.
        /// </summary>
        public void UpdateHeightScale(float heightScale)
        {
            this.heightScale = heightScale;
            this.height = Mathf.RoundToInt(heightScale * 157f);
        }

        public override string ToString()
        {
            return string.Format("[CharacterData: id={0}, isHuman={1}, heightScale={2}]", id, isHuman, this.heightScale);
        }
    }
}
