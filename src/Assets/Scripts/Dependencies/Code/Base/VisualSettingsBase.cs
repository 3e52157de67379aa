/// <summary>
/// Declares no members, so a subclass inherits nothing from it.
/// </summary>
public class VisualSettingsBase<T> {
}
