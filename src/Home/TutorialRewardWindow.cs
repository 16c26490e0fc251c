/*
 * TutorialRewardContent fills itself in Start with a medium quartz thumbnail at depth 6 and a
 * label showing the tutorial reward amount. TutorialRewardWindow shows it in a medium popup
 * without the corner close button, with one close button. IsClosed is true before Open and again
 * once _window compares equal to null.
 */
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class TutorialRewardContent : MonoBehaviourExtend
	{
		[SerializeField] private GameObject _icon;
		[SerializeField] private UILabel _textLabel;
		
		private void Start()
		{
			var thumb = DalnomexThumbnailController.Create(_icon, DalnomexThumbnailController.ThumbSize.SIZE_M);
			thumb.UpdateQuartz();
			thumb.SetDepth(6);
			_textLabel.text = Localize.Get("tutorial.window.reward.contents.value", GameDefine.TUTORIAL_REWARD_QUARTZ);
		}
	}

	/// <summary>
	/// 初回起動報酬を表示するウィンドウ
	/// </summary>
	public class TutorialRewardWindow : MonoBehaviourExtend
	{
		[SerializeField] private TutorialRewardContent _contentPrefab;

		private DalnomexCommonWindowBase _window;
		public bool IsClosed
		{
			get
			{
				return _window == null;
			}
		}

		public void Open(GameObject parent)
		{
			_window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			_window.isShowCloseButton = false;

			_window
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetTitle(Localize.Get("tutorial.window.reward.title"))
				.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, _window.Close);

			// The content fills itself in Start, which Unity runs later rather than inside
			// Instantiate.
			var content = Instantiate(_contentPrefab);

			_window.AddContents(content.gameObject);
			_window.Open();
		}
	}
}
