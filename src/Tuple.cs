/// <summary>
/// 2つの値の組。
/// </summary>
public class Tuple<T1, T2>
{
	/// <summary>
	/// Item1 and Item2 are set only here and their setters are private, so they can't be reassigned
	/// later; Equals is not overridden, so two pairs holding equal items still compare unequal.
	/// </summary>
	public Tuple(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}

	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }
}

/// <summary>
/// 3つの値の組。
/// </summary>
public class Tuple<T1, T2, T3>
{
	/// <summary>
	/// Same rules as the pair, with a third item.
	/// </summary>
	public Tuple(T1 item1, T2 item2, T3 item3)
	{
		Item1 = item1;
		Item2 = item2;
		Item3 = item3;
	}

	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }
	public T3 Item3 { get; private set; }
}

/// <summary>
/// 4つの値の組。
/// </summary>
public class Tuple<T1, T2, T3, T4>
{
	/// <summary>
	/// Same rules again, for four items.
	/// </summary>
	public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
	{
		Item1 = item1;
		Item2 = item2;
		Item3 = item3;
		Item4 = item4;
	}

	public T1 Item1 { get; private set; }
	public T2 Item2 { get; private set; }
	public T3 Item3 { get; private set; }
	public T4 Item4 { get; private set; }
}
