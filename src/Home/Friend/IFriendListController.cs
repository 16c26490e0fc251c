using System;
using System.Collections.Generic;
using Network;

namespace Home.Friend
{
    /// <summary>
    /// Controller for the friend list's scroll view, cells and detail bar title.
    /// </summary>
    public interface IFriendListController
    {
        /// <summary>
        /// コンテンツリストモジュールセット
        /// </summary>
        void SetModules();

        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        UnityEngine.GameObject GetInstance();

        /// <summary>
        /// リストのドラッグ可能範囲のサイズを設定
        /// </summary>
        void SetDragArea();

        /// <summary>
        /// リアルセルを初期化する
        /// </summary>
        void InitRealCell(Action<TalsaRa.ListRealCellBase> clickHandler, Action<UserCardInfo> longPressThumbHandler);

        /// <summary>
        /// フレンド情報を更新する
        /// </summary>
        /// <param name="friendInfoList">フレンド情報リスト</param>
        void UpdateFriendListInfo(List<IFriendInfo> friendInfoList);

        /// <summary>
        /// フレンドリスト画面のスクロールバーを初期状態に戻す
        /// </summary>
        void ResetScroll();

        /// <summary>
        /// フレンドリスト内のセルを初期化する
        /// </summary>
        void ResetCell();

        /// <summary>
        /// フレンドリストを非表示にする
        /// </summary>
        void HideList();

        /// <summary>
        /// フレンドリストを表示する
        /// </summary>
        UnityEngine.YieldInstruction ShowList();

        /// <summary>
        /// きっかけとなったボタンを押す前の状態のテキストに戻す（例.外せる→並び替え）
        /// </summary>
        void ChangeDetailBarTitle();

        /// <summary>
        /// ChangeDetailBarTitleを登録する
        /// </summary>
        /// <param name="onChangeDetailBarTxtAction">テキスト変更イベント</param>
        void RegistOnChangeDetailBarTitle(Action<string, string> onChangeDetailBarTxtAction);

        /// <summary>
        /// フレンドリスト編成カードリストが画面内にあるかチェック
        /// </summary>
        void CheckLeaderCardRect();

        /// <summary>
        /// インデックスからフレンド情報を取得する
        /// </summary>
        /// <param name="index">スクロールバーのインデックス</param>
        /// <returns>フレンド情報</returns>
        IFriendInfo GetFriendInfoByIndex(int index);
    }
}
