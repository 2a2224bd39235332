/// <summary>
/// What the back key does in the current screen state (GameSettings.escapeType).
/// </summary>
public enum EscapeType
{
    Home,
    HomeSettings,
    SubMenu,
    Gaming,
    Setup,
    LevelSelect,
    SucceedPanel,
    FailurePanel,
    AD
}
