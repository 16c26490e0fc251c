/*
 * Draws the tab strip of the information popup, with notice, bug report and PR tabs. The selected
 * tab shows its frame and loses its collider, so it cannot be tapped again. Every tap is ignored
 * while the owner marks the menu busy. Create loads the prefab, parents it, anchors it and sizes
 * the bug report tab from the resulting width.
 */
using UnityEngine;
using TalsaRa;

namespace Home {
	public class InformationMenu : MonoBehaviourExtend {
		public enum ViewType {
			NONE,
			INFORMATION,
			BUG_REPORT,
			PR,
		}
		private static string MENU_PREFAB_PATH = "Prefabs/Window/Information/InformationMenu";

		public System.Action OnClickNoticeBtn { get; set; }
		public System.Action OnClickReportBtn { get; set; }
		public System.Action OnClickPRBtn { get; set; }

		//====================================
		// serialize
		//====================================
		[SerializeField] private DalnomexButtonBase _noticeBtn;
		[SerializeField] private UISprite _noticeFrame;
		[SerializeField] private DalnomexButtonBase _bugReportBtn;
		[SerializeField] private UISprite _bugReportFrame;
		[SerializeField] private UISprite _bugReportNoti;
		[SerializeField] private DalnomexButtonBase _PRBtn;
		[SerializeField] private UISprite _PRFrame;
		[SerializeField] private UISprite _PRNoti;

		//====================================
		// private
		//====================================
		private bool _isInit;


		public static InformationMenu Create(GameObject parent) {
			InformationMenu self = GameObject.Instantiate(Resources.Load<InformationMenu>(MENU_PREFAB_PATH));
			self.MoveParentWithLocalTransform(parent);
			self.SetLayer(parent.layer);
			self.SetMenuType(ViewType.INFORMATION);
			// Both NEW badges start hidden until the page reports otherwise.
			self.SetBugReportNotiActive(false);
			self.SetPRNotiActive(false);
			var widget = WeakAddComponent<UIWidget>(self.gameObject);

			// anchor固定癖が酷いのでロングタップからの回避のため、コード再トレス
			widget.leftAnchor.Set(parent.transform, 0, 9);
			widget.rightAnchor.Set(parent.transform, 1, -9);
			// With both vertical anchors on the parent's bottom edge, the strip spans from 112 to
			// 186 above it, a height of 74, with an inset of 9 on each side.
			widget.bottomAnchor.Set(parent.transform, 0, 112);
			widget.topAnchor.Set(parent.transform, 0, 186);
			widget.ResetAndUpdateAnchors();
			
			// Uses the width after the anchors have been applied, so sizing depends on
			// ResetAndUpdateAnchors running first.
			self.ResizeMenu(widget.width);
			return self;
		}

		public void SetMenuType(ViewType type) {
			// Buttons are wired once, on first use. Initialize also selects INFORMATION, and the
			// requested type is applied after it.
			if(!_isInit) {
				Initialize();
			}
			ChangeMenu(type);
		}

		public void ResizeMenu(int width) {
			//お知らせ(1) bug報告（1）　PR(1--2)の幅調整
			float tempVal = ((width - 44) / 3);
			_bugReportBtn.widget.width = Mathf.CeilToInt(tempVal);
		}

		public void SetBusy(bool isBusy) {
			_isBusy = isBusy;
		}
		/// <summary>
		/// Starts true, so taps do nothing until the page loads and SetBusy(false) is called.
		/// </summary>
		private bool _isBusy = true;

		public void SetBugReportNotiActive(bool isActive) {
			_bugReportNoti.gameObject.SetActive(isActive);
		}
		public void SetPRNotiActive(bool isActive) {
			_PRNoti.gameObject.SetActive(isActive);
		}

		void Initialize() {
			_noticeBtn.onClick = NoticeBtnAction;
			_bugReportBtn.onClick = BugReportBtnBtnAction;
			_PRBtn.onClick = PRBtnAction;
			ChangeMenu(ViewType.INFORMATION);
			_isInit = true;
		}

		void NoticeBtnAction() {
			// While busy, the tap is dropped entirely: no callback runs and the tab does not
			// change.
			if(_isBusy) {
				return;
			}
			if(OnClickNoticeBtn != null) {
				OnClickNoticeBtn();
			}
			ChangeMenu(ViewType.INFORMATION);
		}

		void BugReportBtnBtnAction() {
			if(_isBusy) {
				return;
			}
			if(OnClickReportBtn != null) {
				OnClickReportBtn();
			}
			ChangeMenu(ViewType.BUG_REPORT);
		}

		void PRBtnAction() {
			if(_isBusy) {
				return;
			}
			if(OnClickPRBtn != null) {
				OnClickPRBtn();
			}
			ChangeMenu(ViewType.PR);
		}

		void ChangeMenu(ViewType type) {
			// Exactly one frame shows for a given tab type and the others hide; NONE hides every
			// frame and enables every collider.
			_noticeFrame.gameObject.SetActive((type == ViewType.INFORMATION));
			_noticeBtn.enabledCollider = !(type == ViewType.INFORMATION);
			_bugReportFrame.gameObject.SetActive((type == ViewType.BUG_REPORT));
			_bugReportBtn.enabledCollider = !(type == ViewType.BUG_REPORT);
			_PRFrame.gameObject.SetActive((type == ViewType.PR));
			_PRBtn.enabledCollider = !(type == ViewType.PR);
		}
	}
}
