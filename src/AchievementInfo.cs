/// <summary>
/// Achievement info.
/// </summary>
public class AchievementInfo {
	/// <summary>
	/// Type enum
	/// </summary>
	public enum Type { Score, Block, WrongFire, FeverTime, MaxLevel, MixBlock, CreditPage, GetAllSkill };
	
	/// <summary>
	/// The code.
	/// </summary>
	public string code;
	/// <summary>
	/// The code_google.
	/// </summary>
	public string code_google;
	/// <summary>
	/// The type.
	/// </summary>
	public Type type;
	/// <summary>
	/// The extra condition.
	/// </summary>
	public int extraCondition;
	/// <summary>
	/// The extra condition_string.
	/// </summary>
	public string extraCondition_str;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AchievementInfo"/> class.
	/// </summary>
	public AchievementInfo() {
		// ReadAchievementData always overwrites this from the Code column.
		code = "roloc.achv";
	}
}
