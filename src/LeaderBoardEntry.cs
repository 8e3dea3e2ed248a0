/*
 * Holds one leaderboard row as three strings, a gamer tag, a score kept as text and a region, all
 * set by the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System.Runtime.CompilerServices;








namespace Spoids
{
    class LeaderBoardEntry
    {
        public string gamerTag;
        public string score;
        public string region;
        
        public LeaderBoardEntry(string gT, string s, string r)
        {
            gamerTag = gT;
            score = s;
            region = r;
        }
    }
}
