/*
 * Declares an empty class with no members or behavior.
 */
namespace Assets.A_Flick_Football.Script.AdsAndPurchasing
{
    class Shop
    {
    }
}
