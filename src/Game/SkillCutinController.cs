/*
 * Drives a skill cut-in banner built from NGUI widgets: SetupSkinType picks colours and sprites
 * from an element attribute and a skill type, the property setters fill in the character texture,
 * skill name and facing, and Play starts one of several speed-specific animator states. The
 * animation's end is detected when the animator enters the idle state, through a callback
 * registered on the AnimatorStateHandler behaviour. Awake must run before Play, because it fills
 * the static state-hash table that every instance shares. On destruction, the pending end callback
 * is removed and the character textures are cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
	public class SkillCutinController : MonoBehaviourExtend
	{
		public enum SkillType
		{
			ATTACK,
			SPECIAL,
			BUFF,
			DEBUFF,
			RECOVER,
			AILMENT,
		}


		private const float _UI_SCALE_BASE = 0.9f;
		private const float _UI_SCALE_16x9 = 0.774f;
		private const float _UI_SCALE_3x2 = 0.819f;
		private const float _UI_SCALE_4x3 = _UI_SCALE_BASE;



		/// <summary>
		/// Backgrounds all use alpha 0xcc. SetupSkinType also copies that alpha into
		/// _bgAlphaContainer.
		/// </summary>
		private static readonly Color _COLOR_BG_RED = new Color32( 255,  71,  71, 0xcc);
		private static readonly Color _COLOR_BG_BLUE = new Color32( 48, 200, 242, 0xcc);
		private static readonly Color _COLOR_BG_GREEN = new Color32(100, 202,   0, 0xcc);
		private static readonly Color _COLOR_BG_WHITE = new Color32(255, 196,  38, 0xcc);
		private static readonly Color _COLOR_BG_BLACK = new Color32(136,  83, 184, 0xcc);
		private static readonly Color _COLOR_BG_SPECIAL = new Color32(255, 255, 255, 0xcc);

		private static readonly Color _COLOR_BG_BUFF = new Color32(191, 240, 255, 0xcc);
		private static readonly Color _COLOR_BG_DEBUFF = new Color32(255, 206, 206, 0xcc);
		private static readonly Color _COLOR_BG_AILMENT = new Color32(235, 218, 255, 0xcc);
		private static readonly Color _COLOR_BG_RECOVER = new Color32(195, 255, 245, 0xcc);

		/// <summary>
		/// Shadow colours all use the lower alpha 0x4d. They are applied to _charaShaow, the
		/// texture drawn behind the character.
		/// </summary>
		private static readonly Color _COLOR_SHADOW_RED = new Color32(114,  20,  44, 0x4d);
		private static readonly Color _COLOR_SHADOW_BLUE = new Color32(2,  60, 104, 0x4d);
		private static readonly Color _COLOR_SHADOW_GREEN = new Color32(25,  87,  48, 0x4d);
		private static readonly Color _COLOR_SHADOW_WHITE = new Color32(71,  39,   1, 0x4d);
		private static readonly Color _COLOR_SHADOW_BLACK = new Color32(58,  30,  86, 0x4d);

		private static readonly Color _COLOR_SHADOW_BUFF = new Color32(2,  71,  59, 0x4d);
		private static readonly Color _COLOR_SHADOW_DEBUFF = new Color32(248,  0,   0, 0x4d);
		private static readonly Color _COLOR_SHADOW_AILMENT = new Color32(111,  0, 248, 0x4d);
		private static readonly Color _COLOR_SHADOW_RECOVER = new Color32(2, 71, 59, 0x4d);

		private static readonly string _SPRITE_SKILL_NAME_BG_RED = "red_skill_obi";
		private static readonly string _SPRITE_SKILL_NAME_BG_BLUE = "blue_skill_obi";
		private static readonly string _SPRITE_SKILL_NAME_BG_GREEN = "green_skill_obi";
		private static readonly string _SPRITE_SKILL_NAME_BG_WHITE = "yellow_skill_obi";
		private static readonly string _SPRITE_SKILL_NAME_BG_BLACK = "purple_skill_obi";
		private static readonly string _SPRITE_SKILL_NAME_BG_SPECIAL = "spacial_skill_obi";

		private static readonly string _SPRITE_BASE_LINE_NORMAL = "base_line";
		private static readonly string _SPRITE_BASE_LINE_SPECIAL = "base_line_glow";
		private static readonly string _SPRITE_BASE_LINE_BUFF = "buff_base_line";
		private static readonly string _SPRITE_BASE_LINE_DEBUFF = "debuff_base_line";
		private static readonly string _SPRITE_BASE_LINE_RECOVER = "recovery_base_line";
		private static readonly string _SPRITE_BASE_LINE_AILMENT = "unusual_base_line";

		/// <summary>
		/// Write-only. For ATTACK and SPECIAL it only changes the base-line sprites and leaves the
		/// shadow colour that SetupSkinType chose from the attribute. For the other four types it
		/// also sets the type's shadow colour.
		/// </summary>
		private SkillType _SkillType
		{
			set
			{
				string _baseLineSpriteName = string.Empty;
				switch( value )
				{
					case SkillType.ATTACK:
						_baseLineSpriteName = _SPRITE_BASE_LINE_NORMAL;
						break;

					case SkillType.SPECIAL:
						_baseLineSpriteName = _SPRITE_BASE_LINE_SPECIAL;
						break;

					case SkillType.BUFF:
						_baseLineSpriteName = _SPRITE_BASE_LINE_BUFF;
						_charaShaow.color = _COLOR_SHADOW_BUFF;
						break;

					case SkillType.DEBUFF:
						_baseLineSpriteName = _SPRITE_BASE_LINE_DEBUFF;
						_charaShaow.color = _COLOR_SHADOW_DEBUFF;
						break;

					case SkillType.RECOVER:
						_baseLineSpriteName = _SPRITE_BASE_LINE_RECOVER;
						_charaShaow.color = _COLOR_SHADOW_RECOVER;
						break;

					case SkillType.AILMENT:
						_baseLineSpriteName = _SPRITE_BASE_LINE_AILMENT;
						_charaShaow.color = _COLOR_SHADOW_AILMENT;
						break;
				}

				// Only true for an enum value outside the six cases. In that case, both base lines
				// keep their current sprite.
				if( string.IsNullOrEmpty( _baseLineSpriteName ) != true )
				{
					_SetBaseLine( _baseLineTop, _baseLineSpriteName );
					_SetBaseLine( _baseLineButtom, _baseLineSpriteName );
				}
			}
		}



		[SerializeField] private UISprite _bg = null;
		[SerializeField] private UIWidget _bgAlphaContainer = null;
		[SerializeField] private UISprite _baseLineTop = null;
		[SerializeField] private UISprite _baseLineButtom = null;
		[SerializeField] private UISprite _skillNameBG = null;
		[SerializeField] private List<UITexture> _charaTextureList = null;
		[SerializeField] private UITexture _charaShaow = null;
		[SerializeField] private GameObject _skillIconLeftContainer = null;
		[SerializeField] private GameObject _skillIconRightContainer = null;
		[SerializeField] private UILabel _skillNameLabel = null;

		private static readonly string[] _STATE_NAMES = new string[]
		{
			@"animation_x1",
			@"animation_x2",
			@"animation_x3",
		};

		/// <summary>
		/// Shared by all instances and null until the first Awake. Play dereferences it, so calling
		/// Play before any Awake throws.
		/// </summary>
		private static int[] _STATE_HASHES;

		private static readonly string _IDLE_STATE_NAME = @"Empty";
		private static int _IDLE_STATE_HASH;

		private Vector3 _initialScale = Vector3.zero;

		private Animator _animatorCache = null;
		private AnimatorStateHandler _endStateHanderCache = null;

		/// <summary>
		/// The `this == null` check uses Unity's overloaded equality, so after the component is
		/// destroyed this returns null instead of calling GetComponent. The Animator is looked up
		/// once and then cached.
		/// </summary>
		public Animator CurrentAnimator
		{
			get
			{
				if( this == null )
				{
					return null;
				}

				return _animatorCache != null
					? _animatorCache
					: _animatorCache = GetComponent<Animator>();
			}
		}

		/// <summary>
		/// Lazily finds the AnimatorStateHandler state-machine behaviour on the animator and caches
		/// it. It returns null, without caching, when there is no animator.
		/// </summary>
		public AnimatorStateHandler EndStateHandler
		{
			get
			{
				if( _endStateHanderCache != null )
				{
					return _endStateHanderCache;
				}

				Animator animator = CurrentAnimator;
				if( animator == null ) {
					return null;
				}

				return _endStateHanderCache = animator.GetBehaviour<AnimatorStateHandler>();
			}
		}

		/// <summary>
		/// The shadow and every character texture share the same image, so one assignment keeps
		/// them consistent. Assigning null clears them all.
		/// </summary>
		public Texture2D CharacterTexture
		{
			set
			{
				_charaShaow.mainTexture = value;

				foreach( UITexture charaTexture in _charaTextureList )
				{
					charaTexture.mainTexture = value;
				}
			}
		}

		/// <summary>
		/// The left container is shown when Flip is false and the right one when Flip is true; see
		/// Flip.
		/// </summary>
		public GameObject AllySkillIconContainer
		{
			get{ return _skillIconLeftContainer;}
		}

		public GameObject EnemySkillIconContainer
		{
			get{ return _skillIconRightContainer;}
		}

		public string SkillName
		{
			set{ _skillNameLabel.text = value; }
		}

		/// <summary>
		/// Rotates the whole cut-in 180 degrees around Y when true and mirrors the character and
		/// shadow textures horizontally. The label and icon containers get the opposite Y rotation
		/// so they stay readable.
		/// </summary>
		public bool Flip
		{
			set
			{
				float angleY;
				if (value) {
					angleY = 180f;
					_charaShaow.flip = UIBasicSprite.Flip.Horizontally;
					foreach( UITexture charaTexture in _charaTextureList ){
						charaTexture.flip = UIBasicSprite.Flip.Horizontally;
					}
				} else {
					angleY = 0f;
					_charaShaow.flip = UIBasicSprite.Flip.Nothing;
					foreach( UITexture charaTexture in _charaTextureList ){
						charaTexture.flip = UIBasicSprite.Flip.Nothing;
					}
				}
				// 3Dなので、SetLocalEulerAnglesYを使用する
				SetLocalEulerAnglesY(angleY);
				this._skillNameLabel.transform.localEulerAngles = new Vector3(0f, -angleY, 0f);
				this._skillIconLeftContainer.transform.localEulerAngles = new Vector3(0f, -angleY, 0f);
				this._skillIconRightContainer.transform.localEulerAngles = new Vector3(0f, -angleY, 0f);
				// Exactly one icon container is active at a time: left when not flipped, right
				// when flipped.
				this._skillIconLeftContainer.SetActive(!value);
				this._skillIconRightContainer.SetActive(value);
			}
		}

		public void ReleaseTextures()
		{
			CharacterTexture = null;
		}

		/// <summary>
		/// Chooses colours in two passes. The attribute sets the background colour, shadow colour
		/// and name-plate sprite. Then BUFF, DEBUFF, AILMENT and RECOVER override all three, plus
		/// the label colour, and use the special name plate. For example, BLUE with DEBUFF ends up
		/// with the debuff colours and the special plate. BLUE with ATTACK keeps the blue colours,
		/// the blue plate and the SKILL_ATTACK label colour.
		/// </summary>
		public void SetupSkinType( GameEnum.Attribute attribute, SkillType skillType )
		{
			Color bgColor, shadowColor;
			string skillNameBGSpriteName;
			DalnomexLabelColor.ColorType labelColor = DalnomexLabelColor.ColorType.SKILL_ATTACK;
			switch( attribute )
			{
				case GameEnum.Attribute.RED:
				{
					bgColor = _COLOR_BG_RED;
					shadowColor = _COLOR_SHADOW_RED;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_RED;
				}
				break;

				case GameEnum.Attribute.BLUE:
				{
					bgColor = _COLOR_BG_BLUE;
					shadowColor = _COLOR_SHADOW_BLUE;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_BLUE;
				}
				break;

				case GameEnum.Attribute.GREEN:
				{
					bgColor = _COLOR_BG_GREEN;
					shadowColor = _COLOR_SHADOW_GREEN;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_GREEN;
				}
				break;

				case GameEnum.Attribute.WHITE:
				{
					bgColor = _COLOR_BG_WHITE;
					shadowColor = _COLOR_SHADOW_WHITE;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_WHITE;
				}
				break;

				case GameEnum.Attribute.BLACK:
				{
					bgColor = _COLOR_BG_BLACK;
					shadowColor = _COLOR_SHADOW_BLACK;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_BLACK;
				}
				break;

				// Any attribute other than the five colours gets the special background and plate,
				// with the black shadow colour.
				default:
				{
					bgColor = _COLOR_BG_SPECIAL;
					shadowColor = _COLOR_SHADOW_BLACK;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_SPECIAL;
				}
				break;
			}

			switch( skillType )
			{
				case SkillType.BUFF:
				{
					bgColor = _COLOR_BG_BUFF;
					shadowColor = _COLOR_SHADOW_BUFF;
					labelColor = DalnomexLabelColor.ColorType.SKILL_BUFF;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_SPECIAL;
				}
				break;

				case SkillType.DEBUFF:
				{
					bgColor = _COLOR_BG_DEBUFF;
					shadowColor = _COLOR_SHADOW_DEBUFF;
					labelColor = DalnomexLabelColor.ColorType.SKILL_DEBUFF;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_SPECIAL;
				}
				break;

				case SkillType.AILMENT:
				{
					bgColor = _COLOR_BG_AILMENT;
					shadowColor = _COLOR_SHADOW_AILMENT;
					labelColor = DalnomexLabelColor.ColorType.SKILL_AILMENT;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_SPECIAL;
				}
				break;

				case SkillType.RECOVER:
				{
					bgColor = _COLOR_BG_RECOVER;
					shadowColor = _COLOR_SHADOW_RECOVER;
					labelColor = DalnomexLabelColor.ColorType.SKILL_RECOVER;
					skillNameBGSpriteName = _SPRITE_SKILL_NAME_BG_SPECIAL;
				}
				break;
			}

			_charaShaow.color = shadowColor;
			_bg.color = new Color(bgColor.r,bgColor.g,bgColor.b,bgColor.a);
			_bgAlphaContainer.alpha = bgColor.a;
			_skillNameBG.spriteName = skillNameBGSpriteName;
			DalnomexLabelColor.UpdateLabelColor( _skillNameLabel, labelColor, false );

			// Assigned last because this setter can overwrite _charaShaow.color, which was set
			// just above.
			_SkillType = skillType;
		}		

		/// <summary>
		/// When the animator is missing or not initialised, nothing plays and onEnd is invoked at
		/// once, so callers still get their completion signal. Otherwise, the completion callback
		/// waits for the animator to enter the idle state.
		/// </summary>
		private void _Play( int stateNameHash, System.Action onEnd = null )
		{
			if( CurrentAnimator == null || CurrentAnimator.isInitialized == false ) {
				onEnd.InvokeSafe();
				return;
			}

			CurrentAnimator.Play( stateNameHash );

			if( onEnd != null && EndStateHandler != null )
			{
				// The callback unregisters itself after running, so it fires once, on the first
				// entry into the idle state after this play.
				EndStateHandler.RegisterStateEnterCallback( _IDLE_STATE_HASH, (arg1, arg2, arg3)=>
				{
					onEnd.InvokeSafe();
					if( EndStateHandler != null ) {
						EndStateHandler.UnregisterStateEnterCallback( _IDLE_STATE_HASH );
					}
				});
			}
		}

		/// <summary>
		/// Maps speed to a state index by clamping speed - 1 into the table. Speed 1 gives
		/// animation_x1 and speed 3 gives animation_x3. A speed of 0 or less uses index 0, and 7
		/// uses the last index, 2.
		/// </summary>
		public void Play( int speed, System.Action onEnd = null )
		{
			if( _STATE_HASHES.Length == 0 ) {
				onEnd.InvokeSafe();
				return;
			}

			int stateIndex = Mathf.Clamp( speed - 1, 0, _STATE_HASHES.Length - 1 );
			_Play( _STATE_HASHES[stateIndex], onEnd );
		}

		/// <summary>
		/// Jumps straight to the idle state without registering a callback. Because idle is the
		/// state that end callbacks wait for, this also serves as the entry that a pending Play
		/// callback listens for.
		/// </summary>
		public void Stop()
		{
			_Play( _IDLE_STATE_HASH );
		}

		/// <summary>
		/// The first call stores the current scale, using zero as the "not yet recorded" marker.
		/// Every call then scales from that stored value, so repeated calls do not compound. The
		/// factor comes from ScreenManager.LerpByScreenRate with the 16:9, 3:2 and base scales.
		/// </summary>
		public void AdjustLocalScale()
		{
			if( _initialScale == Vector3.zero ) {
				_initialScale = transform.localScale;
			}
			transform.localScale = _initialScale * TalsaRa.ScreenManager.LerpByScreenRate( _UI_SCALE_16x9, _UI_SCALE_3x2, _UI_SCALE_BASE );
		}

		public float ScaleFactor()
		{
			return TalsaRa.ScreenManager.LerpByScreenRate( _UI_SCALE_16x9, 0.9523256f, 1.0465115f );
		}
		
		/// <summary>
		/// Unregistering first stops a pending Play callback from running for a destroyed cut-in.
		/// ReleaseTextures then drops the texture references held by the widgets.
		/// </summary>
		private void OnDestroy()
		{
			if( EndStateHandler != null ) {
				EndStateHandler.UnregisterStateEnterCallback( _IDLE_STATE_HASH );
			}
			ReleaseTextures();
		}

		/// <summary>
		/// After swapping the sprite, resizes the widget to the new sprite's atlas height, because
		/// the base-line sprites can differ in height. If the name is not found in the atlas, the
		/// height is left unchanged.
		/// </summary>
		private void _SetBaseLine( UISprite baseLine, string spriteName )
		{
			baseLine.spriteName = spriteName;
			UISpriteData atlasSpriteData = baseLine.GetAtlasSprite();
			if( atlasSpriteData != null )
			{
				baseLine.height = atlasSpriteData.height;
			}
		}

		private void Awake()
		{
			// The null check makes only the first Awake hash the state names. The idle hash is
			// computed in the same block, so it is also set only once.
			if( _STATE_HASHES == null )
			{
				_STATE_HASHES = new int[ _STATE_NAMES.Length ];
				for( int ii=0; ii<_STATE_NAMES.Length; ii++ )
				{
					_STATE_HASHES[ii] = Animator.StringToHash( _STATE_NAMES[ii] );
				}

				_IDLE_STATE_HASH = Animator.StringToHash( _IDLE_STATE_NAME );
			}

			// Scaling runs on every instance's Awake, whether or not the hashes were already
			// built.
			AdjustLocalScale();
		}




	}
}
