/*
 * Keeps a bounded history of home-screen display changes with their parameter objects, for later
 * lookup by target state. Push records a change unless it repeats the latest state, restarts the
 * history on MY_PAGE, and past 20 entries collapses the span between the first two visits of the
 * most repeated state. Pop unwinds to a target state and GetLast finds one without removing;
 * _startState is the screen shown before the first recorded change.
 */
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;
using System.Linq;

namespace Home
{
	public class ChangeParameterManager
	{
		/// <summary>
		/// Trimming starts when a Push makes 21 entries; if no state repeats, nothing is removed
		/// and the list keeps growing.
		/// </summary>
		private const int MAX_STOCK_COUNT = 20;
		private HomeSceneManager.DisplayState _startState = HomeSceneManager.DisplayState.NONE;

		public class ParamData
		{
			private HomeSceneManager.DisplayState _currentState = HomeSceneManager.DisplayState.NONE;
			private IDisplayChangeParameter _param = null;
			private HomeSceneManager.DisplayState _prevState = HomeSceneManager.DisplayState.NONE;

			public ParamData(HomeSceneManager.DisplayState state, IDisplayChangeParameter param, HomeSceneManager.DisplayState pState)
			{
				_currentState = state;
				_param = param;
				_prevState = pState;
			}

			public HomeSceneManager.DisplayState currentState { get { return _currentState; } }

			public IDisplayChangeParameter param { get { return _param; } }

			public HomeSceneManager.DisplayState prevState { get { return _prevState; } set { _prevState = value; } }

			public bool EqualsState(HomeSceneManager.DisplayState state)
			{
				return _currentState == state;
			}
		}

		/// <summary>
		/// Entries whose prevState is one of these are skipped by Pop and GetLast, so they are
		/// never returned.
		/// </summary>
		public static readonly List<HomeSceneManager.DisplayState> IGNORE_STATE_LIST = new List<HomeSceneManager.DisplayState>()
		{
			HomeSceneManager.DisplayState.STORY_VIEW,
			HomeSceneManager.DisplayState.QUEST_RESULT,
			HomeSceneManager.DisplayState.ARENA_RESULT,
			HomeSceneManager.DisplayState.CARD_ENHANCE_ANIMATION,
			HomeSceneManager.DisplayState.CARD_LIMITBREAK_ANIMATION,
			HomeSceneManager.DisplayState.END_CONTENT_EVOLUTION,
			HomeSceneManager.DisplayState.LOGINBONUS,
			HomeSceneManager.DisplayState.MYPAGE_VR,
			HomeSceneManager.DisplayState.GACHA_BOX,
		};

		public static readonly List<HomeSceneManager.DisplayState> BASE_DISPLAY_LIST = new List<HomeSceneManager.DisplayState>()
		{
			HomeSceneManager.DisplayState.MY_PAGE,
		};

		private List<ParamData> _paramDataList = new List<ParamData>();

		public void Push(HomeSceneManager.DisplayState currentState, IDisplayChangeParameter param, HomeSceneManager.DisplayState prevState)
		{
			// Only the first Push after a reset uses the caller's prevState, to seed the start
			// screen; each stored entry's prevState comes from the previous entry instead.
			if (_startState == HomeSceneManager.DisplayState.NONE)
			{
				_startState = prevState;
			}

			//マイページに遷移したら蓄えたデータをマイページを起点にリセットする
			if (currentState == HomeSceneManager.DisplayState.MY_PAGE)
			{
				// After clearing, MY_PAGE is compared with _startState, so it is not stored when
				// the history started on MY_PAGE.
				_paramDataList.Clear();
			}

			//最後の画面から変わっていなければ無視する
			HomeSceneManager.DisplayState lastState = _startState;
			if (_paramDataList.Count > 0)
			{
				lastState = _paramDataList[_paramDataList.Count - 1].currentState;
			}
			// Example: after [A, B], pushing B is ignored but pushing A is stored, giving [A, B,
			// A].
			if (currentState == lastState)
			{
				return;
			}

			ParamData data = new ParamData(currentState, param, lastState);
			_paramDataList.Add(data);

			if (_paramDataList.Count > MAX_STOCK_COUNT)
			{
				DeleteManyStackState();
			}
		}

		private void DeleteManyStackState()
		{
			var manyState = GetManyState();
			if (manyState == HomeSceneManager.DisplayState.NONE)
			{
				return;
			}

			int top = -1;
			int bottom = -1;
			for (int i = 0; i < _paramDataList.Count; i++)
			{
				var data = _paramDataList[i];
				if (data.currentState != manyState)
				{
					continue;
				}
				if (top == -1)
				{
					top = i;
				}
				else if (bottom == -1)
				{
					bottom = i;
					break;
				}
			}

			// Example: [X, A, Y, A] with A repeated gives top 1, bottom 3, count 2; the second A
			// takes prevState X, then A and Y are removed, leaving [X, A].
			var count = bottom - top;
			_paramDataList[bottom].prevState = _paramDataList[top].prevState;
			_paramDataList.RemoveRange(top, count);
		}

		private HomeSceneManager.DisplayState GetManyState()
		{
			var stateCountDict = new Dictionary<HomeSceneManager.DisplayState, int>();
			var manyCount = 0;
			var manyState = HomeSceneManager.DisplayState.NONE;
			foreach (var paramData in _paramDataList)
			{
				int currentCount = 0;
				stateCountDict.TryGetValue(paramData.currentState, out currentCount);
				stateCountDict[paramData.currentState] = ++currentCount;

				// Strict comparison gives ties to the state whose count reached the maximum first
				// in list order.
				if (currentCount > manyCount)
				{
					manyCount = currentCount;
					manyState = paramData.currentState;
				}
			}

			if (manyCount <= 1)
			{
				return HomeSceneManager.DisplayState.NONE;
			}

			return manyState;
		}

		public ParamData Pop(HomeSceneManager.DisplayState targetState)
		{
			if (_startState == HomeSceneManager.DisplayState.NONE)
			{
				return null;
			}
			if (_paramDataList.Count == 0)
			{
				// With an empty history but a known start screen, a synthetic NONE entry pointing
				// back to it is returned and _startState is cleared, so a second Pop returns null.
				var ret = new ParamData(HomeSceneManager.DisplayState.NONE, null, _startState);
				_startState = HomeSceneManager.DisplayState.NONE;
				return ret;
			}

			// The match is removed along with every newer entry; if none matches, the history ends
			// empty and null is returned while _startState is kept.
			while (_paramDataList.Count > 0)
			{
				var data = _paramDataList[_paramDataList.Count - 1];
				_paramDataList.RemoveAt(_paramDataList.Count - 1);

				if (data.currentState == targetState &&
					!IGNORE_STATE_LIST.Contains(data.prevState))
				{
					return data;
				}
			}

			return null;
		}

		public ParamData GetLast(HomeSceneManager.DisplayState targetState)
		{
			for (int i = _paramDataList.Count - 1; 0 <= i; i--)
			{
				var data = _paramDataList[i];
				if (targetState == data.currentState &&
					// アプリ起動時にStaticInitial等でイベント情報をマイページ以外から取得し、キャンセル処理もマイページ以外から行われると、遷移情報が溜まり、適切な遷移処理が行われないため、課題の残る実装を許容して無視リストに含まれているものを除外する
					!IGNORE_STATE_LIST.Contains(data.prevState))
				{
					return data;
				}
			}
			return null;
		}

		private void ClearList()
		{
			_startState = HomeSceneManager.DisplayState.NONE;
			_paramDataList.Clear();
		}
	}
}
