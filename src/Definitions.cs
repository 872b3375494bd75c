/// <summary>
/// Holds shared game definitions: string constants for achievement and leaderboard identifiers, a
/// four-way direction enum, and the enum of menu screens and play phases the game moves between.
/// </summary>
public static class GPGSIds
{
    public const string achievement_omg = "ACHIEVEMENT_OMG_ID";
    public const string achievement_in_a_rich_mans_world = "ACHIEVEMENT_IN_A_RICH_MANS_WORLD_ID";
    public const string achievement_shootem_all = "ACHIEVEMENT_SHOOTEM_ALL_ID";
    public const string achievement_you_can_do_more_than_that = "ACHIEVEMENT_YOU_CAN_DO_MORE_THAN_THAT_ID";
    public const string achievement_are_you_okay = "ACHIEVEMENT_ARE_YOU_OKAY_ID";
    public const string achievement_you_need_a_doctor = "ACHIEVEMENT_YOU_NEED_A_DOCTOR_ID";
    public const string achievement_now_you_know_me = "ACHIEVEMENT_NOW_YOU_KNOW_ME_ID";
    public const string achievement_thanks_for_playing_for_so_long = "ACHIEVEMENT_THANKS_FOR_PLAYING_FOR_SO_LONG_ID";
    public const string achievement_getting_better_with_colors = "ACHIEVEMENT_GETTING_BETTER_WITH_COLORS_ID";
    public const string achievement_easy_huh = "ACHIEVEMENT_EASY_HUH_ID";
    public const string achievement_woohoo = "ACHIEVEMENT_WOOHOO_ID";
    public const string achievement_keep_it_up = "ACHIEVEMENT_KEEP_IT_UP_ID";
    public const string achievement_ive_never_been_this_far = "ACHIEVEMENT_IVE_NEVER_BEEN_THIS_FAR_ID";
    public const string achievement_welcome_ = "ACHIEVEMENT_WELCOME_ID";
    public const string achievement_oops = "ACHIEVEMENT_OOPS_ID";
    public const string achievement_somewhere_over_the_rainbow = "ACHIEVEMENT_SOMEWHERE_OVER_THE_RAINBOW_ID";
    public const string achievement_this_isnt_the_end_yet = "ACHIEVEMENT_THIS_ISNT_THE_END_YET_ID";
    public const string achievement_shame_on_you = "ACHIEVEMENT_SHAME_ON_YOU_ID";
    public const string achievement_go_to_the_hospital = "ACHIEVEMENT_GO_TO_THE_HOSPITAL_ID";
    public const string achievement_which_color_do_you_like_most = "ACHIEVEMENT_WHICH_COLOR_DO_YOU_LIKE_MOST_ID";

    public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID";
}

/// <summary>
/// The values are implicit, so Left is 0 through Down at 3; reordering them changes any integer
/// that is stored or cast from them.
/// </summary>
public enum Direction
{
    Left, Right, Up, Down
}

public enum GameState
{
    /// <summary>
    /// MainMenu comes first, so it is 0 and is the default value of any GameState field that is
    /// never set.
    /// </summary>
    MainMenu,
    Skill,
    Store,
    Setting,

    /// <summary>
    /// Numbering keeps counting across the blank line, so IAP is 4, Playing is 5, End is 6 and
    /// EndSkill is 7.
    /// </summary>
    IAP,
    Playing,
    End,
    EndSkill,
}
