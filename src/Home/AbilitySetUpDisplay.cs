/*
 * Drives the ability set-up list for a character. A cell is marked for deletion when its main
 * effect type differs from _param.SelectedParameter, and it is flagged with a weapon bonus when
 * its weponType matches the character's weapon type. Tapping a cell opens the management window.
 * The luna display is refreshed on enable and after every connection through
 * OnConnectionEndAction.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home
{
	public class AbilitySetUpDisplay : AbilityListDisplayBase
	{
		[SerializeField]
		private AbilitySetUpView _abilitySetUpView;

		protected override AbilityListViewBase ListView { get { return _abilitySetUpView; } }

		protected override HomeSceneManager.DisplayState DisplayState {
			get { return HomeSceneManager.DisplayState.ABILITY_SETUP; }
		}

		public override void OnStart()
		{
			RegisterScene (HomeSceneManager.DisplayState.ABILITY_SETUP);
			SetActive(false);
		}

		protected override IEnumerator OnHomeEnableStartCoroutine() {
            //変更するセルのパラメータをクロージャーで作りたい
			_changeCellParameterAction = cell => {
                //置き換え不能属性
				if(cell.abilityInfo.mainEffect.effectType != _param.SelectedParameter) {
					cell.IsDelete = true;
				}
                //武器ボーナスがかかっている
                Network.CharacterInfo info = DalnomexDataManager.GetMaster().GetCharacterInfo(_param.UserCharacterInfo.characterId);
				// The master character info is looked up from _param.UserCharacterInfo.characterId
				// each time a cell is adjusted.
				if(info.weaponType == cell.abilityInfo.weponType) {
					cell.HasWeaponBonus = true;
				}
            };

			InitSortParam();
			SetVirtualCell();

			//ボタンを画面に登録する
			_abilitySetUpView.SetOrderButton(OrderButtonAction);
			_abilitySetUpView.SetSortButton(SortButtonAction);
			// The click handler is wired only when there is at least one cell.
			if (_inputCells != null && _inputCells.Count > 0) {
				_abilitySetUpView.SetCellClickAction(CellClickAction);
				yield return 0;
			}

			//DictionaryをListに入れてから初期化
			_abilitySetUpView.InitView(_inputCells, _sortParam);
            //通信終了時に所持ルナ数を更新する
            OnConnectionEndAction = SetLuna;	
            // Called once directly, because the connection-end callback only covers later updates.
            SetLuna();

			//戻るボタン
			manager.ui.backButton.ClickOverrideAction = () => {
				manager.SwitchDisplayBlack (HomeSceneManager.DisplayState.ABILITY_TOP, Parameter.parameter, null, false);
			};

			yield return 0;
		}

		protected override void OnHomeEnableComplete() {
			//パラメータがnullの場合はエラーダイアログを出す
			if (_param == null) {
				//エラー表示
				_abilitySetUpView.SetActive(false);
				StartCoroutine (ErrorCorutine (Localize.Get ("ability.error.title"), Localize.Get ("ability.error.parameter")));
			}
		}

		private void CellClickAction(AbilityListVirtualCell cell) {
			CreateManagementWindow (cell.abilityInfo, cell.IsSet, cell.IsLevelMax);
		}
		/// <summary>
		/// 所持ルナの制御
		/// </summary>
		private void SetLuna()
		{
			_abilitySetUpView.SetLuna (DalnomexDataManager.GetUser().luna);
		}
	}
}
