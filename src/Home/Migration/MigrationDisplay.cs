/*
 * Home display for the migration screen. OnStart registers it under the MIGRATION state and hides
 * it. When the home screen shows it, the start coroutine hides the shared back button and
 * initializes the container, which hides the list cells. The complete event then plays the list's
 * appear animation and binds the Android back key. This order matters: Initialize has to hide the
 * cells before AppearListAnimation shows them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home.Migration
{
	public class MigrationDisplay : HomeDisplayBase
	{
		[SerializeField]
		MigrationContainer _container;
		/// <summary>
		/// スタートメソッド
		/// </summary>
		public override void OnStart()
		{
			RegisterScene(HomeSceneManager.DisplayState.MIGRATION);
			SetActive(false);
		}

		/// <summary>
		/// Home画面表示時、OnEnableの直後に1度だけ実行するコルーチン（定義しなかった場合は何も行われない）
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator OnHomeEnableStartCoroutine()
		{
			_Initialize();

			yield break;
		}

		/// <summary>
		/// Home画面表示時、OnHomeEnableStartCoroutineが完了した後に1度だけ実行しますイベント（定義しなかった場合は何も行われない）
		/// </summary>
		protected override void OnHomeEnableComplete()
		{
			// This runs after OnHomeEnableStartCoroutine, so the cells hidden by _Initialize are
			// the ones that get revealed.
			_AppearListAnimation();

			// バックボタン設定
			// ほかのスクリプトの Awake が終わっていることが前提なので、OnHomeEnableComplete に記述
			DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);

		}

		/// <summary>
		/// Home画面が非表示になった時に1度だけ実行するイベント（定義しなかった場合は何も行われない）
		/// </summary>
		protected override void OnHomeDisableComplete()
		{
		}

		/// <summary>
		/// 自身の表示領域内を初期化する
		/// </summary>
		private void _Initialize()
		{
			_InitializeDisplaySetting();

			// The container stores this handler for a later change to the title scene.
			_container.Initialize(
				onSceneChangeHandler: _ChangeSceneToTitle
			);
		}

		/// <summary>
		/// Home画面共通レイアウトオブジェクトの設定を初期化する
		/// </summary>
		private void _InitializeDisplaySetting()
		{
			// 戻るボタン非活性化
			manager.ui.backButton.SetActive(false);
		}

		/// <summary>
		/// リスト部分をアニメーション付きで出現させる
		/// </summary>
		private void _AppearListAnimation()
		{
			_container.AppearListAnimation();
		}

		/// <summary>
		/// タイトルシーンに移るメソッド
		/// </summary>
		private void _ChangeSceneToTitle()
		{
			// ChangeScene is a coroutine, so it runs on this behaviour through StartCoroutine.
			StartCoroutine(manager.ChangeScene(ProjectScene.TitleScene));
		}
	}
}
