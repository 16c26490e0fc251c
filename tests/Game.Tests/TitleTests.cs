/*
 * Checks that local settings are saved and read back, that unreadable settings are rebuilt from
 * defaults, and how the title sequence's version check treats cached master data.
 * ForgetLoadedSetting drops the cached setting object so the next GetLocalSetting goes to disk.
 * RunVersionCheck writes a saved version and a master file, runs the title task to its first wait,
 * and reports whether the file is still there.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Title;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class TitleTests
{
    // The settings are read from disk once and then kept; this makes the next read go to disk.
    static void ForgetLoadedSetting()
    {
        // Nulls the private cached field on the singleton instance.
        typeof(DalnomexDataManager).GetField("_settingData", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(DalnomexDataManager.Instance, null);
    }

    [Fact]
    public void SavedLocalSettingIsReadBack()
    {
        var setting = DalnomexDataManager.GetLocalSetting();
        setting.bgmVolume = 0.25f;
        setting.gameSpeed = 3;
        setting.abilityLastSelectCharacterId = "miy";
        DalnomexDataManager.SaveLocalSetting();
        ForgetLoadedSetting();

        var read = DalnomexDataManager.GetLocalSetting();

        // A different object shows the values came from disk rather than from the cache.
        Assert.NotSame(setting, read);
        Assert.Equal((0.25f, 3, "miy", ProjectDefine.BUNDLE_VERSION),
            (read.bgmVolume, read.gameSpeed, read.abilityLastSelectCharacterId, read.version));
    }

    [Fact]
    public void UnreadableLocalSettingFallsBackToDefaultsAndIsWrittenAgain()
    {
        // A plain string where a settings object belongs makes the read fail, so defaults are
        // used.
        TalsaRa.LocalSaveManager.Save(GameDefine.LOCAL_SETTINGS_PATH, "not settings");
        ForgetLoadedSetting();

        var read = DalnomexDataManager.GetLocalSetting();

        // The default bgmVolume is 1, and the version is stamped with the bundle version.
        Assert.Equal((1f, ProjectDefine.BUNDLE_VERSION), (read.bgmVolume, read.version));
        // Reading from disk again still gives the bundle version, so the rebuilt defaults were
        // saved.
        ForgetLoadedSetting();
        Assert.Equal(ProjectDefine.BUNDLE_VERSION, DalnomexDataManager.GetLocalSetting().version);
    }

    static bool RunVersionCheck(string savedVersion)
    {
        TalsaRa.LocalSaveManager.Save(GameDefine.LOCAL_SETTINGS_PATH, new LocalSettingData { version = savedVersion });
        ForgetLoadedSetting();
        // Only the first master path is used; a file existing there stands for cached master data.
        string masterPath = DalnomexDataManager.MASTER_FILE_PATH.Values.First();
        // The contents do not matter, only that a file exists at that path.
        TalsaRa.LocalSaveManager.Save(masterPath, new LocalSettingData());
        Assert.True(TalsaRa.LocalSaveManager.Exist(masterPath));

        // The asset system is set up before the title (as the first scene does), against a local
        // address where no server listens.
        if (!Evvivia.SetupHelper.HasInstance)
        {
            // Runs only once, since the SetupHelper instance stays alive for later calls.
            Environment.SetEnvironmentVariable("GAME_ASSET_HOST", "http://127.0.0.1:9/");
            EngineHost.CreateSceneObject("Evvivia", typeof(Evvivia.SetupHelper));
        }
        var title = EngineHost.CreateSceneObject("Title", typeof(TitleManager)).GetComponent<TitleManager>();
        // TitleTask is a private coroutine that takes a completion callback; a no-op is passed
        // because only the file check matters.
        var task = (IEnumerator)typeof(TitleManager).GetMethod("TitleTask", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(title, new object[] { (Action<bool>)(ok => { }) });
        // Runs the task up to its first wait (the sound load), past the version check.
        task.MoveNext();
        UnityEngine.Object.Destroy(title.gameObject);
        return TalsaRa.LocalSaveManager.Exist(masterPath);
    }

    [Fact]
    public void VersionChangeClearsCachedMasterData()
    {
        // A saved version other than the bundle version must delete the master file and restamp
        // the setting.
        bool kept = RunVersionCheck("1.8.1");

        Assert.False(kept);
        Assert.Equal(ProjectDefine.BUNDLE_VERSION, DalnomexDataManager.GetLocalSetting().version);
    }

    [Fact]
    public void SameVersionKeepsCachedMasterData()
    {
        Assert.True(RunVersionCheck(ProjectDefine.BUNDLE_VERSION));
    }
}
