/*
 * Declares an empty player-data class whose behaviour all comes from its generic base.
 */
using UnityEngine;

public class PersistentPlayerData : PersistentSingletonMonoBehaviour<PersistentPlayerData> {
}
