/// <summary>
/// Ids of the achievements unlocked at each score. These are placeholders: the real ids live in
/// the store console.
/// </summary>
public class GameServices
{
    public const string ACHIEVEMENT_IDS_5 = "achievement_score_5";
    public const string ACHIEVEMENT_IDS_10 = "achievement_score_10";
    public const string ACHIEVEMENT_IDS_25 = "achievement_score_25";
    public const string ACHIEVEMENT_IDS_50 = "achievement_score_50";
    public const string ACHIEVEMENT_IDS_100 = "achievement_score_100";
    public const string ACHIEVEMENT_IDS_200 = "achievement_score_200";
    public const string ACHIEVEMENT_IDS_500 = "achievement_score_500";
}
