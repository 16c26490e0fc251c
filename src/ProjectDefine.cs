/*
 * Holds the bundle version that the title screen compares against saved settings.
 */
using UnityEngine;

public class ProjectDefine {

	// @note Assets/SFA/App/version_up.sh で書き換え対象(PlayerSettings.bundleVersion)
    public static readonly string BUNDLE_VERSION = "1.8.2";
}
