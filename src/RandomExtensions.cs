/// <summary>
/// Fisher-Yates shuffle returning a shuffled copy; the given array keeps its order.
/// </summary>
public static class RandomExtensions
{
    public static T[] Shuffle<T>(this System.Random random, T[] array)
    {
        var result = (T[])array.Clone();

        for (var i = result.Length - 1; i > 0; i--)
        {
            var j = random.Next(i + 1);
            var temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }

        return result;
    }
}
