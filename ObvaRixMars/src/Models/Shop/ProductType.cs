/*
 * Payment Currency, either Hard or Real, and product kinds, with ProductType.None at 0.
 */
using System;

namespace ObvaRix.Mars.Models.Shop
{
    public enum Currency
    {
        Hard,
        Real,
    }

    [Serializable]
    public enum ProductType
    {
        None = 0,
        Currency,
        Inapp,
        Consumable,
        Chest,
        Token,
        Actions,
    }
}
