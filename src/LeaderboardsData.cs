using System.Collections.Generic;

namespace Spoids
{
    /// <summary>
    /// Stores the entire list of leaderboards data.
    /// </summary>
    static class LeaderBoardsData
    {
        /// <summary>
        /// Starts empty, so callers get a list even before any data is set.
        /// </summary>
        private static List<LeaderBoardEntry> completeListing = new List<LeaderBoardEntry>();

        /// <summary>
        /// Returns the complete stored list.
        /// </summary>
        public static List<LeaderBoardEntry> getCompleteListing()
        {
            return completeListing;
        }  // end getCompleteListing

        public static void setData(List<LeaderBoardEntry> table)
        {
            // Stores the given reference, not a copy, so later changes to the caller's list show
            // up here.
            completeListing = table;
        }  // end setData
    }  // end static class LeaderBoardsData
}  // end namespace Spoids
