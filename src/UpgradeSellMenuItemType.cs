namespace Spoids
{
    /// <summary>
    /// the 3 possible options
    /// </summary>
    public enum UpgradeSellMenuItemType
    {
        /// <summary>
        /// Values 0 to 2 match the order of the three menu options.
        /// </summary>
        UPGRADE = 0,
        SELL = 1,
        CANCEL = 2
    }
}
