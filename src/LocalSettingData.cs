using System;

/// <summary>
/// ローカル設定の保存データ
/// Settings kept on the device between runs (options, battle preferences, last choices).
/// A new one holds the defaults; DalnomexDataManager stamps version and quality on it.
/// </summary>
[Serializable]
public class LocalSettingData
{
    //** 保存したアプリのバージョン */
    public string version = string.Empty;

    //** 画質 */
    public int quality;
    //** 省エネモード */
    public bool enableEcoMode = false;
    //** 画面エフェクト */
    public bool enableImageEffect = true;

    //** 音量 */
    public float bgmVolume = 1f;
    public float seVolume = 1f;
    public float voiceVolume = 1f;

    //** バトル */
    public int gameSpeed = 1;
    public bool gameAuto = false;
    public bool gameAutoTower = false;
    public bool gameAutoKeep = false;
    public bool enableAttackEffect = true;
    public bool enableMetamorphoseScene = true;
    public bool battleEndVibration = true;

    //** 通知 */
    public bool enableFullStaminaNoti = true;
    public bool enableFullBPNoti = true;

    //** ストーリーで着替え後のモデルを使う */
    public bool storyIsNowDress = false;

    //** カード一覧を最後に見た時刻 */
    public ulong lastAccessCardList = 0uL;

    //** アビリティ */
    public string abilityLastSelectCharacterId = string.Empty;
    public bool abilityRecommendPriority = false;
    public bool abilityRecommendTarget = false;
}
