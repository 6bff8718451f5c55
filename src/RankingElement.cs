/*
 * Holds one ranking row of rank, name and score, set at construction or reset to blank values.
 */
using UnityEngine;

public class RankingElement {
    public int userRanking;
    public string userName;
    public int userScore;

    public RankingElement(int rank, string name, int score) {
        this.userRanking = rank;
        this.userName = name;
        this.userScore = score;
    }

    /// <summary>
    /// Delegates to Clear so a new blank row and a reset row match.
    /// </summary>
    public RankingElement() {
        this.Clear();
    }

    public void Clear() {
        this.userRanking = 0;
        this.userName = string.Empty;
        this.userScore = 0;
    }
}
