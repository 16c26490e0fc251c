/*
 * Create builds a small titled window, and a separate SetContent call fills in the message.
 * SetContent returns the window so the calls can be chained.
 */
using UnityEngine;

namespace Home.EndContent
{
	/// <summary>
	/// ミッションを進めるために別の画面へ移動するかを確認するウィンドウ. ボタンは呼び出し側が付ける.
	/// </summary>
	public class EndContentMissionMoveWindow : DalnomexCommonWindowBase
	{
		public static EndContentMissionMoveWindow Create(GameObject parent)
		{
			var window = Create<EndContentMissionMoveWindow>(parent);
			window.SetWindowSize<EndContentMissionMoveWindow>(WindowSize.SIZE_S)
				.SetTitle<EndContentMissionMoveWindow>(Localize.Get("ec.map.popup.move.title"));
			return window;
		}

		/// <summary>
		/// 移動して進めるミッションを示す
		/// </summary>
		public EndContentMissionMoveWindow SetContent(Network.EndContentMissionInfo missionInfo)
		{
			SetMessage<EndContentMissionMoveWindow>(Localize.Get("ec.map.popup.move.message", missionInfo.name));
			return this;
		}
	}
}
