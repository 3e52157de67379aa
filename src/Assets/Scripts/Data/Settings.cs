/// <summary>
/// Concrete settings type; the Music and Sfx toggles that GameManager flips come from SettingsBase.
/// </summary>
public class Settings : SettingsBase<Settings> {
}
