/// <summary>
/// Store kinds with implicit int values 0 through 3 in order.
/// </summary>
public enum EStoreType : int
{
    EGift,
    EIngot,
    ECoins,
    EDebris
}
