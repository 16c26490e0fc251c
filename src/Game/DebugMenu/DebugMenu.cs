/*
 * Battle popup contents for a debug menu. The window sets its title key and large width, and
 * creates its content from a Resources prefab. It hides the close button and adds OK, which runs
 * the content's SkillGroup.OnExec and then closes, and Cancel, which only closes. Both content
 * types load their prefab from the "Debug/" Resources folder and report a fixed height of 636.
 * BattleDebugSkillTypesContent fills a grid with one button per AttachEffectType and raises
 * onClick with that type's name.
 */
namespace Game.DebugMenu
{
	using System;

	using Game.AttachEffect;

	using GameEnum;


	using UnityEngine;

	public class BattleDebugMenuWindow : AbstBattleUIPopupWindow<BattleDebugMenuWindow, BattleDebugSkillGroupContent>
	{
		public override string TitleLocalizeKey {
			get {
				return "デバッグメニュー";
			}
		}

		public override DalnomexCommonWindowBase.WindowSize Width {
			get {
				return DalnomexCommonWindowBase.WindowSize.SIZE_L;
			}
		}

		protected override void _OnInitialize()
		{
			base._OnInitialize();
			
			frame.isShowCloseButton = false;
			// The skill runs before the frame closes.
			frame.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, () => {
				this.content.Skill.OnExec();
				frame.Close();
			});
			frame.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, () => {
				frame.Close();
			});
		}

		protected override BattleDebugSkillGroupContent _CreateContent()
		{
			return BattleDebugSkillGroupContent.Create();
		}
	}

	[RequireComponent(typeof(UIWidget))]
	public class BattleDebugSkillGroupContent : MonoBehaviour, IBattleUIPopupContent
	{
		[SerializeField] private SkillGroup _skillGroup;
		
		public static BattleDebugSkillGroupContent Create()
		{
			// The prefab must exist under Resources/Debug, or Resources.Load yields nothing to
			// instantiate.
			BattleDebugSkillGroupContent obj = Instantiate(Resources.Load<BattleDebugSkillGroupContent>("Debug/BattleDebugSkillGroupContent"));
			return obj;
		}

		public int Height {
			get
			{
				return 636;
			}
		}

		public SkillGroup Skill {
			get {
				return this._skillGroup;
			}
		}

		public void Initialize(BattleFixedInfo battleFixedInfo)
		{
		}
	}

	[RequireComponent(typeof(UIWidget))]
	public class BattleDebugSkillTypesContent : MonoBehaviour, IBattleUIPopupContent
	{
		[SerializeField]
		private DalnomexButtonBase	_buttonPrefab;
		[SerializeField]
		private UIGrid		_buttonContainer;

		public event Action<string> onClick;
		
		public static BattleDebugSkillTypesContent Create()
		{
			BattleDebugSkillTypesContent obj = Instantiate(Resources.Load<BattleDebugSkillTypesContent>("Debug/BattleDebugSkillTypesContent"));
			return obj;
		}

		public int Height {
			get
			{
				return 636;
			}
		}

		/// <summary>
		/// Makes one button for every AttachEffectType value except NONE, labelled with the enum
		/// name. Each call adds a new set of buttons and none are removed.
		/// </summary>
		public void Initialize(BattleFixedInfo battleFixedInfo)
		{
			foreach (AttachEffectType t in Enum.GetValues(typeof(AttachEffectType)))
			{
				if (t == AttachEffectType.NONE)
				{
					continue;
				}
				DalnomexButtonBase button = Instantiate(_buttonPrefab);
				// Clones copy the prefab's active state, and the prefab is deactivated below, so
				// each clone is switched on here.
				button.gameObject.SetActive(true);
				UILabel label = button.GetComponentInChildren<UILabel>();
				label.text = t.ToString();
				
				button.MoveParentWithLocalTransform(_buttonContainer.gameObject);
				// Each pass of the loop declares its own label, so every button reports its own
				// type name.
				button.onClick = () => {
					this.onClick(label.text);
				};
			}
			// Tells the grid to lay out again after all buttons are added.
			_buttonContainer.repositionNow	= true;

			// Hides the template so it does not appear as an extra button. The clones made above
			// stay active.
			_buttonPrefab.gameObject.SetActive(false);
		}
	}
}
