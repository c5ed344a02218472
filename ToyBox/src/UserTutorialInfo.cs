/// <summary>
/// このログイン中に表示済みのチュートリアル(ログインのたびに作り直す)
/// </summary>
public class UserTutorialInfo
{
    /// <summary>
    /// Every flag starts false, so a new instance marks every tutorial as not yet shown.
    /// </summary>
    public bool DoneAboutGameCommon { get; set; }
    public bool DoneAboutMeterCommon { get; set; }
    public bool DoneFirstCondition { get; set; }
    public bool DoneFirstGetKeyChara { get; set; }
    public bool DoneFirstHideMode { get; set; }
}
