/// <summary>
/// Instance caches the first active T found and searches again once that one is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviourBase where T : MonoBehaviourBase {

	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
