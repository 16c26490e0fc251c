/*
 * Static helpers shared across a Unity game UI, with no fields and no state kept between calls.
 * They turn elapsed times and counts into display text, walk and mask enum values through
 * Enum.GetValues with Int64 bit operations, and wrap list, array and dictionary access so that
 * null input or bad indices give empty or default results. Several helpers build on one another:
 * the plain ConvertList and GetSafe forward to the indexed ConvertList and to TryGet, RandomPick
 * draws from GenerateShuffledIndexList, the input-text filters stack from surrogate removal to
 * whitespace blanking to newline removal, and each version check asks the next coarser one first.
 * The rest set up DOTween sequences, filter typed characters for input fields, reset sound pitch
 * and compare lists, arrays and versions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Text;
using DG.Tweening;

public static class Utility
{
	/// <summary>
	/// Turns a timestamp into an elapsed-time phrase. Both values are millisecond counts, and the
	/// current time comes from DalnomexDataManager.GetTimeInfo().Now. The result is whole minutes
	/// under an hour, whole hours under a day and whole days beyond that. Each figure is floored by
	/// integer division before the float conversion and is never shown below 1.
	/// </summary>
	public static string ConvertAccessTime(ulong access)
	{
		string text = string.Empty;
		ulong now = DalnomexDataManager.GetTimeInfo().Now;
		// A timestamp ahead of the clock gets a fixed one-minute text instead of a localized unit,
		// but it still ends with the ago suffix below.
		if (access > now)
		{
			text += "1分";
		}
		else
		{
			ulong num = now - access;
			if (num < 3600000L)
			{
				// Example: 150,000 ms elapsed gives 150000 / 60000 = 2, so the text is 2 plus the
				// minute unit; 30,000 ms gives 0, which Mathf.Max raises to 1.
				text += $"{Mathf.Max(1f, (float)(num / 60000L))}{Localize.Get("system.time.minute")}";
			}
			else if (num < 86400000L)
			{
				text += $"{Mathf.Max(1f, (float)(num / 3600000L))}{Localize.Get("system.time.duration")}";
			}
			else
			{
				// Days are clamped to 1..99, so 200 days shows as 99. An elapsed 90,000,000 ms
				// shows as 1 day because the division drops the remainder.
				text += $"{Mathf.Clamp((float)(num / 86400000L), 1f, 99f)}{Localize.Get("system.time.day")}";
			}
		}
		return text += Localize.Get("system.time.ago");
	}

	/// <summary>
	/// Only public properties are looked up, since GetProperties and GetProperty are called without
	/// binding flags.
	/// </summary>
	public static void CopyProperty<T>(T original, T receiver)
	{
		if (receiver == null || original == null)
		{
			Debug.LogError("Invalid receiver or value is null.");
			return;
		}

		// Properties are read from the runtime types, not from T, so a derived receiver gets every
		// property whose name matches one on the original. A matching name with an incompatible
		// type makes SetValue throw, and a receiver property with no setter is skipped.
		PropertyInfo[] receiverProperties = receiver.GetType().GetProperties();
		for (int i = 0; i < receiverProperties.Length; ++i)
		{
			PropertyInfo receiverProperty = receiverProperties[i];
			PropertyInfo originalProperty = original.GetType().GetProperty(receiverProperty.Name);
			// A receiver property whose name does not exist on the original keeps its current
			// value.
			if (originalProperty != null && receiverProperty.CanWrite)
			{
				var value = originalProperty.GetValue(original, null);
				receiverProperty.SetValue(receiver, value, null);
				continue;
			}
		}
	}

	public static void ReplaceMaterialShader(GameObject target)
	{
	}

	/// <summary>
	/// 複数のリストに対して最小要素数を取得
	/// </summary>
	public static int GetMinLength(params ICollection[] collections)
	{
		// No arguments, or a null params array, count as a minimum of zero.
		if (collections == null || collections.Length == 0)
		{
			return 0;
		}
		int minLength = int.MaxValue;
		for (int i = 0; i < collections.Length; ++i)
		{
			// A single null collection makes the whole result 0, even if the others hold items.
			if (collections[i] == null)
			{
				return 0;
			}
			// Example: counts 3, 5 and 2 leave minLength at 2. With one collection the result is
			// simply its Count.
			minLength = Mathf.Min(minLength, collections[i].Count);
		}
		return minLength;
	}

	/// <summary>
	/// 子階層にアタッチされているコンポーネントが付いているゲームオブジェクトをすべて破棄する
	/// </summary>
	public static void DestroyGameObjectsByComponent<T>(GameObject root) where T : Component
	{
		if (root == null)
		{
			return;
		}

		// Passing true includes inactive descendants. GetComponentsInChildren also returns a T
		// sitting on root itself, so root can be destroyed as well.
		var components = root.GetComponentsInChildren<T>(true);
		for (int i = 0; i < components.Length; ++i)
		{
			var component = components[i];
			// Object.Destroy takes effect after the current frame's update. The remaining
			// components in the array therefore stay reachable while the loop runs, even when one
			// of their parents was destroyed earlier in it.
			UnityEngine.Object.Destroy(component.gameObject);
		}
	}

	/// <summary>
	/// 子階層にアタッチされているコンポーネントが付いているゲームオブジェクトをすべて破棄する
	/// </summary>
	public static void DestroyGameObjectsByComponent<T>(Component root) where T : Component
	{
		if (root == null)
		{
			return;
		}

		// A null or destroyed component is rejected above through Unity's equality; otherwise its
		// GameObject goes to the overload above.
		DestroyGameObjectsByComponent<T>(root.gameObject);
	}

	/// <summary>
	/// Builds an endlessly looping marquee for a label. After a 1 s pause the label slides left to
	/// -(width+10) at 60 units per second, jumps to slideInXPos, pauses 0.3 s, then eases back to
	/// initXPos with OutCirc at 500 units per second. Example: width 110 gives slideLength 120 and
	/// a 2 s slide, and slideInXPos 300 with initXPos 0 gives a 0.6 s return. The sequence loops
	/// until it is killed.
	/// </summary>
	public static Sequence GetTextSlideTween(UILabel label, float initXPos, float slideInXPos)
	{
		int slideLength = label.width + 10;

		// The label is placed at initXPos right away, so the first loop starts from the same point
		// that every later loop returns to.
		Vector3 pos = label.transform.localPosition;
		pos.x = initXPos;
		label.transform.localPosition = pos;
		Sequence tween = DOTween.Sequence()
						.SetLoops(-1)
						.AppendInterval(1)
						.Append(label.transform.DOLocalMoveX(slideLength * -1, slideLength / 60f).SetEase(DG.Tweening.Ease.Linear))
						.AppendCallback(() =>
						{
							// The jump is done in a callback so that it happens instantly between
							// the two tweens rather than being animated.
							Vector3 initPos = label.transform.localPosition;
							initPos.x = slideInXPos;
							label.transform.localPosition = initPos;
						})
						.AppendInterval(0.3f)
						.Append(label.transform.DOLocalMoveX(initXPos, (slideInXPos - initXPos) / 500f).SetEase(DG.Tweening.Ease.OutCirc));
		return tween;
	}

	/// <summary> 列挙型の次の要素を返す </summary>
	/// <returns>The next value.</returns>
	/// <param name="currentValue"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static EnumType NextEnumValue<EnumType>(EnumType currentValue)
	{
		// Enum.GetValues orders values by unsigned magnitude, not by declaration, so "next"
		// follows numeric order.
		Array values = Enum.GetValues(typeof(EnumType));
		for (int i = 0, length = values.Length; i < length; ++i)
		{
			if (((EnumType)values.GetValue(i)).Equals(currentValue))
			{
				// The last value wraps to the first. Example: for values 0, 1, 2, a current value
				// of 2 returns 0.
				return (i + 1 < length) ? (EnumType)values.GetValue(i + 1) : (EnumType)values.GetValue(0);
			}
		}
		// A value that is not a defined member gives default(EnumType), the zero value.
		return default(EnumType);
	}

	/// <summary> 列挙型の次の要素を返す、ただし指定値に達していたら先頭を返す </summary>
	/// <returns>The next value.</returns>
	/// <param name="currentValue"></param>
	/// <param name="maxValue"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static EnumType NextEnumValue<EnumType>(EnumType currentValue, EnumType maxValue)
	{
		Array values = Enum.GetValues(typeof(EnumType));
		// Reaching maxValue wraps early to the lowest value, so starting at or below maxValue
		// cycles only through members up to it. Values above maxValue still advance normally
		// through NextEnumValue.
		if (currentValue.Equals(maxValue))
		{
			return (EnumType)values.GetValue(0);
		}
		else
		{
			return NextEnumValue(currentValue);
		}
	}

	/// <summary> 列挙型の前の要素を返す </summary>
	/// <returns>The before value.</returns>
	/// <param name="currentValue"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static EnumType PrevEnumValue<EnumType>(EnumType currentValue)
	{
		Array values = Enum.GetValues(typeof(EnumType));
		for (int i = values.Length - 1; -1 < i; --i)
		{
			if (((EnumType)values.GetValue(i)).Equals(currentValue))
			{
				// The first value wraps to the last. Example: for values 0, 1, 2, a current value
				// of 0 returns 2.
				return (i - 1 < 0) ? (EnumType)values.GetValue(values.Length - 1) : (EnumType)values.GetValue(i - 1);
			}
		}
		return default(EnumType);
	}

	/// <summary> 列挙型の前の要素を返す、ただし下限を超えたら指定値を返す </summary>
	/// <returns>The before value.</returns>
	/// <param name="currentValue"></param>
	/// <param name="maxValue"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static EnumType PrevEnumValue<EnumType>(EnumType currentValue, EnumType maxValue)
	{
		Array values = Enum.GetValues(typeof(EnumType));
		// Stepping back from the lowest value returns maxValue instead of the highest defined
		// value. This keeps the cycle inside the same range that the two-argument NextEnumValue
		// uses.
		if (currentValue.Equals((EnumType)values.GetValue(0)))
		{
			return maxValue;
		}
		return PrevEnumValue<EnumType>(currentValue);
	}

	/// <summary> 列挙型の各要素に対してデリゲートの実行 </summary>
	/// <param name="action"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static void ForEach<EnumType>(Action<EnumType> action) where EnumType : struct, IConvertible, IFormattable, IComparable
	{
		if (action == null)
		{
			return;
		}

		// Visits each defined value in GetValues order, from the lowest unsigned value up; a null
		// action does nothing.
		foreach (EnumType value in Enum.GetValues(typeof(EnumType)))
		{
			action(value);
		}
	}

	/// <summary> 列挙型の各要素をリストにして返す </summary>
	/// <returns>The list.</returns>
	/// <param name="source"></param>
	/// <typeparam name="EnumType"></typeparam>
	public static List<EnumType> ToList<EnumType>(this EnumType source) where EnumType : struct, IConvertible, IFormattable, IComparable
	{
		// Both sides go through Int64 so that flag enums of any integral underlying type are
		// masked the same way.
		Int64 sourceValue = Convert.ToInt64(source);
		Array values = Enum.GetValues(typeof(EnumType));
		List<EnumType> content = new List<EnumType>(values.Length);

		for (int i = 0, num = values.Length; i < num; ++i)
		{
			Int64 value = Convert.ToInt64(values.GetValue(i));
			// Collects every defined value that shares at least one bit with source. A zero member
			// therefore never appears, while combined members can. Example: with A=1, B=2, AB=3
			// and source A, the list holds A and AB.
			if (0 != (value & sourceValue))
			{
				content.Add((EnumType)values.GetValue(i));
			}
		}
		return content;
	}

	/// <summary> 名前から列挙値を取得する </summary>
	/// <returns><c>true</c>, if field found, <c>false</c> otherwise.</returns>
	/// <param name="result">結果.</param>
	/// <param name="name">Name.</param>
	/// <typeparam name="EnumType">The 1st type parameter.</typeparam>
	public static bool TryParse<EnumType>(out EnumType result, string name) where EnumType : struct, IConvertible, IFormattable, IComparable
	{
		// IsDefined with a string matches member names exactly, including case. Numeric text such
		// as "1" is not a name and fails here.
		if (!Enum.IsDefined(typeof(EnumType), name))
		{
			result = default(EnumType);
			return false;
		}
		result = (EnumType)Enum.Parse(typeof(EnumType), name);
		return true;
	}

	/// <summary> 列挙できれば該当項目のTypeを返す </summary>
	/// <returns><c>true</c>, if parse was tryed, <c>false</c> otherwise.</returns>
	/// <param name="result">結果.</param>
	/// <param name="selector">セレクタ.</param>
	/// <typeparam name="EnumType">The 1st type parameter.</typeparam>
	/// <typeparam name="SelectorType">The 2nd type parameter.</typeparam>
	public static bool TryParse<EnumType, SelectorType>(out EnumType result, SelectorType selector) where EnumType : struct, IConvertible, IFormattable, IComparable where SelectorType : struct, IConvertible, IFormattable, IComparable
	{
		Int64 selectorValue = Convert.ToInt64(selector);
		Array values = Enum.GetValues(typeof(EnumType));
		for (int i = 0, num = values.Length; i < num; ++i)
		{
			Int64 value = Convert.ToInt64(values.GetValue(i));
			// Returns the first defined EnumType value, in ascending value order, that shares a
			// bit with selector; selector may belong to a different enum type. Example: values 1,
			// 2, 4 with a selector of 6 give 2. A selector of 0 matches nothing, so the method
			// returns false with default.
			if (0 != (value & selectorValue))
			{
				result = (EnumType)values.GetValue(i);
				return true;
			}
		}
		result = default(EnumType);
		return false;
	}

	/// <summary> 指定した列挙型が全体集合の部分集合かどうか返す </summary>
	/// <returns><c>true</c>, if subset was ised, <c>false</c> otherwise.</returns>
	/// <param name="universalSet">Universal set.</param>
	/// <param name="subset">Subset.</param>
	/// <typeparam name="FlagType">The 1st type parameter.</typeparam>
	public static bool IsSubset<FlagType>(FlagType universalSet, FlagType subset) where FlagType : struct, IConvertible, IFormattable, IComparable
	{
		Int64 subsetValue = Convert.ToInt64(subset);
		// True when every bit of subset is also set in universalSet, so a zero subset always
		// passes. Example: universal 0b0111 with subset 0b0101 gives true, while subset 0b1001
		// gives false.
		return (Convert.ToInt64(universalSet) & subsetValue).Equals(subsetValue);
	}

	/// <summary> 指定した2つの列挙型に共通部分があるかどうか返す </summary>
	/// <returns><c>true</c>, if the sets intersect, <c>false</c> otherwise.</returns>
	/// <param name="leftSet">Left set.</param>
	/// <param name="rightSet">Right set.</param>
	/// <typeparam name="FlagType">The 1st type parameter.</typeparam>
	public static bool HasIntersection<FlagType>(FlagType leftSet, FlagType rightSet) where FlagType : struct, IConvertible, IFormattable, IComparable
	{
		// True when the two share any set bit; if either side is zero the answer is false.
		return !(0 == (Convert.ToInt64(leftSet) & Convert.ToInt64(rightSet)));
	}

	/// <summary> ルナをポップアップ用文字列に変換 </summary>
	/// <returns>The luna text.</returns>
	/// <param name="luna">Luna.</param>
	public static string ConvertLunaText(int luna)
	{
		string str = string.Empty + luna;
		if (luna > 1000000)
		{
			// Above one million, the last three digits are dropped and k is appended, so 1,234,567
			// becomes 1234k. Exactly 1,000,000 stays in full.
			str = str.Remove(str.Length - 3) + "k";
		}
		return str;
	}

	/// <summary> 素材の個数をポップアップ用文字列に変換 </summary>
	/// <returns>The material text.</returns>
	/// <param name="stock">Stock.</param>
	public static string ConvertMaterialText(int stock)
	{
		string str = string.Empty + stock;
		if (stock > 1000)
		{
			// Above 1000, the last three digits are dropped without rounding: 1,500 becomes 1k and
			// 12,345 becomes 12k, while 1,000 stays 1000.
			str = str.Remove(str.Length - 3) + "k";
		}
		return str;
	}

	/// <summary> アイテムの個数を表示上限付きの文字列に変換 </summary>
	/// <returns>The item count text.</returns>
	/// <param name="itemCount">Item count.</param>
	public static string ConvertItemMaxQuantityText(int itemCount)
	{
		// Counts above GameDefine.DISPLAY_LIMIT_ITEM show as that limit followed by +. A count
		// equal to the limit shows as it is.
		if (GameDefine.DISPLAY_LIMIT_ITEM < itemCount)
		{
			return GameDefine.DISPLAY_LIMIT_ITEM + "+";
		}

		return itemCount.ToString();
	}

	/// <summary> 最大数系のテキストを変換 </summary>
	public static string ConvertMaxQuantityText(int maxNum, int num)
	{
		// Example: maxNum 99 with num 120 gives 99+, and with num 99 gives 99.
		if (maxNum < num)
		{
			return maxNum + "+";
		}

		return num.ToString();
	}

	/// <summary>
	/// 安全にenabledプロパティをセットします.
	/// </summary>
	/// <param name="component"></param>
	/// <param name="isEnable"></param>
	public static void SetEnableSafe(MonoBehaviour component, bool isEnable)
	{
		// The comparison uses Unity's overloaded ==, so a destroyed component counts as null and
		// is skipped.
		if (component != null)
		{
			component.enabled = isEnable;
		}
	}

	/// <summary>
	/// 安全にenabledプロパティを取得します.
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	public static bool IsEnabledSafe(MonoBehaviour component)
	{
		return component != null && component.enabled;
	}

	/// <summary>
	/// 安全にisActiveAndEnabledプロパティを取得します.
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	public static bool IsActiveAndEnabledSafe(MonoBehaviour component)
	{
		// isActiveAndEnabled also needs the GameObject to be active in the hierarchy, which
		// enabled alone does not check.
		return component != null && component.isActiveAndEnabled;
	}

	/// <summary>
	/// 指定したリスト内の値にデリゲートを実行して、戻り値を新しいリストにして返します
	/// </summary>
	public static List<R> ConvertList<S, R>(this IList<S> sources, Func<S, R> creation, bool excludeNullSource = true, bool excludeNullValue = true)
	{
		if (creation == null)
		{
			Debug.LogWarning("creation == null");
			return new List<R>(0);
		}

		if (sources == null)
		{
			return new List<R>(0);
		}

		// Adapts the index-free delegate to the indexed overload, so both overloads share the same
		// null filtering.
		return ConvertList<S, R>(sources, (int index, S source) =>
		{
			return creation(source);
		}, excludeNullSource, excludeNullValue);
	}

	/// <summary>
	/// 指定したリスト内の値にデリゲートを実行して、戻り値を新しいリストにして返します(indexは配列要素Noになる制限付き)
	/// </summary>
	/// <param name="sources">Sources.</param>
	/// <param name="creation">Creation.</param>
	/// <param name="excludeNullSource">Exclude null source.</param>
	/// <param name="excludeNullValue">Exclude null value.</param>
	/// <typeparam name="S">The 1st type parameter.</typeparam>
	/// <typeparam name="R">The 2nd type parameter.</typeparam>
	public static List<R> ConvertList<S, R>(this IList<S> sources, Func<int, S, R> creation, bool excludeNullSource = true, bool excludeNullValue = true)
	{
		if (creation == null)
		{
			Debug.LogWarning("creation == null");
			return new List<R>(0);
		}

		if (sources == null)
		{
			return new List<R>(0);
		}

		List<R> results = new List<R>(sources.Count);
		for (int i = 0; i < sources.Count; ++i)
		{
			// The index passed to creation is the position in sources, so skipped entries leave
			// gaps. Example: with [a, null, c] and null sources excluded, c is created with index
			// 2.
			if (excludeNullSource)
			{
				if (sources[i] == null)
				{
					continue;
				}
			}
			R value = creation(i, sources[i]);
			// For non-nullable value types these null tests never match, so nothing is skipped.
			if (excludeNullValue)
			{
				if (value == null)
				{
					continue;
				}
			}
			results.Add(value);
		}
		return results;
	}

	/// <summary>
	/// Applies the same filtering as ConvertList to any ICollection by enumerating it. The result
	/// follows the collection's enumeration order, and no index is available to creation.
	/// </summary>
	public static List<R> ConvertToList<S, R>(this ICollection<S> sources, Func<S, R> creation, bool excludeNullSource = true, bool excludeNullValue = true)
	{
		if (creation == null)
		{
			Debug.LogWarning("creation == null");
			return new List<R>(0);
		}

		if (sources == null)
		{
			return new List<R>(0);
		}

		List<R> results = new List<R>(sources.Count);
		foreach (var source in sources)
		{
			if (excludeNullSource)
			{
				if (source == null)
				{
					continue;
				}
			}
			R value = creation(source);
			if (excludeNullValue)
			{
				if (value == null)
				{
					continue;
				}
			}
			results.Add(value);
		}
		return results;
	}

	/// <summary>
	///配列から取り出し可能か返す.
	/// </summary>
	/// <returns><c>true</c>, if get was tryed, <c>false</c> otherwise.</returns>
	/// <param name="array">Array.</param>
	/// <param name="index">Index.</param>
	/// <typeparam name="S">The 1st type parameter.</typeparam>
	public static bool TryGet<S>(S[] array, int index, out S ret)
	{
		// Rejects a null array, a negative index or an index at or past Length, and leaves default
		// in ret.
		if (array == null || index < 0 || array.Length <= index)
		{
			ret = default(S);
			return false;
		}
		ret = array[index];
		return true;
	}

	/// <summary>
	///配列から取り出し可能か返す.
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="index">Index.</param>
	/// <typeparam name="S">The 1st type parameter.</typeparam>
	public static bool TryGet<S>(IList<S> list, int index, out S ret)
	{
		if (list == null || index < 0 || list.Count <= index)
		{
			ret = default(S);
			return false;
		}
		ret = list[index];
		return true;
	}

	/// <summary>
	/// 配列から取得、index が不正なら defaultを返す
	/// </summary>
	/// <returns>The safe.</returns>
	/// <param name="array">Array.</param>
	/// <param name="index">Index.</param>
	/// <typeparam name="S">The 1st type parameter.</typeparam>
	public static S GetSafe<S>(this S[] array, int index)
	{
		S ret;
		// The success flag is dropped, so a stored default value and an out-of-range index look
		// the same to the caller.
		TryGet(array, index, out ret);
		return ret;
	}

	/// <summary>
	/// リストから取得、index が不正なら defaultを返す
	/// </summary>
	/// <returns>The safe.</returns>
	/// <param name="list">List.</param>
	/// <param name="index">Index.</param>
	/// <typeparam name="S">The 1st type parameter.</typeparam>
	public static S GetSafe<S>(this IList<S> list, int index)
	{
		S ret;
		TryGet(list, index, out ret);
		return ret;
	}

	/// <summary>
	/// 辞書から取得、key が不正なら defaultを返す
	/// </summary>
	public static V GetSafe<K, V>(this IDictionary<K, V> dictionary, K key)
	{
		if (dictionary == null)
		{
			return default(V);
		}

		V value;
		// A missing key and a key stored with default(V) both come back as default(V).
		if (dictionary.TryGetValue(key, out value))
		{
			return value;
		}
		return default(V);
	}

	/// <summary>
	/// UILabelのTextを未定義のラベルエラーが出ないように処理して置き換え
	/// </summary>
	public static void SetTextSafe(this UILabel label, string text)
	{
		if (null == label)
		{
			return;
		}

		label.text = text;
	}

	/// <summary>
	/// ディクショナリから条件にマッチするものを抽出して返す
	/// </summary>
	public static Dictionary<K, V> SelectFromDictionary<K, V>(IDictionary<K, V> dictionary, Func<KeyValuePair<K, V>, bool> matcher)
	{
		if (matcher == null || dictionary == null)
		{
			Debug.LogWarning("(matcher == null) || (dictionary == null)");
			return new Dictionary<K, V>(0);
		}

		// The new dictionary uses the default comparer for K, not any comparer the source was
		// built with.
		Dictionary<K, V> result = new Dictionary<K, V>();

		foreach (KeyValuePair<K, V> pair in dictionary)
		{
			if (matcher(pair))
			{
				result[pair.Key] = pair.Value;
			}
		}

		return result;
	}

	/// <summary>
	/// コレクションから要素を条件にマッチするものを抽出して返す
	/// </summary>
	public static List<T> Select<T>(IEnumerable<T> sources, Func<T, bool> matcher)
	{
		List<T> returnValue = new List<T>();
		// A null source or matcher gives an empty list with no warning. Matches keep their
		// enumeration order.
		if (sources == null || matcher == null)
		{
			return returnValue;
		}

		foreach (var value in sources)
		{
			if (matcher(value))
			{
				returnValue.Add(value);
			}
		}
		return returnValue;
	}

	/// <summary>
	/// ディクショナリをキー、値のKVP型のリストに変換して返す
	/// </summary>
	public static List<KeyValuePair<K, V>> ConvertDictionaryToKVList<K, V>(IDictionary<K, V> dictionary)
	{
		if (dictionary == null)
		{
			Debug.LogWarning("dictionary == null");
			return new List<KeyValuePair<K, V>>(0);
		}

		List<KeyValuePair<K, V>> result = new List<KeyValuePair<K, V>>(dictionary.Count);

		// Pairs are copied in the dictionary's enumeration order.
		foreach (KeyValuePair<K, V> pair in dictionary)
		{
			result.Add(pair);
		}

		return result;
	}

	/// <summary>
	/// 配列が null か空かを返す
	/// </summary>
	public static bool IsNullOrEmpty<T>(this T[] args)
	{
		return args == null || args.Length == 0;
	}

	/// <summary>
	/// コレクションが null か空かを返す
	/// </summary>
	public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
	{
		return collection == null || collection.Count == 0;
	}

	/// <summary>
	/// 指定したリストの中身から１つランダムに返す
	/// </summary>
	/// <param name="collection">The collection.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T RandomPick<T>(this IList<T> collection)
	{
		if (IsNullOrEmpty(collection))
		{
			return default(T);
		}
		// The int overload of UnityEngine.Random.Range excludes its upper bound, so the index runs
		// from 0 to Count-1.
		return collection[UnityEngine.Random.Range(0,collection.Count)];
	}

	/// <summary>
	/// 指定したリストの中身から、指定した数をランダムに返す(重複なし)
	/// </summary>
	public static List<T> RandomPick<T>(this IList<T> collection, int pickCount)
	{
		if (IsNullOrEmpty(collection))
		{
			return new List<T>(0);
		}

		int count = collection.Count;
		// Asking for as many items as exist, or more, returns a copy of the whole list in its
		// original order, not a shuffled one.
		if (count <= pickCount)
		{
			return new List<T>(collection);
		}

		// Drawing from a list of distinct indices, instead of calling Random.Range repeatedly, is
		// what keeps the picked positions from repeating.
		List<int> indexList = GenerateShuffledIndexList(0, count);
		List<T> results = new List<T>(pickCount);
		for (int i = 0; i < pickCount; ++i)
		{
			results.Add(collection[indexList[i]]);
		}

		return results;
	}

	/// <summary>
	/// 指定したインデックスリストの中身を並び変えます
	/// </summary>
	public static List<int> GenerateShuffledIndexList(int startIndex, int count)
	{
		// A negative count gives an empty list; a count of zero also ends empty because the loop
		// never runs.
		if (count < 0)
		{
			return new List<int>(0);
		}

		List<int> indexList = new List<int>(count);
		for (int i = 0; i < count; ++i)
		{
			// Example: startIndex 5 with count 3 fills 5, 6, 7 before the shuffle.
			indexList.Add(startIndex + i);
		}
		// The same list instance is returned, so its final order is whatever
		// TalsaRa.Utility.Shuffle leaves it in.
		TalsaRa.Utility.Shuffle(indexList);
		return indexList;
	}

	/// <summary>
	/// 重複した要素を削除する
	/// </summary>
	public static List<T> Compact<T>(List<T> list)
	{
		if (list == null)
		{
			return new List<T>();
		}
		// Duplicates are removed using T's default equality. HashSet enumeration order is not
		// specified, so the result need not keep the input order.
		return new List<T>(new HashSet<T>(list));
	}

	/// <summary>
	/// 生成したTweenにターゲットをセットします
	/// 完了処理で破棄するので、使うときはApendとかでつなげて使わないこと
	/// </summary>
	/// <typeparam name="T">Tweenの型</typeparam>
	/// <param name="tween">ターゲットを設定したいTween</param>
	/// <param name="target">ターゲットに指定したいオブジェクト</param>
	public static T SetTargetAndReleaseAction<T>(this T tween, System.Object target) where T : DG.Tweening.Tween
	{
		if (tween == null)
		{
			return null;
		}

		// When the tween completes or is killed, this callback drops the target reference and
		// clears both callbacks.
		TweenCallback delTarget = () =>
			{
				tween.SetTarget(null);
				tween.OnComplete(null);
				tween.OnKill(null);
			};

		// DOTween's OnComplete and OnKill replace any callback already set. An earlier handler is
		// lost, and one set later replaces this release step.
		return tween.SetTarget(target).OnComplete(delTarget).OnKill(delTarget);
	}
	/// <summary>
	/// サロゲートペアの 文字列をremoveして返す
	/// </summary>
	public static string RemoveSurrogateString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}

		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < str.Length; ++i)
		{
			// Both halves of every surrogate pair are dropped, so characters outside the Basic
			// Multilingual Plane, such as many emoji, disappear. A lone surrogate is dropped as
			// well.
			if (char.IsSurrogate(str[i]))
			{
				continue;
			}
			builder.Append(str[i]);
		}

		return builder.ToString();
	}

	/// <summary>
	/// 改行か全角、半角スペース以外の文字が1文字でも含まれていたら、改行か全角、半角スペースだけにする文字列にして(改行は入れる)返す
	/// </summary>
	/// <param name="str">テキスト</param>
	public static string RemoveInvalidInputStringWhithoutNewLine(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}

		string checkStr = RemoveSurrogateString(str);
		if (string.IsNullOrEmpty(checkStr))
		{
			return string.Empty;
		}

		// Without Multiline, ^ and $ anchor to the whole string. The text is blanked only when it
		// consists solely of half-width spaces, full-width spaces, CR and LF; any other character
		// leaves it unchanged. Example: spaces mixed with newlines become empty, while " a " is
		// returned as it is.
		checkStr = Regex.Replace(checkStr, @"^[ 　\r\n]+$", string.Empty);

		if (string.IsNullOrEmpty(checkStr))
		{
			return string.Empty;
		}

		return checkStr;
	}

	/// <summary>
	/// 改行か全角、半角スペース以外の文字が1文字でも含まれていたら、改行か全角、半角スペースだけにする文字列にして返す
	/// </summary>
	/// <param name="str">テキスト</param>
	public static string RemoveInvalidInputString(string str)
	{
		string checkStr = RemoveInvalidInputStringWhithoutNewLine(str);

		if (string.IsNullOrEmpty(checkStr))
		{
			return string.Empty;
		}

		// Environment.NewLine is used as the regex pattern, so every occurrence of the platform's
		// newline sequence is removed. That sequence is CR LF on Windows and LF elsewhere.
		checkStr = Regex.Replace(checkStr, System.Environment.NewLine, string.Empty);

		if (string.IsNullOrEmpty(checkStr))
		{
			return string.Empty;
		}

		return checkStr;
	}

	#region bool型関数

	/// <summary>
	/// Covers the Hiragana range from ぁ to ゟ, plus ー and ゠, which both lie outside that range.
	/// </summary>
	public static bool IsHiragana(char c)
	{
		return ('ぁ' <= c && c <= 'ゟ') || c == 'ー' || c == '゠';
	}

	public static bool IsKatakana(char c)
	{
		// Covers the Katakana block, Katakana Phonetic Extensions, the voiced sound marks U+3099
		// to U+309C and half-width katakana from U+FF65. As a result, ゠ and ー count as both
		// hiragana and katakana.
		return ('゠' <= c && c <= 'ヿ') || ('\u31F0' <= c && c <= '\u31FF') || ('\u3099' <= c && c <= '\u309C') || ('\uFF65' <= c && c <= 'ﾟ');
	}

	public static bool IsKanji(char c)
	{
		// Covers CJK Unified Ideographs up to U+9FCF, CJK Compatibility Ideographs and Extension
		// A. Ideographs stored as surrogate pairs are not single chars and never match.
		return ('一' <= c && c <= '\u9FCF') || ('豈' <= c && c <= '﫿') || ('㐀' <= c && c <= '䶿');
	}

	public static bool IsASCII(char c)
	{
		// Only printable ASCII from '!' to '~' matches; the space character and control codes are
		// excluded.
		return ('!' <= c && c <= '~');
	}
	public static bool IsAlphabet(char c)
	{
		return ('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z');
	}
	public static bool IsNumber(char c)
	{
		return ('0' <= c && c <= '9');
	}

	public static bool IsZenkakuASCII(char c)
	{
		// Only full-width digits and Latin letters match; full-width punctuation does not.
		return ('０' <= c && c <= '９') || ('Ａ' <= c && c <= 'Ｚ') || ('ａ' <= c && c <= 'ｚ');
	}

	public static bool IsWhiteSpace(char c)
	{
		// Half-width and full-width spaces only; tabs and newlines are not counted.
		return (c == ' ' || c == '　');
	}

	public static bool IsNewLine(char c)
	{
		// Only LF counts, so a lone CR is not treated as a newline.
		return (c == '\n');
	}

	#endregion

	#region バリデータ系処理

	/// <summary>
	/// デフォルトのバリデータ　改行を除く全文字
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="charIndex">Char index.</param>
	/// <param name="addedChar">Added char.</param>
	public static char InputValidate(string text, int charIndex, char addedChar)
	{
		// A newline is mapped to '\0', and every other character is returned unchanged.
		if (IsNewLine(addedChar))
		{
			return '\0';
		}
		// 入力された文字を返す
		return addedChar;
	}

	/// <summary>
	/// asciiコードをチェックするバリデーター：改行不可
	/// </summary>
	/// <returns>The strict validate.</returns>
	/// <param name="text">Text.</param>
	/// <param name="charIndex">Char index.</param>
	/// <param name="addedChar">Added char.</param>
	public static char InputValidateASCII(string text, int charIndex, char addedChar)
	{
		// ASCIIコードの範囲　！、”、＃、＄、％、＆、’、（、）、＊、＋、，、－、．、／、数字、：、；、＜、＝、＞、？、＠、英大文字、［、＼、］、＾、＿、｀、英小文字、｛、｜、｝、￣
		if (IsASCII(addedChar))
		{
			return addedChar;
		}
		else if (IsNewLine(addedChar))
		{
			return '\0';
		}

		// Every other character is replaced with the first character of this localized text, or
		// with ' ' when that text is empty. This includes a typed space, because IsASCII starts at
		// '!'.
		string spaceChar = Localize.Get("system.input.invalid.char.hankaku");
		if (spaceChar.Length > 0)
		{
			// ローカルに定義している半角スペースのコードを入れる
			return spaceChar[0];
		}
		return ' ';
	}

	#endregion

	#region サウンド系処理

	public static void ResetSystemSoundPitch()
	{
		// Restores pitch 1 on BGM, on voice and on the UI and UI_EVENT sound-effect slots; other
		// SE slots keep their pitch.
		SoundManager.SetBGMPitch(1);
		SoundManager.SetVoicePitch(1);
		SoundManager.SetSEPitch(1, (int)SoundManager.SESlotType.UI);
		SoundManager.SetSEPitch(1, (int)SoundManager.SESlotType.UI_EVENT);
	}

	#endregion


	#region Enum関係

	public static T[] GetEnumValues<T>() where T : struct, IConvertible, IFormattable, IComparable
	{
		Array values = Enum.GetValues(typeof(T));
		if (values == null)
		{
			return new T[0];
		}

		// Copies the boxed values into a typed array in GetValues order, lowest unsigned value
		// first.
		T[] result = new T[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = (T)values.GetValue(i);
		}
		return result;
	}

	#endregion

	#region Unity系

	/// <summary>
	/// StartCoroutineが実行可能ならば実行して返す
	/// </summary>
	/// <param name="executor">StartCoroutine を呼びたいコンポーネント</param>
	/// <param name="method">実行したいメソッド</param>
	public static Coroutine StartCoroutineIfExist(this MonoBehaviour executor, IEnumerator method)
	{
		// Unity's == treats a destroyed executor as null, so null is returned instead of a started
		// coroutine, and callers must allow for that.
		if (executor == null || method == null)
		{
			return null;
		}
		return executor.StartCoroutine(method);
	}

	#endregion

	#region 比較系ユーティリティ

	/// <summary>
	/// List<T> の内容を比較して判定
	/// </summary>
	/// <param name="l">判定される側</param>
	/// <param name="r">判定する側</param>
	public static bool ListEquals<V>(IList<V> l, IList<V> r)
	{
		//両方nullの可能性もあるのでチェックする順番は変更させない
		if (l != null && r == null)
		{
			return false;
		}
		if (l == null && r != null)
		{
			return false;
		}

		//両方nullの可能性もあるのでチェックする順番は変更させない
		if (ReferenceEquals(l, r))
		{
			return true;
		}
		// Both lists are non-null here, because the mixed-null cases returned above and the
		// both-null case matched ReferenceEquals.
		if (l.Count != r.Count)
		{
			return false;
		}

		var equalityComparer = EqualityComparer<V>.Default;

		for (var i = 0; i < l.Count; i++)
		{
			// Order matters, so [1,2] and [2,1] compare unequal. Elements are compared with
			// EqualityComparer<V>.Default, which honors a type's own Equals override.
			if (!equalityComparer.Equals(l[i], r[i]))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 配列 の内容を比較して判定
	/// </summary>
	/// <param name="l">判定される側</param>
	/// <param name="r">判定する側</param>
	public static bool ArrayEquals<V>(V[] l, V[] r)
	{
		//両方nullの可能性もあるのでチェックする順番は変更させない
		if (l != null && r == null)
		{
			return false;
		}
		if (l == null && r != null)
		{
			return false;
		}

		//両方nullの可能性もあるのでチェックする順番は変更させない
		if (ReferenceEquals(l, r))
		{
			return true;
		}
		// Same rules as ListEquals: both arrays are non-null here, and order and length must
		// match.
		if (l.Length != r.Length)
		{
			return false;
		}

		var equalityComparer = EqualityComparer<V>.Default;

		for (var i = 0; i < l.Length; i++)
		{
			if (!equalityComparer.Equals(l[i], r[i]))
			{
				return false;
			}
		}

		return true;
	}

	public static Version SafeGetVersion(string str)
	{
		Version version = null;

		try
		{
			if (!string.IsNullOrEmpty(str))
			{
				version = new Version(str);
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(str);
			Debug.LogWarning(e);
		}

		return version ?? new Version(0, 0, 0, 0);
	}

	/// <summary>
	/// A null on either side counts as a change, and every finer check below inherits that answer.
	/// </summary>
	public static bool IsChangedMajorVersion(Version masterVersion, Version projectVersion)
	{
		if (masterVersion == null || projectVersion == null)
		{
			return true;
		}

		return masterVersion.Major != projectVersion.Major;
	}

	public static bool IsChangedMinorVersion(Version masterVersion, Version projectVersion)
	{
		if (IsChangedMajorVersion(masterVersion, projectVersion))
		{
			return true;
		}

		return masterVersion.Minor != projectVersion.Minor;
	}

	/// <summary>
	/// Parts missing from a parsed string are -1, so 1.2 against 1.2.0 reports a build change.
	/// </summary>
	public static bool IsChangedBuildVersion(Version masterVersion, Version projectVersion)
	{
		if (IsChangedMinorVersion(masterVersion, projectVersion))
		{
			return true;
		}

		return masterVersion.Build != projectVersion.Build;
	}

	/// <summary>
	/// True when any of major, minor, build or revision differs, because the chain checks each of
	/// them in turn.
	/// </summary>
	public static bool IsChangedRevisionVersion(Version masterVersion, Version projectVersion)
	{
		if (IsChangedBuildVersion(masterVersion, projectVersion))
		{
			return true;
		}

		return masterVersion.Revision != projectVersion.Revision;
	}

	#endregion
}
