using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    public class LevelManager : MonoBehaviour
    {
        private void Awake()
        {
            Player2D.ScoreEvent += LogScore;
            Pyramid.ScoreEvent += LogScore;
            Pyramid.OnWin += LogWinner;
        }

        /// <summary>
        /// Respawns every listed player that still exists.
        /// </summary>
        public void Respawn()
        {
            foreach (Player2D player in Player2D.playerList)
            {
                if (player)
                {
                    player.Respawn();
                }
            }
        }

        private void LogScore(Player2D player)
        {
            Debug.Log(player.name + " score: " + player.Score);
        }

        private void LogWinner()
        {
            Player2D winner = null;
            foreach (Player2D player in Player2D.playerList)
            {
                if (player && (winner == null || player.Score > winner.Score))
                {
                    winner = player;
                }
            }
            Debug.Log("Winner: " + winner.name + " with " + winner.Score);
        }

        private void OnDestroy()
        {
            Player2D.ScoreEvent -= LogScore;
            Pyramid.ScoreEvent -= LogScore;
            Pyramid.OnWin -= LogWinner;
        }
    }
}
