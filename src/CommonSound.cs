/// <summary>
/// 常用声音id
/// </summary>
public static class CommonSound
{
	#region 常规ui声音

	/// <summary>
	/// Each constant is a sound id path; every one except UI_LOGIN_MUSIC carries the "ui/" prefix.
	/// </summary>
	public const string UI_BUTTON = "ui/anjian";
	public const string UI_ENTER = "ui/sg_yx_jinru";
	public const string UI_SUCCESSED0 = "ui/shengjichenggong2";
	public const string UI_FAILED0 = "ui/sg_yx_shibai";
	public const string UI_MESSAGE="ui/sg_yx_xinxi";
	public const string UI_GET_GOLD="ui/huodejinbi5";
    public const string UI_SHAIZI = "ui/sg_yx_shaizi";
    public const string UI_CLEARANCE = "ui/tongguan";
    public const string UI_LOGIN_MUSIC = "yy-zhujiemian1";
    public const string UI_ROLE_MUSIC = "ui/sg_yy_denglujiemian";
    public const string UI_HIGH_QUALITY_DIG = "ui/wabao_huode_gaopin";

	#endregion
    
    #region 播放列表
    /// <summary>
    /// Holds eight of the constants above; UI_CLEARANCE, UI_LOGIN_MUSIC and UI_ROLE_MUSIC are not
    /// in it, so code that walks this list never reaches those three.
    /// </summary>
    public static string[] UISounds = new string[] { UI_BUTTON, UI_ENTER, UI_SUCCESSED0, 
        UI_FAILED0, UI_MESSAGE, UI_GET_GOLD, UI_SHAIZI,UI_HIGH_QUALITY_DIG};
    #endregion
}
