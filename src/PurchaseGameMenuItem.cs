namespace Spoids
{
    /// <summary>
    /// Popup the demo shows when a mission past the demo's is chosen: the unread messages window
    /// with its own text. It only tells the player; its Ok button closes it and nothing is bought
    /// or unlocked.
    /// </summary>
    class PurchaseGameMenuItem : UnreadMessageWindowMenuItem
    {
        public PurchaseGameMenuItem()
        {
            text = "This mission is not\nin the demo. Get the\nfull game to play it.".ToCharArray();
        }
    }
}
