/// <summary>
/// Empty visual-settings class whose behaviour all comes from its generic base.
/// </summary>
public class VisualSettings : VisualSettingsBase<VisualSettings> {
}
