/// <summary>
/// Keeps the found instance across level loads; any other copy destroys its GameObject in Awake.
/// </summary>
public class PersistentSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviourBase {

	void Awake() {
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
