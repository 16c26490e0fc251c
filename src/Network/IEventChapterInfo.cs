namespace Network
{
	/// <summary>
	/// イベントチャプター情報インターフェース
	/// </summary>
	public interface IEventChapterInfo
	{
	}
}
