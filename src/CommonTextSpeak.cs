/*
 * Splits tag-marked text into speech blocks and hands them out in order. The constructor calls
 * ParseBlock until no text remains; each call stores one TextSpeakData, ending at a wait, end,
 * next or stay tag, and returns the rest. GetNextSpeakData walks that list, and GetTextList turns
 * one block's text into growing prefixes.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 共通表示：タグ付きテキスト
/// </summary>
public class CommonTextSpeak
{
	/// <summary>現在のインデックス位置</summary>
	private int _index = 0;

	/// <summary>すべてのデータ</summary>
	private List<TextSpeakData> _data = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CommonTextSpeak(string srcText)
	{
		_data = new List<TextSpeakData>();
		string currentText = srcText;
		do
		{
			// An empty source adds no block; a null one throws at the Length check inside
			// ParseBlock.
			currentText = ParseBlock(currentText);
		}
		while (currentText.Length != 0);
	}

	/// <summary>
	/// 次の SpeakData を取得します。
	/// </summary>
	public TextSpeakData GetNextSpeakData()
	{
		if (_index < _data.Count)
		{
			// Each block is returned once, in parse order; the cursor never rewinds.
			return _data[_index++];
		}
		
		return null;
	}

	/// <summary>
	/// 文字列をパースします。
	/// </summary>
	private string ParseBlock(string currentText)
	{
		StringBuilder sb = new StringBuilder();
		// A new object per block, so voice and tone tags last only until the next terminating tag.
		TextSpeakData data = new TextSpeakData();

		while (currentText.Length != 0)
		{
			// タグ以前はしゃべらせる文字列にのせる
			var tagStartIndex = currentText.IndexOf("<");
			if (tagStartIndex >= 0)
			{
				sb.Append(currentText.Substring(0, tagStartIndex));

				// タグ部分を切り出して
				var frontChunk = "";
				// The search runs from the start of the text, so a > before the first < leaves
				// frontChunk empty. The break below then drops this block and all remaining text.
				var tagEndIndex = currentText.IndexOf(">");
				if (tagEndIndex > tagStartIndex)
				{
					frontChunk = currentText.Substring(tagStartIndex, tagEndIndex - tagStartIndex + 1);
				}
				if (string.IsNullOrEmpty(frontChunk) )
				{
					UnityEngine.Debug.LogError("Tag parse error");
					break;
				}

				// それ以降は流さない
				if (frontChunk.Contains("wait") )
				{
					// Terminating tags match by substring, checked as wait, end, next, stay; the
					// first match closes the block with the text gathered so far.
					data.SpeakText = sb.ToString();
					data.EndTag = TextSpeakData.EndTagType.WAIT;
					_data.Add(data);
					return currentText.Substring(tagEndIndex + 1);
				}
				if (frontChunk.Contains("end") )
				{
					data.SpeakText = sb.ToString();
					data.EndTag = TextSpeakData.EndTagType.END;
					_data.Add(data);
					return currentText.Substring(tagEndIndex + 1);
				}
				if (frontChunk.Contains("next") )
				{
					data.SpeakText = sb.ToString();
					data.EndTag = TextSpeakData.EndTagType.NEXT;
					_data.Add(data);
					return currentText.Substring(tagEndIndex + 1);
				}
				if (frontChunk.Contains("stay") )
				{
					data.SpeakText = sb.ToString();
					data.EndTag = TextSpeakData.EndTagType.STAY;
					_data.Add(data);
					return currentText.Substring(tagEndIndex + 1);
				}
				
				// 改行
				if (frontChunk.Contains("br") )
				{
					sb.Append("\n");
				}

				// 口調変更
				else if (frontChunk.Contains("dalnomex=") )
				{
					// 開始条件
					string num = frontChunk.Substring(6, frontChunk.Length - 7);
					// The value is taken by fixed offsets, so "<dalnomex=1>" gives "1"; any other
					// spelling or spacing leaves the tone unchanged.
					if (num == "0")
					{
						data.DalnomexTag = TextSpeakData.StartTagType.DALNOMEX_NOMAL;
					}
					else if (num == "1")
					{
						data.DalnomexTag = TextSpeakData.StartTagType.DALNOMEX_SMILE;
					}
					else if (num == "2")
					{
						data.DalnomexTag = TextSpeakData.StartTagType.DALNOMEX_ANNOTATION;
					}
					else if (num == "3")
					{
						data.DalnomexTag = TextSpeakData.StartTagType.DALNOMEX_NONE;
					}
				}
				// 音声
				else if (frontChunk.Contains("voice=") )
				{
					// Fixed offsets strip the brackets and key: "<voice=abc>" stores "abc".
					data.VoiceId = frontChunk.Substring(7, frontChunk.Length - 8);
				}

				// Tags that match nothing are removed without output.
				currentText = currentText.Substring(tagEndIndex + 1);
				if (currentText.Length == 0)
				{
					// A tag at the very end leaves no terminator, so EndTag keeps its default,
					// END.
					data.SpeakText = sb.ToString();
					_data.Add(data);
				}
			}
			else
			{
				// Example: "Hi<br>there<wait>Bye" gives "Hi\nthere" with WAIT, then "Bye" with
				// END.
				data.SpeakText = sb.ToString() + currentText;
				_data.Add(data);
				currentText = string.Empty;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// しゃべらせるデータ構造を表すクラス
	/// </summary>
	public class TextSpeakData
	{
		/// <summary>
		/// しゃべらせる文字列
		/// </summary>
		public string SpeakText { get; set; }

		/// <summary>
		/// 使用したい音声のID
		/// </summary>
		public string VoiceId { get; set; }

		/// <summary>
		/// しゃべらせる 口調
		/// </summary>
		public StartTagType DalnomexTag { get; set; }

		/// <summary>
		/// 終了タグ
		/// </summary>
		public EndTagType EndTag { get; set; }

		/// <summary>
		/// しゃべらせる文字列リストを取得します
		/// </summary>
		public List<string> GetTextList()
		{
			List<string> result = new List<string>();
			// Each entry is SpeakText cut one character longer, wrapped in the fixed opening
			// markup and "[-]"; empty text gives no entries.
			for (int index = 1; index <= SpeakText.Length; )
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("[6d858d]");
				stringBuilder.Append(SpeakText.Substring(0, index));
				// A prefix ending in [ takes the whole bracket group plus one more character at
				// once, so "a[ff]bc" yields "a", "a[ff]b", "a[ff]bc".
				if (stringBuilder.ToString().EndsWith("["))
				{
					int Index = SpeakText.IndexOf("]", index + 1);
					if (Index > 0)
					{
						// When ] is the last character nothing follows it, so one character less
						// is taken.
						int length = Index >= SpeakText.Length - 1 ? Index - index + 1 : Index - index + 2;
						stringBuilder.Append(SpeakText.Substring(index, length));
						// The next prefix ends two characters past ].
						index = Index + 3;
					}
					else
					{
						// An unclosed [ is typed as a plain character.
						++index;
					}
				}
				else
				{
					++index;
				}
				stringBuilder.Append("[-]");
				result.Add(stringBuilder.ToString());
			}
			return result;
		}

		/// <summary>
		/// 終了タグの種類
		/// </summary>
		public enum EndTagType
		{
			// 終了する
			END,

			// 次に持ち越す
			NEXT,

			// 待たせる
			WAIT,
			
			// クリックまで待たせる
			STAY,
		}

		/// <summary>
		/// 開始タグの種類
		/// </summary>
		public enum StartTagType
		{
			// 口調：通常
			DALNOMEX_NOMAL,
			// 口調：笑顔
			DALNOMEX_SMILE,
			// 口調：補足
			DALNOMEX_ANNOTATION,
			// 口調：なし
			DALNOMEX_NONE,
		}
	}
}
