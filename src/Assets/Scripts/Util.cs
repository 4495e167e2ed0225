/// <summary>
/// Defined static utility method.
/// </summary>
public static class Util
{
    /// <summary>
    /// Return true in proportion to the argument. 
    /// </summary>
    /// <param name="rate">Probability being true. A value from 0 to 100.</param>
    public static bool Rand(int rate)
    {
        var value = UnityEngine.Random.Range(0, 100);
        return value < rate;
    }

    /// <summary>
    /// Return true with a probability of 50 percent.
    /// </summary>
    public static bool Rand()
    {
        return Rand(50);
    }
}
