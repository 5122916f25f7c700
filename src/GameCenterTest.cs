/*
 * Exercises the manager from Update. Until signed in, it calls Init once. Once signed in, it
 * reports a score of 100 to TOPSCORE through Unity Social once, loads that board on success, and
 * walks the loaded scores when loading finishes.
 */
using UnityEngine;

public class GameCenterTest : MonoBehaviour
{
    bool authing = false;
    bool reporting = false;
    bool load_scores = false;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameCenterManager.I().IsUserAuth())
        {
            if (reporting == false)
            {
                UnityEngine.Social.ReportScore(100, "TOPSCORE", (bool success) =>
                {
                    if (success)
                    {
                        GameCenterManager.I().LoadScores("TOPSCORE");
                        load_scores = true;
                    }
                });

                reporting = true;
            }

            // Waits for the LoadScores callback to clear ScoreLoading before reading LoadedScores.
            if (load_scores && GameCenterManager.I().ScoreLoading == false)
            {
                foreach (var a in GameCenterManager.I().LoadedScores)
                {
                }
                load_scores = false;
            }
        }
        else if (authing == false)
        {
            GameCenterManager.I().Init();
            authing = true;
        }
    }
}
