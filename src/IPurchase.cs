/// <summary>
/// Marks the classes that sell products (Store).
/// </summary>
public interface IPurchase
{
}
