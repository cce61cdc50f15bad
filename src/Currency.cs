/// <summary>
/// The balances that PlayerData holds.
/// </summary>
public enum Currency
{
    Callanex,
    Gold,
    Pm
}
