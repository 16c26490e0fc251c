/*
 * Builds the body of a ban or warning notice from a prefab and fills its labels from the BanInfo
 * carried by a connection error. A ban shows its period when it has an end time and hides the date
 * area when it has none. A warning fills the period labels but hides them and the date area. Unix
 * times are converted to JST and formatted with localized date and time patterns.
 */
using UnityEngine;
using CAB;
using TalsaRa;
using Network;

public class BanContent : TalsaRa.MonoBehaviourExtend {

	private static readonly string _PREFAB_PATH = "Prefabs/Window/Ban/BanContent";

	[SerializeField]
	private UILabel _banMessageLbl;			// Banメッセージ

	[SerializeField]
	private UIWidget _dateAreaWedget;		// 時間表示エリア

	[SerializeField]
	private UILabel _banInquiryLbl;			// Ban問い合わせ

	[SerializeField]
	private UILabel _termTitleLbl;			// 期間表示タイトル

	[SerializeField]
	private UILabel _termTimeLbl;			// 期間表示

	/// <summary>
    /// Banコンテント生成
    /// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static BanContent Create(GameObject parent, DalnomexConnectionError.BanInfo info)
	{
        var content = UnityEngine.Object.Instantiate (
			Resources.Load<BanContent>(_PREFAB_PATH)
		) as BanContent;
        
		// Parented under the given object and given its layer before the labels are filled.
		content.AddChildWithLocalTransform(content.gameObject, parent);
        content.SetLayer(parent.layer);

		content._Initialize(info);

		return content;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void _Initialize(DalnomexConnectionError.BanInfo info)
	{
		_UpdateContent(info);
	}

	/// <summary>
	/// コンテンツ更新
	/// </summary>
	private void _UpdateContent(DalnomexConnectionError.BanInfo info)
	{
		// The message text is set before the layout is chosen, so bans and warnings both show it.
		_banMessageLbl.text = info.message;

		// IsBan chooses the ban layout; otherwise the warning layout is used.
		if (info == null || info.IsBan)
		{
			_UpdateBanContent(info);
		}
		else
		{
			_UpdateWarnContent(info);
		}
	}

	private void _UpdateWarnContent(DalnomexConnectionError.BanInfo info)
	{
		_banInquiryLbl.text = Localize.Get ("ban.inquiry.message");				// 詳細はお問い合わせからご確認ください。
		_termTitleLbl.text = Localize.Get ("ban.term_content.title");			// 通知内容
		_termTimeLbl.text = _ConvertDateFormatToString(info.start, info.end);	// 期間指定

		// The period text is still computed but hidden along with the date area, whose bottom
		// anchor is then set to 50.
		_termTitleLbl.gameObject.SetActive(false);
		_termTimeLbl.gameObject.SetActive(false);
		_dateAreaWedget.gameObject.SetActive(false);

		_dateAreaWedget.bottomAnchor.absolute = 50;
	}

	private void _UpdateBanContent(DalnomexConnectionError.BanInfo info)
	{
		_banInquiryLbl.text = Localize.Get ("ban.inquiry.message");				// 詳細はお問い合わせからご確認ください。

		// An end of 0 is treated as having no period: the date area is hidden and its bottom
		// anchor set to 50, as for a warning.
		if (info.end == 0)
		{
			_dateAreaWedget.gameObject.SetActive(false);

			_dateAreaWedget.bottomAnchor.absolute = 50;
		}
		else
		{
			// Otherwise the date area keeps the visibility it has in the prefab, and the labels
			// show the start and end.
			_termTitleLbl.text = Localize.Get ("ban.term_content.title");			// 通知内容
			_termTimeLbl.text = _ConvertDateFormatToString (info.start, info.end);	// 期間指定
		}
	}

    /// <summary>
    /// UnixTimeを日時フォーマットに変換する
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    private string _ConvertDateFormatToString(ulong start, ulong end)
    {
        string startDateStr = string.Empty;
        string startTimeStr = string.Empty;
        string endDateStr = string.Empty;
        string endTimeStr = string.Empty;

        // A bound of 0 is left as empty strings, so the template receives blanks for that side.
        // For example, a start of 0 with a non-zero end fills only the third and fourth arguments.
        if (0 < start)
        {
            // Unixタイム => 日時フォーマットに変換
            var startDateTime = TimeUtility.ConvertUnixToJST(start);
            startDateStr = TimeUtility.ChangeDateTimeToString(Localize.Get("ban.date.format"), startDateTime);
            startTimeStr = TimeUtility.ChangeDateTimeToString(Localize.Get("ban.time.format"), startDateTime);
        }

        if (0 < end)
        {
            // Unixタイム => 日時フォーマットに変換
            var endDateTime = TimeUtility.ConvertUnixToJST(end);
            endDateStr = TimeUtility.ChangeDateTimeToString(Localize.Get("ban.date.format"), endDateTime);
            endTimeStr = TimeUtility.ChangeDateTimeToString(Localize.Get("ban.time.format"), endDateTime);
        }

        // Arguments reach the template in the order start date, start time, end date, end time.
        return Localize.Get("ban.term_content.term", startDateStr, startTimeStr, endDateStr, endTimeStr);
    }
}
