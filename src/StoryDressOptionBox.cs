/*
 * A two-option toggle choosing whether stories use the recommended dress or the character's
 * current dress. The choice is read from local settings on Awake and written back whenever the
 * user switches. A focus frame slides between the options: its starting x is one option's position
 * and the mirrored x is the other's, with the chosen option's text at full alpha and the other at
 * half. ShowFade and HideFade fade the whole box, stopping a fade that is still playing first.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;

/// <summary>
/// 着替えアイコン共通選択ボックス
/// </summary>
public class StoryDressOptionBox : MonoBehaviourExtend
{
	//===================================================================
	// プロパティ
	//===================================================================
    [SerializeField] private DalnomexButtonBase defaultButton;
    [SerializeField] private DalnomexButtonBase nowDressButton;

    [SerializeField] private UILabel defaultText;
    [SerializeField] private UILabel nowDressText;

    [SerializeField] private UIWidget focusFlame;
    private UIWidget toggleBox;
	
    //===================================================================
    // ローカル変数
    //===================================================================
    private bool isNowDress = false;
    /// <summary>
    /// Focus frame x at startup; the recommended option sits here and the current-dress option at
    /// its negation.
    /// </summary>
    private float initialFocusloalPositionX;
    private Sequence fadeSequence;

    private readonly float FOCUS_ANIMATION_DURATION = 0.4f;
	
	//===================================================================
	// 描画メソッド
	//===================================================================
    void Awake()
    {
        // Captured before SetFocusPosition moves the frame, so the mirror calculation uses the
        // design position.
        initialFocusloalPositionX = focusFlame.transform.localPosition.x;
        toggleBox = gameObject.GetComponent<UIWidget>();

        // 「服装を反映」の設定を取ってくる
        LocalSettingData localSettingData = DalnomexDataManager.GetLocalSetting();
        isNowDress = localSettingData.storyIsNowDress;

        // フォーカスを決められた位置に配置させる
        SetFocusPosition();

        // Each button only saves and moves when the choice actually changes, so repeated taps on
        // the selected option do nothing.
        defaultButton.onClick = delegate ()
        {
            // 推奨服装に変更する
            if (isNowDress)
            {
                isNowDress = false;
                SaveData();
                SetFocusPosition();
            }
        };

        nowDressButton.onClick = delegate ()
        {
            // 現在の服装に変更する
            if (!isNowDress)
            {
                isNowDress = true;
                SaveData();
                SetFocusPosition();
            }
        };
    }

    /// <summary>
    /// フォーカスを決められた位置に移動する
    /// </summary>
    public void SetFocusPosition()
    {
        if (isNowDress)
        {
            nowDressText.alpha = 1f;
            defaultText.alpha = 0.5f;
            // Mirrors the start x: a starting x of −100 sends the frame to 100 over 0.4 seconds.
            focusFlame.transform.DOLocalMoveX(-initialFocusloalPositionX, FOCUS_ANIMATION_DURATION).SetEase(Ease.OutQuart);
        }
        else
        {
            nowDressText.alpha = 0.5f;
            defaultText.alpha = 1f;
            focusFlame.transform.DOLocalMoveX(initialFocusloalPositionX, FOCUS_ANIMATION_DURATION).SetEase(Ease.OutQuart);
        }
    }

    /// <summary>
    /// ローカルでのセーブ処理
    /// </summary>
    public void SaveData()
    {
        LocalSettingData localSettingData = DalnomexDataManager.GetLocalSetting();
        localSettingData.storyIsNowDress = isNowDress;
        // Persists the whole local settings object after updating the single flag.
        DalnomexDataManager.SaveLocalSetting();
    }

    /// <summary>
    /// フェードインする
    /// </summary>
    public void ShowFade()
    {
        // Stops a fade still in progress so two fades on the same widget do not run at once.
        if (fadeSequence != null && fadeSequence.IsPlaying())
        {
            fadeSequence.Kill();
        }
        fadeSequence = DalnomexCommonAnimation.CommonTransition.FadeIn(toggleBox).Play();
    }

    /// <summary>
    /// フェードアウトする
    /// </summary>
    public void HideFade()
    {
        if (fadeSequence != null && fadeSequence.IsPlaying())
        {
            fadeSequence.Kill();
        }
        fadeSequence = DalnomexCommonAnimation.CommonTransition.FadeOut(toggleBox).Play();
    }
}
