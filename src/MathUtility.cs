public static class MathUtility
{
    /// <summary>
    /// n! for n from 0 to 20 (21! does not fit a long).
    /// </summary>
    public static long Factorial(int n)
    {
        long result = 1;

        for (var i = 2; i <= n; i++)
        {
            result *= i;
        }

        return result;
    }
}
