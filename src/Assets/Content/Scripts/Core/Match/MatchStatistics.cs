using UnityEngine;

namespace Assets.Content.Scripts.Core.Match
{
    public class MatchStatistics
    {
        public int HomeShots { get; set; }
        public int GuestShots { get; set; }
        public int HomeGoals { get; set; }
        public int GuestGoals { get; set; }
        /// <summary>
        /// Misses are derived, so shots are expected to be counted for every attempt including
        /// goals.
        /// </summary>
        public int HomeMisses { get { return HomeShots - HomeGoals; } }
        public int GuestMisses { get { return GuestShots - GuestGoals; } }
        /// <summary>
        /// Percentage of home shots that scored, truncated toward zero: 3 goals from 7 shots gives
        /// 300/7 = 42.8, reported as 42. Before the first shot it is 0.
        /// </summary>
        public int HomeAccuracy { get { return HomeShots == 0 ? 0 : (int)(100 * HomeGoals / (HomeShots*1f)); } }
        public int GuestAccuracy { get { return GuestShots == 0 ? 0 : (int)(100 * GuestGoals / (GuestShots * 1f)); } }
    }
}
