// Stands in for the FOX ad-conversion SDK (FOXManager). Nothing is sent; conversions are counted.
public static class FOXManager
{
    /// <summary>How many conversions were reported in this run.</summary>
    public static int ConversionCount { get; private set; }

    public static void sendConversion()
    {
        ConversionCount++;
    }
}
