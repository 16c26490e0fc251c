using System;
using System.IO;
using System.Reflection;
using Home;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ArenaProbe
{
    static StringWriter s_Log = new StringWriter();
    static void Print(string title)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        typeof(Player).GetMethod("PrintScreen", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        Console.SetOut(old);
        s_Log.WriteLine("=== " + title);
        s_Log.WriteLine(sw.ToString());
    }

    [Fact]
    public void Probe()
    {
        string which = Environment.GetEnvironmentVariable("PROBE") ?? "tower";
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) s_Log.WriteLine("[" + t + "] " + m + "\n" + st); };
        var server = StartTests.StartToNotices(out var home);
        try
        {
            StartTests.CloseNotices(home);
            if (which == "tower") Home.Tower.TowerHelper.TrySwitchTowerTop(home);
            if (which == "event") Home.Event.EventHelper.TrySwitchEventTop(home, "event_01");
            if (which == "rival")
            {
                home.SwitchDisplayBlack(HomeSceneManager.DisplayState.ARENA_RIVAL);
                Player.RunUntil(() => false, 200);
                var cell = UnityEngine.Object.FindObjectOfType<Home.ArenaRivalListRealCell>();
                var area = UnityEngine.Object.FindObjectOfType<TalsaRa.ListDragArea>();
                var dobj = UnityEngine.Object.FindObjectOfType<TalsaRa.ListDragObject>();
                s_Log.WriteLine("cell " + cell + " area " + area.DragRect + " scrollEnable " + dobj.scrollEnable + " cellpos " + cell.transform.position + " cam " + UICamera.currentCamera);
                s_Log.WriteLine("tap " + UICamera.Tap(cell.gameObject) + " click " + dobj.IsClickEnable + " state " + home.currentState);
                Player.RunUntil(() => false, 100);
                s_Log.WriteLine("state " + home.currentState);
                UnityEngine.Object.FindObjectOfType<Home.ArenaRivalDisplay>().CellClickAction((Home.ArenaRivalListVirtualCell)typeof(TalsaRa.ListDragArea).GetMethod("GetVirtualCell").Invoke(area, new object[] { 0 }));
                Player.RunUntil(() => false, 150);
                Print("confirm " + home.currentState);
                var btn = GameObject.Find("_confirmButton");
                s_Log.WriteLine("start button " + btn);
                if (btn != null) { UICamera.Tap(btn); Player.RunUntil(() => false, 600); Print("after start " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); }
            }
            if (which == "ec") home.SwitchDisplayBlack(HomeSceneManager.DisplayState.END_CONTENT_TOP);
            Player.RunUntil(() => false, 200);
            Print(which + " " + home.currentState);
        }
        finally
        {
            File.WriteAllText("/tmp/arena-scratch/probe-" + which + ".txt", s_Log.ToString());
            StartTests.Stop(server);
        }
    }
}
