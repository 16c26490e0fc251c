using DG.Tweening;
using System;
using System.Collections;

namespace Home.BattleSetting
{
    /// <summary>
    /// バトル導線セッティングコンテンツクラス
    /// </summary>
    public interface IBattleSettingContent
    {
        /// <summary>
        /// 自身の状態
        /// </summary>
        SelectState selectState { get; }

        /// <summary>
        /// 共通メニューオブジェクトを表示するかどうか
        /// </summary>
        bool enableCommonMenu { get; }

        /// <summary>
        /// 戻るボタンオブジェクトを有効にするかどうか
        /// </summary>
        bool enableBackButton { get; }

        /// <summary>
        /// 戻るボタンイベントアクション
        /// </summary>
        Action OnClickBackButton { get; }

        /// <summary>
        /// タイトル文字列
        /// </summary>
        string commonTitle { get; }


        /// <summary>
        /// ヘルプ文字列
        /// </summary>
        string commonHelp { get; }

        /// <summary>
        /// 初期化処理（画面レイアウト・セル移動・セルコンポーネント初期化）
        /// </summary>
        /// <returns>処理用コルーチン</returns>
        IEnumerator SetupStart();

        /// <summary>
        /// 初期化処理後の終了処理用
        /// </summary>
        void SetupComplete();

        /// <summary>
        /// 終了処理の開始処理
        /// </summary>
        void EndTaskStart();

        /// <summary>
        /// 終了処理の終了処理
        /// </summary>
        void EndTaskComplete();

        /// <summary>
        /// コンテンツ表示アニメーション用Sequenceを取得
        /// </summary>
        Sequence GetContentShowSequence();

        /// <summary>
        /// コンテンツパネル
        /// </summary>
        UIPanel panel { get; }

        /// <summary>
        /// 現在の機能を利用中かどうか
        /// </summary>
        bool busy { get; }

        /// <summary>
        /// 現在の機能がロックされているかどうか
        /// </summary>
        bool locked { get; }


        /// <summary>
        /// 機能のコンテンツ移動処理
        /// </summary>
        /// <param name="center">画面中央へ移動させるかどうか</param>
        void MoveContent(bool center);

        /// <summary>
        /// 機能のコンテンツロック処理
        /// </summary>
        /// <param name="locked">ロック処理のON/OFF</param>
        void SetContentLock(bool locked);

        /// <summary>
        /// 起動時のAction定義処理
        /// </summary>
        Action OnStartAction { get; }
    }
}
