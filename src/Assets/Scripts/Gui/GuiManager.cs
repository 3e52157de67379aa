/*
 * Empty GUI manager whose behaviour comes from its generic base.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

public class GuiManager : GuiManagerBase<GuiManager> {
}
