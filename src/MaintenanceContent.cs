/*
 * Fills the maintenance window's body from the maintenance info. Missing or emergency info shows a
 * single restyled message stretched over the area. Scheduled maintenance shows four localized
 * lines, with the start and end time on the third. Create instantiates and parents the prefab,
 * then _Initialize picks the layout, and _ConvertDateFormatToString turns the Unix times into
 * localized date, weekday and time pieces. It then chooses between an open-ended message and a
 * start-to-end message.
 */
using UnityEngine;
using TalsaRa;

public class MaintenanceContent : MonoBehaviourExtend
{
    [SerializeField] private UILabel _message1Lbl;
    [SerializeField] private GameObject _dateAreaGo;
    [SerializeField] private UILabel _message2Lbl;
    [SerializeField] private UILabel _message3Lbl;
    [SerializeField] private UILabel _message4Lbl;

    private static readonly string _PREFAB_PATH = "Prefabs/Window/Maintenance/MaintenanceContent";

    /// <summary>
    /// メンテナンスウィンドウ用コンテンツを作成する.
    /// </summary>
    /// <param name="parent">親object.</param>
    /// <param name="info">メンテナンス情報.</param>
    /// <returns>メンテナンスウィンドウ用コンテンツ.</returns>
    public static MaintenanceContent Create(GameObject parent, Network.DalnomexConnectionError.MaintenanceInfo info)
    {
        MaintenanceContent moveSthenic = Instantiate(Resources.Load<MaintenanceContent>(_PREFAB_PATH));
        moveSthenic.AddChildWithLocalTransform(moveSthenic.gameObject, parent);
        moveSthenic.SetLayer(parent.layer);

        moveSthenic._Initialize(info);

        return moveSthenic;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void _Initialize(Network.DalnomexConnectionError.MaintenanceInfo info)
    {
        _UpdateContent(info);
    }

    /// <summary>
    /// コンテンツ更新.
    /// </summary>
    private void _UpdateContent(Network.DalnomexConnectionError.MaintenanceInfo info)
    {
        // A null info goes to the emergency path, which sets labels and never reads info.
        if (info == null || info.IsEmergency)
        {
            _UpdateEmergencyMaintenanceContent(info);
        }
        else
        {
            _UpdateNormalMaintenanceContent(info);
        }
    }

    /// <summary>
    /// 緊急メンテナンス時のコンテンツの更新.
    /// </summary>
    private void _UpdateEmergencyMaintenanceContent(Network.DalnomexConnectionError.MaintenanceInfo info)
    {
        _message1Lbl.text = Localize.Get("maintenance.emergency.message1");

        // Restyles message1 and anchors it from 0 to 1 on every side of its parent, while the
        // other labels and the date area are hidden. Only this path changes them, so the normal
        // path keeps the prefab's layout.
        _message1Lbl.color = Color.white;
        _message1Lbl.fontSize = 23;
        _message1Lbl.spacingX = 1;
        _message1Lbl.leftAnchor.Set(0.0f, 0);
        _message1Lbl.rightAnchor.Set(1.0f, 0);
        _message1Lbl.bottomAnchor.Set(0.0f, 0);
        _message1Lbl.topAnchor.Set(1.0f, 0);

        _message2Lbl.gameObject.SetActive(false);
        _message3Lbl.gameObject.SetActive(false);
        _message4Lbl.gameObject.SetActive(false);
        _dateAreaGo.SetActive(false);
    }

    /// <summary>
    /// 通常メンテナンス時のコンテンツの更新.
    /// </summary>
    private void _UpdateNormalMaintenanceContent(Network.DalnomexConnectionError.MaintenanceInfo info)
    {
        _message1Lbl.text = Localize.Get("maintenance.normal.message1");
        _message2Lbl.text = Localize.Get("maintenance.normal.message2");
        // info is non-null here because _UpdateContent sends null to the emergency path.
        _message3Lbl.text = this._ConvertDateFormatToString(info.start, info.end);
        _message4Lbl.text = Localize.Get("maintenance.normal.message4");
    }

    /// <summary>
    /// 日時情報から表示用文字列に変換.
    /// </summary>
    /// <param name="start">開始日時(Unixtime).</param>
    /// <param name="end">終了日時(Unixtime).</param>
    /// <returns>表示用文字列に変換した日時情報.</returns>
    private string _ConvertDateFormatToString(ulong start, ulong end)
    {
        // eg) “○月○日(○○曜日)○時○分から、○月○日(○○曜日)○時○分 まで”

        string startDateStr = string.Empty;
        // Each piece starts empty, so a zero start still leaves valid format arguments.
        string startDayStr = string.Empty;
        string startTimeStr = string.Empty;
        string endDateStr = string.Empty;
        string endDayStr = string.Empty;
        string endTimeStr = string.Empty;

        // 開始日時
        if (start > 0)
        {
            // A zero start skips this block, leaving the three start pieces empty.
            System.DateTime startDate = TimeUtility.ConvertUnixToJST(start);
            string startDayEn = startDate.DayOfWeek.ToString();

            startDateStr = TimeUtility.ChangeDateTimeToString(Localize.Get("maintenance.normal.start.date.format"), startDate);
            // For example, Saturday becomes the key system.day.saturday.
            startDayStr = Localize.Get("system.day." + char.ToLower(startDayEn[0]) + startDayEn.Substring(1));       // 曜日部分を小文字に置き換えて元の文字列と一致させて辞書を引く                
            startTimeStr = TimeUtility.ChangeDateTimeToString(Localize.Get("maintenance.time.format"), startDate);
        }

        // 終了日時
        if (end > 0)
        {
            // When end is zero, the else branch returns early with the undecided message, using
            // only the start pieces.
            System.DateTime endDate = TimeUtility.ConvertUnixToJST(end);
            string endDayEn = endDate.DayOfWeek.ToString();

            endDateStr = TimeUtility.ChangeDateTimeToString(Localize.Get("maintenance.normal.end.date.format"), endDate);
            endDayStr = Localize.Get("system.day." + char.ToLower(endDayEn[0]) + endDayEn.Substring(1));       // 曜日部分を小文字に置き換えて元の文字列と一致させて辞書を引く
            endTimeStr = TimeUtility.ChangeDateTimeToString(Localize.Get("maintenance.time.format"), endDate);
        }
        else
        {
            // 終了時間が決まっていない場合
            return Localize.Get("maintenance.normal.undecided.date", startDateStr, startDayStr, startTimeStr);
        }

        
        // Reached only when end is set. The six pieces fill the full message in start then end
        // order.
        return Localize.Get("maintenance.normal.message3", startDateStr, startDayStr, startTimeStr, endDateStr, endDayStr, endTimeStr);
    }
}
