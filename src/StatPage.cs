/*
 * On Start, reports a page event to AnalyticsService and fills five Text fields with Stat's
 * formatted lifetime figures.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPage : MonoBehaviour {

    public Text UIBestScore;
    public Text UIGamePlayed;
    public Text UITotalScore;
    public Text UIAvg;
    public Text UITimeSpent;

	void Start ()
    {
        AnalyticsService.Report("Mazik - Stat");
        UIBestScore.text = Stat.GetBestScore();
        UIGamePlayed.text = Stat.GetTotalGamePlayed();
        UITotalScore.text = Stat.GetTotalScore();
        UIAvg.text = Stat.GetAVG();
        UITimeSpent.text = Stat.GetTimeSpent();
    }
	
}
