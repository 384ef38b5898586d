/// <summary>
/// Asks once for a rating after enough levels were played.
/// </summary>
public static class ReviewApp
{
    public const int levelsBeforeAsking = 10;

    public static void Increment()
    {
        if (PlayerPrefs.GetBool("REVIEW_ASKED"))
            return;

        int played = PlayerPrefs.GetInt("REVIEW_LEVELS_PLAYED") + 1;
        PlayerPrefs.SetInt("REVIEW_LEVELS_PLAYED", played);
        if (played >= levelsBeforeAsking)
        {
            PlayerPrefs.SetBool("REVIEW_ASKED", true);
            SocialPlugin.Rate();
        }
    }
}
