namespace Home.Training
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Training選択リスト
	/// </summary>
	public class TempSelectCharacterList
	{
		#region Field
		/// <summary>裏で保持するリスト</summary>
		private List<TempSelectCharacter> _list;

		/// <summary>最大数</summary>
		private int _max;

		#endregion Field

		/// <summary>
		/// max is the number of free slots left, computed by the caller as 3 minus the running
		/// members.
		/// </summary>
		public TempSelectCharacterList(int max)
		{
			_list = new List<TempSelectCharacter>();
			_max = max;
		}
	   
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// 追加サブ
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="trainingId"></param>
		/// <returns></returns>
		public bool Add(string characterId, string trainingId)
		{
			// Returns false once the list holds max entries.
			if (_list.Count == _max)
			{
				return false;
			}

			// A character is rejected when an existing entry has the same ID, so each character
			// is listed at most once.
			if (_list.Exists(
					temp => temp.characterId == characterId)
				)
			{
				return false;
			}

			_list.Add(new TempSelectCharacter(characterId, trainingId));

			return true;
		}

		/// <summary>
		/// 消去し選択解除
		/// </summary>
		/// <param name="characterId"></param>
		public void Release(string characterId)
		{
			// Removes every entry whose ID equals characterId, and does nothing when none match.
			_list.RemoveAll(x => x.characterId == characterId);
		}

		/// <summary>
		/// TrainingIdを変更
		/// </summary>
		/// <param name="characterId"></param>
		/// <param name="trainingId"></param>
		public void Change(string characterId, string trainingId)
		{
			// Updates the first matching entry in place. An unknown ID is ignored.
			var temp = _list.Find(x => x.characterId == characterId);
			if (temp != null)
			{
				temp.trainingId = trainingId;
			}
		}

		/// <summary>
		/// リクエストを行うために保持しているレベルのリストを返す
		/// </summary>
		/// <param name="frameIds"></param>
		/// <returns></returns>
		public List<TrainingFrameInfo> GetRequestParam(List<string> frameIds)
		{
			List<TrainingFrameInfo> frames = new List<TrainingFrameInfo>();

			// Picks and frame IDs are paired by index, and the shorter list limits the count. For
			// example, 2 picks with IDs {1,3} give frames 1 and 3, while 3 picks with {1} give
			// only one frame.
			for (int i = 0; i < frameIds.Count; i++)
			{
				if (i >= _list.Count)
				{
					break;
				}

				TempSelectCharacter temp = _list[i];
				frames.Add(new TrainingFrameInfo(temp.characterId, frameIds[i], temp.trainingId));
			}

			return frames;
		}

		/// <summary>
		/// 選択キャラクター情報のキャラクター名のみ格納したクラス
		/// chaaracterIdとtrainingIdはプレイヤーが入力する必要がある
		/// </summary>
		private class TempSelectCharacter
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="characterId"></param>
			/// <param name="trainingId"></param>
			public TempSelectCharacter(string characterId, string trainingId)
			{
				// characterId is fixed at creation. Only trainingId can change afterwards, through
				// Change.
				this.characterId = characterId;
				this.trainingId = trainingId;
			}

			/// <summary>
			/// キャラクターID
			/// </summary>
			public string characterId { get; private set; }

			/// <summary>
			/// トレーニングID
			/// </summary>
			public string trainingId { get; set; }
		}
	}
}
