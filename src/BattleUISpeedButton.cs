/*
 * A speed button that cycles the battle speed. Speeds are numbered from 1: speed n enables only
 * sprite n-1 and shows the label xn. A click reads the current speedIndex, advances it and wraps
 * back to 1 after the last sprite. It then saves the new value to the local setting when one
 * exists, redraws the button and asks BattleManager to refresh the speed.
 */
using UnityEngine;

/// <summary>バトル中倍速ボタン</summary>
public class BattleUISpeedButton : DalnomexButtonBase
{
    [SerializeField] private UISprite[] _speedSprites;      // 倍速アイコンリスト
    [SerializeField] private UILabel _speedLabel;           // 倍速数表示ラベル

    /// <summary>初期化</summary>
    public void Initialize()
    {
        UpdateButton();
    }

    /// <summary>UI更新</summary>
    /// <description>
    /// 現在倍速設定を元にUIを更新する。
    /// 外部通知等を受けて再度更新したい場合に使用できる。
    /// </description>
    public void UpdateButton()
    {
        UpdateButton(TalsaRa.MonoBehaviourExtendSingleton<Game.BattleManager>.Instance.speedIndex);
    }

    /// <summary>UI更新</summary>
    /// <description>
    /// 外部から現在の倍速を指定してUIを更新する。
    /// 主に引数をつけないUpdateButtonで代替し、
    /// バトルスピード変更時にPlayerPref反映前の表示制御に使用する。
    /// </description>
    public void UpdateButton(int currentSpeed)
    {
        // For example, speed 2 enables only sprite index 1. A speed of 0, or one above the sprite
        // count, leaves every sprite disabled.
        var nextCurrentSpeed = currentSpeed - 1;
        for (var i = 0; i < _speedSprites.Length; i++)
        {
            _speedSprites[i].enabled = i == nextCurrentSpeed;
        }
        _speedLabel.text = string.Format("x{0}", currentSpeed);
    }

    /// <summary>ボタン押下処理</summary>
    protected override void OnClickPreTask()
    {
        base.OnClickPreTask();

        // 倍速 切り替え(現在実装倍速数を上限とする)
        var nextCurrentSpeed = TalsaRa.MonoBehaviourExtendSingleton<Game.BattleManager>.Instance.speedIndex;
        // With three sprites, the sequence is 1 to 2, 2 to 3, and 3 resets to 0 and becomes 1. A
        // value above the count also resets.
        if (nextCurrentSpeed >= _speedSprites.Length)
        {
            nextCurrentSpeed = 0;
        }
        nextCurrentSpeed++;

        // 設定保存
        if (DalnomexDataManager.GetLocalSetting() != null)
        {
            // Without a local setting nothing is saved, but the button is still redrawn and the
            // battle speed is still refreshed.
            DalnomexDataManager.GetLocalSetting().gameSpeed = nextCurrentSpeed;
            DalnomexDataManager.SaveLocalSetting();
        }

        // UI更新
        UpdateButton(nextCurrentSpeed);

        // バトルスピードを更新
        TalsaRa.MonoBehaviourExtendSingleton<Game.BattleManager>.Instance.RefreshBattleSpeed();
    }
}
