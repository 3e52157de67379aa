/// <summary>
/// Adds nothing to SingletonMonoBehaviour beyond the inherited Instance lookup.
/// </summary>
public class GuiManagerBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviourBase {
}
