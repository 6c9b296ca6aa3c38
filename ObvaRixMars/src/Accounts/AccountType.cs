namespace ObvaRix.Mars.Accounts
{
    /// <summary>
    /// How the account signs in: by device only, or through a linked social account.
    /// </summary>
    public enum AccountType
    {
        Anonymous,
        Facebook
    }
}
