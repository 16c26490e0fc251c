/*
 * Styles a label from a single ColorType value. The component caches its UILabel and a set of
 * fonts that it loads from Resources on first use. UpdateLabelFont then picks the font, and
 * UpdateLabelColor picks the tint, outline, effect distance and gradient. OnValidate and
 * UpdateColorType both run font first and color second for the stored colorType, so changing the
 * type in the Inspector restyles the label in the editor as well. UpdateLabelColor and ResetColor
 * are static and touch only the label passed in. UpdateLabelFont is an instance method because it
 * needs the cached fonts and the label's recorded original font.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class DalnomexLabelColor : MonoBehaviour
{
    /// <summary>
    /// Shared opaque tints used by UpdateLabelColor. STRONG_BLUE, STRONG_BLUE_NUM and LINK_BLUE
    /// take COLOR_STRONG_BLUE, and the three gray types take COLOR_COMMON_GRAY. The orange and
    /// pink1 pairs take the other two.
    /// </summary>
    public static readonly Color32 COLOR_STRONG_BLUE = new Color32 (45, 160, 201, 255);
	public static readonly Color32 COLOR_STRONG_ORANGE = new Color32 (245, 148, 62, 255);
	public static readonly Color32 COLOR_COMMON_GRAY = new Color32 (109, 133, 141, 255);
	public static readonly Color32 COLOR_DANGER_PINK1 = new Color32 (239, 66, 116, 255);

	/// <summary>
	/// The label's own true-type font, recorded the first time the uiLabel property is read.
	/// UpdateLabelFont falls back to it before applying a type; if the label had no true-type font
	/// at that moment, this stays null and systemFont is used instead.
	/// </summary>
	Font _defaultFont;

	Font _systemFont;
	/// <summary>
	/// Each font property below loads its asset from a Resources path on first read and caches it.
	/// If the asset is missing, Resources.Load returns null, nothing is cached, and the load is
	/// tried again on the next read.
	/// </summary>
	public Font systemFont {
		get {
			if (_systemFont == null) {
				_systemFont = Resources.Load<Font>("Fonts/SystemFont");
			}
			return _systemFont;
		}
	}

	Font _systemNum;
	public Font systemNum {
		get
		{
			if (_systemNum == null)
			{
				_systemNum = Resources.Load<Font>("Fonts/FuturaStd-Heavy");
			}
			return _systemNum;
		}
	}

	UIFont _title;
	public UIFont title {
		get {
			if (_title == null) {
				_title = Resources.Load<UIFont>("Fonts/Title");
			}
			return _title;
		}
	}

    UIFont _titleNum;
    public UIFont titleNum
    {
        get
        {
            if (_titleNum == null)
            {
                _titleNum = Resources.Load<UIFont>("Fonts/TitleNum");
            }
            return _titleNum;
        }
    }

    UIFont _specialNormal;
	public UIFont specialNormal {
		get {
			if (_specialNormal == null) {
				_specialNormal = Resources.Load<UIFont>("Fonts/SpecialNormal");
			}
			return _specialNormal;
		}
	}

	UIFont _specialStrong;
	public UIFont specialStrong {
		get
		{
			if (_specialStrong == null) {
				_specialStrong = Resources.Load<UIFont>("Fonts/SpecialStrong");
			}
			return _specialStrong;
		}
	}

	UIFont _specialNormalNumber;
	public UIFont specialNormalNumber {
		get
		{
			if (_specialNormalNumber == null) {
				_specialNormalNumber = Resources.Load<UIFont>("Fonts/SpecialNormalNum");
			}
			return _specialNormalNumber;
		}
	}

	UIFont _specialQuestTop;
	public UIFont specialQuestTop {
		get
		{
			if (_specialQuestTop == null) {
				_specialQuestTop = Resources.Load<UIFont>("Fonts/SpecialQuestTop");
			}
			return _specialQuestTop;
		}
	}

    UIFont _specialMax;
    public UIFont specialMax
    {
        get
        {
            if (_specialMax == null)
            {
                _specialMax = Resources.Load<UIFont>("Fonts/SpecialMax");
            }
            return _specialMax;
        }
    }

    UIFont _damageNumber;
    public UIFont damageNumber {
		// Unlike the getters above, ?? checks the plain C# reference rather than Unity's
		// overloaded null test. A cached font that Unity has destroyed is therefore returned as is
		// instead of being reloaded.
		get { return _damageNumber ?? (_damageNumber = Resources.Load<UIFont>("Fonts/DamageNum")); }
	}

	UILabel _uiLabel;
	/// <summary>
	/// Fetches the required UILabel once and, in the same step, records its current true-type font
	/// as _defaultFont. OnValidate and UpdateColorType read this property as an argument before
	/// changing any font, so the recorded font is whatever the label held before this instance
	/// first changed it.
	/// </summary>
	public UILabel uiLabel {
		get {
			if (_uiLabel == null) {
				_uiLabel = GetComponent<UILabel> ();
				_defaultFont = _uiLabel.trueTypeFont;
			}
			return _uiLabel;
		}
	}

	/// <summary>
	/// Unity stores a serialized enum by its number, so these explicit values are what scenes and
	/// prefabs keep; renumbering a member changes which style saved labels get. The values are
	/// grouped roughly by tens: NONE, TITLE, LIST_BUTTON and TITLE_NUM are 0 to 3, and 127 to 133
	/// mix text, damage and button styles.
	/// </summary>
	public enum ColorType {
		NONE,

		//TITLE
		TITLE,
		LIST_BUTTON,

        //TITLE_NUM
        TITLE_NUM,

		//NORMAL
		NORMAL_WHITE1 = 10,
		NORMAL_WHITE2 = 11,
		NORMAL_GRAY = 12,
		NORMAL_WHITE1_NUM = 13,
		NORMAL_WHITE2_NUM = 14,
		NORMAL_GRAY_NUM = 15,

		//STRONG
		STRONG_BLUE = 20,
		STRONG_ORANGE = 21,
		STRONG_BLUE2 = 22,
		STRONG_ORANGE_NUM = 23,
		STRONG_BLUE_NUM = 24,
		STRONG_BLUE2_NUM = 25,

		//DANGER
		DANGER_PINK1 = 30,
		DANGER_PINK2 = 31,
		DANGER_PINK1_NUM = 32,
		
		//SPECIAL
        SP_NORMAL = 40,
        SP_STRONG = 41,
        SP_ABILITY = 42,
        SP_NORMAL_NUM = 43,
		SP_QUEST_TOP = 44,
        SP_MAX = 45,

		//ATTRIBUTE
		ATTRIBUTE_BLUE = 50,
		ATTRIBUTE_RED = 51,
		ATTRIBUTE_GREEN = 52,
		ATTRIBUTE_BLACK = 53,
		ATTRIBUTE_WHITE = 54,
        
        //GACHA
        GACHA_BUTTON_ORANGE = 61,

        //CHARA_SELECT
        CHARA_SELECT = 70,

        //QUEST_RESULT
        QUEST_RESULT_TITLE = 80,
        QUEST_RESULT_COMMON = 81,
		QUEST_APEEAL_FIRST_CLEAR_REWARD = 82,
		//SKILL_TYPE
		SKILL_ATTACK = 100,
		SKILL_BUFF = 101,
		SKILL_DEBUFF = 102,
		SKILL_AILMENT = 103,
		SKILL_RECOVER = 104,
		PLAYER_TURN = 110,
		ENEMY_TURN = 111,

		// DAMAGE
		DAMAGE_COMMON = 120,
		DAMAGE_RED = 121,
		DAMAGE_BLUE = 122,
		DAMAGE_GREEN = 123,
		DAMAGE_BLACK = 124,
		DAMAGE_WHITE = 125,
		DAMAGE_HEAL = 126,
		DAMAGE_MISS = 131,

		//CHECK BUTTON
		HIT_GRAY = 132,
		LINK_BLUE = 133,

		//文字
		NORMAL_WHITE3 = 127,
		NORMAL_WHITE4 = 128,
		NORMAL_WHITE5 = 129,
		
		SP_NORMAL_SYS = 130,
	}

	/// <summary>
	/// Set in the Inspector, where each change makes OnValidate reapply font and color.
	/// UpdateColorType overwrites it at runtime.
	/// </summary>
	[SerializeField] ColorType colorType;

	/// <summary>
	/// Color constants grouped per quest difficulty. HELL_BLACK has the same channels as
	/// COLOR_STRONG_BLUE, and NORMAL_BLACK the same as the STRONG_BLUE2 tint.
	/// </summary>
	public class QUEST_DIFFICULTY
	{
		public static readonly Color32 NORMAL_BLACK = new Color32 (97, 220, 255, 255);
		public static readonly Color32 HARD_BLACK = new Color32 (223, 143, 246, 255);
		public static readonly Color32 HELL_BLACK = new Color32 (45, 160, 201, 255);
		public static readonly Color32 NORMAL_WHITE = new Color32 (57, 179, 216, 255);
		public static readonly Color32 HARD_WHITE = new Color32 (187, 128, 218, 255);
		public static readonly Color32 HELL_WHITE = new Color32 (226, 69, 69, 255);
	}

	/// <summary>
	/// Turns the gradient off once at startup. A gradient switched on by an earlier
	/// UpdateLabelColor call for a DAMAGE_* type is cleared here and stays off until the next call.
	/// </summary>
	void Start()
	{
		//initialize
		this.uiLabel.applyGradient = false;
	}

	/// <summary>
	/// Runs in the editor when serialized values change and restyles the label for the stored
	/// colorType, with useDefaultFont left at true.
	/// </summary>
	void OnValidate() {
		UpdateLabelFont (uiLabel, colorType);
		UpdateLabelColor (uiLabel, colorType);
	}

	/// <summary>
	/// Runtime entry point. It stores the type so a later OnValidate keeps it, then applies the
	/// font before the color. Passing useDefaultFont as false makes types without their own font
	/// case use systemFont instead of the label's original font.
	/// </summary>
	public void UpdateColorType(ColorType type, bool useDefaultFont = true) {
		colorType = type;
		UpdateLabelFont (uiLabel, colorType, useDefaultFont);
		UpdateLabelColor (uiLabel, colorType);
	}

	/// <summary>
	/// Leaves the passed label with one font source. First it sets a base true-type font (the
	/// recorded original, or systemFont when useDefaultFont is false or nothing was recorded) and
	/// clears bitmapFont; then the switch overrides that per type. Types with no case, such as
	/// NONE, STRONG_BLUE2, DANGER_PINK2, SP_ABILITY and the attribute and skill types, keep the
	/// base. _defaultFont comes from this component's own label even when a different label is
	/// passed.
	/// </summary>
	public void UpdateLabelFont(UILabel uiLabel, ColorType colorType, bool useDefaultFont = true)
	{
		//initialize
		if (useDefaultFont && _defaultFont != null)
		{
			uiLabel.trueTypeFont = _defaultFont;
		}
		else
		{
			uiLabel.trueTypeFont = systemFont;
		}
		uiLabel.bitmapFont = null;

		switch (colorType)
		{
			//title
			case ColorType.TITLE:
				// Bitmap-font cases null the true-type font so only the bitmap font remains set.
				// For example, TITLE ends with trueTypeFont null and bitmapFont set to the Title
				// asset.
				uiLabel.trueTypeFont = null;
				uiLabel.bitmapFont = title;
				break;

			// LIST_BUTTON keeps the base font chosen before the switch.
			case ColorType.LIST_BUTTON:
				break;

            //titleNum
            case ColorType.TITLE_NUM:
                uiLabel.trueTypeFont = null;
                uiLabel.bitmapFont = titleNum;
                break;

			//normal
			case ColorType.NORMAL_WHITE1:
			// These plain text types always render with systemFont, whatever useDefaultFont says.
			case ColorType.NORMAL_WHITE2:
			case ColorType.NORMAL_GRAY:
			case ColorType.HIT_GRAY:
			case ColorType.NORMAL_WHITE4:
			case ColorType.NORMAL_WHITE5:
			//strong
			case ColorType.STRONG_BLUE:
			case ColorType.LINK_BLUE:
			case ColorType.STRONG_ORANGE:
			//danger
			case ColorType.DANGER_PINK1:
			case ColorType.PLAYER_TURN:
			case ColorType.ENEMY_TURN:
			case ColorType.SP_NORMAL_SYS:
				uiLabel.bitmapFont = null;
				uiLabel.trueTypeFont = systemFont;
				break;

            //normalNum
            case ColorType.NORMAL_WHITE1_NUM:
            // The numeric variants of the plain types use the systemNum true-type font instead.
            case ColorType.NORMAL_WHITE2_NUM:
			case ColorType.NORMAL_GRAY_NUM:
			//strong
            case ColorType.STRONG_ORANGE_NUM:
			case ColorType.STRONG_BLUE_NUM:
			case ColorType.STRONG_BLUE2_NUM:
			//danger
			case ColorType.DANGER_PINK1_NUM:
				uiLabel.bitmapFont = null;
				uiLabel.trueTypeFont = systemNum;
				break;


			//special
			case ColorType.SP_NORMAL:
				uiLabel.trueTypeFont = null;
				uiLabel.bitmapFont = specialNormal;
				break;
			
			// SP_QUEST_TOP takes systemFont rather than a bitmap font, unlike SP_NORMAL,
			// SP_STRONG, SP_NORMAL_NUM and SP_MAX.
			case ColorType.SP_QUEST_TOP:
				uiLabel.bitmapFont = null;
				uiLabel.trueTypeFont = systemFont;			
				break;

			case ColorType.SP_STRONG:
				uiLabel.trueTypeFont = null;
				uiLabel.bitmapFont = specialStrong;
				break;

            case ColorType.SP_NORMAL_NUM:
                uiLabel.trueTypeFont = null;
                uiLabel.bitmapFont = specialNormalNumber;
                break;

            case ColorType.SP_MAX:
                uiLabel.trueTypeFont = null;
                uiLabel.bitmapFont = specialMax;
                break;

			// bitmapFont is already null from the step before the switch, so this case only forces
			// systemFont over the base font.
			case ColorType.QUEST_APEEAL_FIRST_CLEAR_REWARD:
				uiLabel.trueTypeFont = systemFont;
				break;

			// Every damage type, DAMAGE_MISS included, shares the damageNumber bitmap font;
			// UpdateLabelColor is what tells them apart.
			case ColorType.DAMAGE_COMMON:
			case ColorType.DAMAGE_MISS:
			case ColorType.DAMAGE_RED:
			case ColorType.DAMAGE_BLUE:
			case ColorType.DAMAGE_GREEN:
			case ColorType.DAMAGE_BLACK:
			case ColorType.DAMAGE_WHITE:
			case ColorType.DAMAGE_HEAL:
				uiLabel.trueTypeFont = null;
				uiLabel.bitmapFont = damageNumber;
				break;


		}

	}

	/// <summary>
	/// Applies tint, outline and gradient for a type on top of ResetColor's baseline. Anything a
	/// case does not set stays at white text, no effect, effect distance 1 and no gradient.
	/// effectColor is not reset, but it only shows when a case also sets an effect style. For
	/// example, NORMAL_WHITE1 gives white text with an Outline8 at distance 1, while DAMAGE_RED
	/// turns on a gradient with distance 2.
	/// </summary>
	public static void UpdateLabelColor (UILabel uiLabel, ColorType colorType, bool keepAlpha = false)
	{
		// Saved before the reset because the reset writes opaque white and the case colors shown
		// are opaque. For example, with alpha 0.5 and STRONG_BLUE, the color becomes opaque blue
		// and the saved 0.5 is written back at the end.
		float alpha = 0;
		if (keepAlpha) {
			alpha = uiLabel.alpha;
		}

		ResetColor (uiLabel);

		// NONE returns right after the reset and before the alpha restore, so the label ends
		// opaque white with no effect even when keepAlpha is true.
		if (colorType == ColorType.NONE) {
			return;
		}

		// Types without a case leave the switch with only the reset applied; NORMAL_WHITE2 and
		// CHARA_SELECT have cases that change nothing.
		switch (colorType)
		{
        case ColorType.NORMAL_WHITE1:
        case ColorType.NORMAL_WHITE1_NUM:
            uiLabel.effectStyle = UILabel.Effect.Outline8;
            uiLabel.effectColor = new Color32(0, 38, 57, 255);
            break;
        case ColorType.NORMAL_WHITE2:
        case ColorType.NORMAL_WHITE2_NUM:
            break;
        case ColorType.NORMAL_GRAY:
        case ColorType.NORMAL_GRAY_NUM:
        case ColorType.HIT_GRAY:
            uiLabel.color = COLOR_COMMON_GRAY;
            break;
        case ColorType.STRONG_BLUE:
        case ColorType.STRONG_BLUE_NUM:
        case ColorType.LINK_BLUE:
            uiLabel.color = COLOR_STRONG_BLUE;
            break;
        case ColorType.STRONG_ORANGE:
        case ColorType.STRONG_ORANGE_NUM:
            uiLabel.color = COLOR_STRONG_ORANGE;
            break;
        case ColorType.STRONG_BLUE2:
        case ColorType.STRONG_BLUE2_NUM:
            uiLabel.color = new Color32(97, 220, 255, 255);
            break;
        case ColorType.DANGER_PINK1:
        case ColorType.DANGER_PINK1_NUM:
            uiLabel.color = COLOR_DANGER_PINK1;
            break;
        // DANGER_PINK2 is the only pink type with an outline. It has no font case either, so it
        // keeps the base font.
        case ColorType.DANGER_PINK2:
            uiLabel.color = new Color32(255, 148, 181, 255);
            uiLabel.effectStyle = UILabel.Effect.Outline8;
            uiLabel.effectColor = new Color32(98, 112, 119, 255);
            break;

        //属性
        case ColorType.ATTRIBUTE_RED:
            // Attribute types take their tint from the attribute color table in GameDefine;
            // QUEST_RESULT_COMMON below reuses the BLUE entry.
            uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.RED];
            break;
        case ColorType.ATTRIBUTE_BLUE:
            uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.BLUE];
            break;
        case ColorType.ATTRIBUTE_GREEN:
            uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.GREEN];
            break;
        case ColorType.ATTRIBUTE_WHITE:
            uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.WHITE];
            break;
        case ColorType.ATTRIBUTE_BLACK:
            uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.BLACK];
            break;

        //GACHA_BUTTON
        case ColorType.GACHA_BUTTON_ORANGE:
            // The outline is half transparent (alpha 128), and the text keeps the white from the
            // reset.
            uiLabel.effectStyle = UILabel.Effect.Outline8;
            uiLabel.effectDistance = Vector2.one * 2f;
            uiLabel.effectColor = new Color32(69, 44, 0, 128);
            break;

		case ColorType.SP_QUEST_TOP:
		    uiLabel.effectStyle = UILabel.Effect.Outline8;
            uiLabel.effectDistance = new Vector2(2f, 2f);
            uiLabel.effectColor = new Color32(73, 34, 17, 255);
            break;
		case ColorType.SP_ABILITY:
			uiLabel.effectStyle = UILabel.Effect.Outline8;
            uiLabel.effectColor = new Color32(0, 0, 0, 89);
			break;
		case ColorType.QUEST_RESULT_TITLE:
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = Vector2.one;
            uiLabel.effectColor = new Color32(0, 0, 0, 25);
			break;
		case ColorType.QUEST_RESULT_COMMON:
			uiLabel.color = GameDefine.ATTRIBUTE_COLOR[GameEnum.Attribute.BLUE];		
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = Vector2.one * 2f;
            uiLabel.effectColor = Color.white;
			break;
		case ColorType.QUEST_APEEAL_FIRST_CLEAR_REWARD:
			uiLabel.color = new Color32(35, 159, 203, 255);		
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = Vector2.one * 2f;
			uiLabel.effectColor = Color.white;
			break;
		case ColorType.SKILL_ATTACK:
			uiLabel.color = new Color32(255, 255, 255, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(0, 0, 0, 77);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		// Buff, debuff, ailment and recover set effect None explicitly, which matches the reset,
		// so only their tint differs.
		case ColorType.SKILL_BUFF:
			uiLabel.color = new Color32(0, 93, 126, 255);
			uiLabel.effectStyle = UILabel.Effect.None;
			break;
		case ColorType.SKILL_DEBUFF:
			uiLabel.color = new Color32(191, 31, 14, 255);
			uiLabel.effectStyle = UILabel.Effect.None;
			break;
		case ColorType.SKILL_AILMENT:
			uiLabel.color = new Color32(85, 27, 142, 255);
			uiLabel.effectStyle = UILabel.Effect.None;
			break;
		case ColorType.SKILL_RECOVER:
			uiLabel.color = new Color32(0, 91, 75, 255);
			uiLabel.effectStyle = UILabel.Effect.None;
			break;
		// The two turn types share one style and use Outline rather than the Outline8 used by
		// every other outlined type here.
		case ColorType.PLAYER_TURN:
		case ColorType.ENEMY_TURN:
			uiLabel.color = new Color32(255, 255, 255, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline;
			uiLabel.effectColor = new Color32(0, 0, 0, 72);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		// DAMAGE_COMMON and DAMAGE_MISS share one gray gradient and outline.
		case ColorType.DAMAGE_COMMON:
		case ColorType.DAMAGE_MISS:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(127, 127, 127, 255);
			uiLabel.gradientBottom = new Color32(191, 191, 191, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(50, 50, 50, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		case ColorType.DAMAGE_RED:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(219, 60, 83, 255);
			uiLabel.gradientBottom = new Color32(193, 166, 166, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(69, 10, 10, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		// DAMAGE_BLUE sets no effectDistance, so its outline stays at the reset distance of 1,
		// while the other damage types use 2.
		case ColorType.DAMAGE_BLUE:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(0, 82, 141, 255);
			uiLabel.gradientBottom = new Color32(159, 180, 204, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(3, 37, 49, 255);
			break;
		case ColorType.DAMAGE_GREEN:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(2, 105, 15, 255);
			uiLabel.gradientBottom = new Color32(156, 204, 159, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(3, 30, 2, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		case ColorType.DAMAGE_BLACK:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(144, 95, 195, 255);
			uiLabel.gradientBottom = new Color32(170, 153, 188, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(49, 10, 69, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		case ColorType.DAMAGE_WHITE:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(148, 76, 0, 255);
			uiLabel.gradientBottom = new Color32(199, 184, 162, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(51, 31, 0, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		case ColorType.DAMAGE_HEAL:
			uiLabel.applyGradient = true;
			uiLabel.gradientTop = new Color32(0, 255, 107, 255);
			uiLabel.gradientBottom = new Color32(220, 244, 231, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(0, 68, 45, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		case ColorType.CHARA_SELECT:
			// no change
			break;
		case ColorType.NORMAL_WHITE3:
			// TAP TO START 使用
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = new Vector2(2, 2);
			uiLabel.effectColor = new Color32(125, 161, 182, 255);
			break;
		case ColorType.NORMAL_WHITE4:
			// Gacha Attention
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = new Vector2(2, 2);
			uiLabel.effectColor = new Color32(4, 98, 150, 255);
			break;
		case ColorType.NORMAL_WHITE5:
			// situationMessage
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectDistance = new Vector2(2, 2);
			uiLabel.effectColor = new Color32(48, 161, 197, 255);
			break;
		case ColorType.SP_NORMAL_SYS:
			// NetworkHelper
			uiLabel.color = new Color32(110, 133, 140, 255);
			uiLabel.effectStyle = UILabel.Effect.Outline8;
			uiLabel.effectColor = new Color32(255, 255, 255, 255);
			uiLabel.effectDistance = Vector2.one * 2f;
			break;
		}


		// Written last so the saved alpha overrides the opaque colors set in the switch.
		if (keepAlpha) {
			uiLabel.alpha = alpha;
		}
	}

	/// <summary>
	/// The baseline every UpdateLabelColor call starts from. effectColor, gradientTop and
	/// gradientBottom keep whatever values they had before.
	/// </summary>
	public static void ResetColor(UILabel uiLabel) {
		uiLabel.color = Color.white;
		uiLabel.effectStyle = UILabel.Effect.None;
		uiLabel.effectDistance = Vector2.one;
        uiLabel.applyGradient = false;
	}
}
