using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvlarixCore
{
    public class LeaderBoardObj
    {
        public string PlayerName;
        public string PlayerScore;
        public Texture2D ProfileSprite;
    }

    /// <summary>
    /// On the leaderboard panel: writes the entries, the best score and the rank into its Text.
    /// </summary>
    public class LeaderBoardManager : MonoBehaviour
    {
        public static void DisplayLeaderBoard(List<LeaderBoardObj> leaderList, string title, string best, string rank, string link)
        {
            // Takes the first active LeaderBoardManager. With none active this is null and the
            // method throws.
            LeaderBoardManager manager = (LeaderBoardManager)FindObjectOfType(typeof(LeaderBoardManager));
            string rows = string.Empty;
            for (int i = 0; i < leaderList.Count; i++)
            {
                // Rows number from 1 in list order, one per line.
                rows += (i + 1) + ". " + leaderList[i].PlayerName + " " + leaderList[i].PlayerScore + "\n";
            }
            manager.GetComponent<Text>().text = rows + "Best: " + best + "\nRank: " + rank;
        }
    }
}
