/*
 * Checks saving and loading of user data. Boot starts DataClass and SaveDataManager and runs two
 * frames, so the save is loaded, or on a first run the starter save is written and loaded. Play
 * and AssertPlayed set and verify one shared set of values across stages, ships, inventory and
 * config. The tests push these values through SaveUserData, LoadConf, culture changes and the
 * iCloud manager. The later tests build small PlayMaker machines with the Fsm helper to exercise
 * the DataClass reflection actions and the battle music action.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class SaveTests : SceneTest
{
    static string SavePath => Path.Combine(Application.persistentDataPath, "savedata.xml");

    /// <summary>
    /// firstRun deletes the save so startup writes the starter save; the two frames let the
    /// components start and load.
    /// </summary>
    static SaveDataManager Boot(bool firstRun = false)
    {
        if (firstRun) File.Delete(SavePath);
        new GameObject("DataClass").AddComponent<DataClass>();
        var sdm = new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
        Host.RunFrames(2);
        return sdm;
    }

    /// <summary>
    /// Indexes are zero-based in memory, but the XML names count from one: stageData[5] is stage6,
    /// buyPlaneData[3] is buyplane4 and inventoryData[2] is inventory3.
    /// </summary>
    static void Play(UserData u)
    {
        u.Wing = 250; u.Lastship = 3;
        u.stageData[5].score = 1200; u.stageData[5].On = 2; u.stageData[5].play = 3;
        u.buyPlaneData[3].Plane = 3; u.buyPlaneData[3].Primaryweaponlv = 4;
        u.inventoryData[2].Slot = 7; u.todayAd = 2;
    }

    static void AssertPlayed(UserData u)
    {
        Assert.Equal((250, 3, 1200, 2, 3), (u.Wing, u.Lastship, u.stageData[5].score, u.stageData[5].On, u.stageData[5].play));
        Assert.Equal((3, 4, 7, 2), (u.buyPlaneData[3].Plane, u.buyPlaneData[3].Primaryweaponlv, u.inventoryData[2].Slot, u.todayAd));
    }

    [Fact]
    public void SaveUserData_WritesTheChangedDataThroughThePlugin()
    {
        var sdm = Boot(true);
        Play(DataClass.Instance.userData);
        sdm.SaveUserData();

        string xml = File.ReadAllText(SavePath);
        // The file holds exactly the XML that GetXmlUserData builds.
        Assert.Equal(sdm.GetXmlUserData(), xml);
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        var p = doc.DocumentElement["Player1"];
        Assert.Equal("3", p.GetAttribute("lastship"));
        Assert.Equal(("1200", "2", "3"), (p["stage6"].GetAttribute("score"), p["stage6"].GetAttribute("on"), p["stage6"].GetAttribute("play")));
        Assert.Equal(("3", "4"), (p["buyplane4"].GetAttribute("plane"), p["buyplane4"].GetAttribute("primaryweaponlv")));
        Assert.Equal("7", p["inventory3"].GetAttribute("slot"));
        Assert.Equal(("250", "2"), (doc.DocumentElement["conf"].GetAttribute("wing"), doc.DocumentElement["conf"].GetAttribute("TodayAd")));
    }

    [Fact]
    public void NewGame_LoadsTheSaveThroughThePlugin()
    {
        var sdm = Boot(true);
        Play(DataClass.Instance.userData);
        DataClass.Instance.userData.attack = 1.5f;
        // Saving under de-DE and loading under en-US checks that an attack of 1.5 survives a
        // culture that writes decimals with a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        sdm.SaveUserData();
        // After Host.Reset, the second Boot has to take every value from the file.
        Host.Reset();

        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Boot();
        AssertPlayed(DataClass.Instance.userData);
        Assert.Equal(1.5f, DataClass.Instance.userData.attack);
    }

    [Fact]
    public void LoadConf_MissingStagesLoadZeros_BadNumbersThrow_EmptyChangesNothing()
    {
        var sdm = Boot();
        var u = DataClass.Instance.userData;
        Play(u);
        var doc = new XmlDocument();
        doc.LoadXml(sdm.GetXmlUserData());
        var p = doc.DocumentElement["Player1"];
        // Without stage6, LoadConf loads zeros for that stage and logs it under the zero-based
        // index 5, while the other values still load.
        p.RemoveChild(p["stage6"]);
        Host.Logs.Clear();
        sdm.LoadConf(doc.OuterXml);
        Assert.Equal((0, 0, 0), (u.stageData[5].score, u.stageData[5].On, u.stageData[5].play));
        Assert.Equal(250, u.Wing);
        Assert.Contains("stage5 - is null!", Host.Logs);

        Play(u);
        // An empty string leaves the in-memory data unchanged.
        sdm.LoadConf("");
        AssertPlayed(u);

        // A non-numeric wing count throws FormatException rather than being skipped.
        doc.DocumentElement["conf"].SetAttribute("wing", "many");
        Assert.Throws<FormatException>(() => sdm.LoadConf(doc.OuterXml));
    }

    [Fact]
    public void FirstRun_WritesAndLoadsTheStarterSave()
    {
        // The starter save is written and read back under de-DE.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Boot(true);
        var u = DataClass.Instance.userData;
        Assert.True(File.Exists(SavePath));
        Assert.Equal((1, 100, 100, 1f, 10000, 1), (u.Lastship, u.life, u.maxlife, u.attack, u.Wing, u.banner));
        for (int i = 0; i < 2; i++)
            Assert.Equal((1, 1), (u.buyPlaneData[i].Plane, u.buyPlaneData[i].Primaryweaponlv));
        Assert.Equal(0, u.buyPlaneData[2].Plane);
    }

    [Fact]
    public void SendTestMessage_ReachesThePlugin()
    {
        Boot().SendTestMessage("hello plugin");
        Assert.Contains(Host.Logs, l => l.Contains("hello plugin"));
    }

    static string CloudPath => Path.Combine(Application.persistentDataPath, "icloud.txt");

    [Fact]
    public void ICloud_SavesAndLoadsBackTheProgress()
    {
        var sdm = Boot(true);
        var u = DataClass.Instance.userData;
        Play(u);
        var cloud = ICloudManager.GetInstance();
        cloud.InitCloud();
        // SaveCloud stores the current XML; the fields are then changed so the load has something
        // to restore.
        cloud.SaveCloud(sdm.GetXmlUserData());

        u.Wing = 5; u.stageData[5].score = 1; u.inventoryData[2].Slot = 0;
        bool? got = null;
        // The callback runs on the next frame, not during LoadCloud, and the restore also rewrites
        // the local save file.
        cloud.LoadCloud(ok => got = ok);
        Assert.Null(got);
        Host.RunFrame();
        Assert.True(got);
        AssertPlayed(u);
        Assert.Equal(sdm.GetXmlUserData(), File.ReadAllText(SavePath));

        cloud.SetString("greeting", "hi there");
        cloud.GetString("greeting");
        Host.RunFrame();
        // GetString answers through a log line on the next frame.
        Assert.Equal("Set UnityLog : hi there", Host.Logs.Last());
    }

    [Fact]
    public void ICloud_NothingStored_AnswersFalseAndChangesNothing()
    {
        // Without the cloud file, LoadCloud answers false and leaves both the data and the local
        // save as they were.
        File.Delete(CloudPath);
        var sdm = Boot();
        var u = DataClass.Instance.userData;
        Play(u);
        sdm.SaveUserData();
        string saved = File.ReadAllText(SavePath);
        bool? got = null;
        ICloudManager.GetInstance().LoadCloud(ok => got = ok);
        Host.RunFrame();
        Assert.False(got);
        AssertPlayed(u);
        Assert.Equal(saved, File.ReadAllText(SavePath));
    }

    static FsmVar Var(Type t, object v) { var f = new FsmVar(t); f.SetValue(v); return f; }

    /// <summary>
    /// Each state lists its transitions in links as pairs of event and target state.
    /// </summary>
    static PlayMakerFSM Fsm(params (string name, FsmStateAction[] actions, string[] links)[] states)
    {
        var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
        foreach (var st in states)
        {
            var s = fsm.Fsm.AddState(st.name, st.actions);
            for (int i = 0; i < st.links.Length; i += 2) s.AddTransition(st.links[i], st.links[i + 1]);
        }
        return fsm;
    }

    [Fact]
    public void PMDataClassBoolTest_MovesTheFsmAsTheMethodAnswers()
    {
        var dc = new GameObject("DataClass").AddComponent<DataClass>();
        var tag = new FsmString { Value = "Player" };
        // check repeats every frame and can only send YES, so it stays put while the tag differs.
        var fsm = Fsm(
            ("check", new FsmStateAction[] { new PMDataClassBoolTest { methodName = "CompareTag", parameters = new[] { new FsmVar(typeof(string)) { NamedVar = tag } }, trueEvent = new FsmEvent("YES"), everyFrame = true } }, new[] { "YES", "yes" }),
            ("yes", new FsmStateAction[] { new PMDataClassBoolTest { methodName = "CompareTag", parameters = new[] { Var(typeof(string), "Enemy") }, trueEvent = new FsmEvent("YES"), falseEvent = new FsmEvent("NO") } }, new[] { "NO", "no", "YES", "x" }),
            ("no", new FsmStateAction[0], new string[0]));
        Host.RunFrames(3);
        Assert.Equal("check", fsm.ActiveStateName);

        // Once the tag matches, check sends YES to yes in the same frame; yes tests for Enemy,
        // fails and sends NO, ending in no.
        dc.gameObject.tag = "Player";
        Host.RunFrame();
        Assert.Equal("no", fsm.ActiveStateName);
    }

    [Fact]
    public void PMDataClassIntTest_SendsEveryMatchingEvent()
    {
        int id = new GameObject("DataClass").AddComponent<DataClass>().GetInstanceID();
        // The compare values are id, id + 1, id. The first and third match, so A and then B are
        // sent: A moves check to a and B moves a to b, while X is never sent.
        var fsm = Fsm(
            ("check", new FsmStateAction[] { new PMDataClassIntTest { methodName = "GetInstanceID", parameters = new FsmVar[0], compareTo = new FsmInt[] { id, id + 1, id }, sendEvent = new[] { new FsmEvent("A"), new FsmEvent("X"), new FsmEvent("B") } } }, new[] { "A", "a" }),
            ("a", new FsmStateAction[0], new[] { "X", "x", "B", "b" }),
            ("b", new FsmStateAction[0], new string[0]),
            ("x", new FsmStateAction[0], new string[0]));
        // No compare value matches, so this machine stays in check.
        var none = Fsm(("check", new FsmStateAction[] { new PMDataClassIntTest { methodName = "GetInstanceID", parameters = new FsmVar[0], compareTo = new FsmInt[] { id + 1 }, sendEvent = new[] { new FsmEvent("A") } } }, new[] { "A", "a" }),
            ("a", new FsmStateAction[0], new string[0]));
        Host.RunFrames(2);
        Assert.Equal("b", fsm.ActiveStateName);
        Assert.Equal("check", none.ActiveStateName);
    }

    [Fact]
    public void PMDataClassTests_CheckTheMethodNameSignatureAndReturnType()
    {
        new GameObject("DataClass").AddComponent<DataClass>();
        // An unknown method logs an error and sends neither event.
        var fsm = Fsm(("check", new FsmStateAction[] { new PMDataClassBoolTest { methodName = "NoSuchMethod", parameters = new FsmVar[0], trueEvent = new FsmEvent("T"), falseEvent = new FsmEvent("F") } }, new[] { "T", "t", "F", "f" }),
            ("t", new FsmStateAction[0], new string[0]), ("f", new FsmStateAction[0], new string[0]));
        Host.RunFrames(2);
        Assert.Equal("check", fsm.ActiveStateName);
        Assert.Contains(Host.Logs, l => l.Contains("Method Name is invalid: NoSuchMethod"));

        PMDataClassBoolTest Bool(string m, params FsmVar[] p) => new PMDataClassBoolTest { methodName = m, parameters = p };
        // ErrorCheck returns an empty string only when the method exists, the parameters match and
        // the return type fits the action: CompareTag(string) returns bool, GetInstanceID returns
        // int.
        Assert.StartsWith("Parameter count does not match", Bool("CompareTag").ErrorCheck());
        Assert.StartsWith("Parameters do not match method signature.\nParameter 1 (System.Int32)", Bool("CompareTag", Var(typeof(int), 1)).ErrorCheck());
        Assert.StartsWith("Store Result is of the wrong type", Bool("GetInstanceID").ErrorCheck());
        Assert.Equal("", Bool("CompareTag", Var(typeof(string), "x")).ErrorCheck());
        Assert.StartsWith("Store Result is of the wrong type", new PMDataClassIntTest { methodName = "CompareTag", parameters = new[] { Var(typeof(string), "x") } }.ErrorCheck());
        Assert.Equal("", new PMDataClassIntTest { methodName = "GetInstanceID", parameters = new FsmVar[0] }.ErrorCheck());
    }

    [Fact]
    public void PMBattleMusicPlay_PlaysTheNextClipOnEachEntry_OrReplaysOnExit()
    {
        var setting = new GameObject("SettingData").AddComponent<SettingData>();
        var clips = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" }, new AudioClip { name = "c" } };
        var boss = new[] { new AudioClip { name = "x" }, new AudioClip { name = "y" }, new AudioClip { name = "z" } };
        // menu goes to battle or boss, and both return to menu on END.
        var fsm = Fsm(("menu", new FsmStateAction[0], new[] { "GO", "battle", "BOSS", "boss" }),
            ("battle", new FsmStateAction[] { new PMBattleMusicPlay { musicSource = clips, volume = 0.5f } }, new[] { "END", "menu" }),
            ("boss", new FsmStateAction[] { new PMBattleMusicPlay { musicSource = boss, volume = 0.25f, actionInStateExit = true } }, new[] { "END", "menu" }));
        Host.RunFrame();
        AudioClip Playing() => Music.clip;

        // masterVolume takes the action's volume, while a musicVolume of 0 mutes the source.
        setting.musicVolume = 0;
        fsm.SendEvent("GO");
        // The first clip index is read back rather than assumed; each later entry plays the next
        // clip, wrapping after the third.
        int first = Array.IndexOf(clips, Playing());
        Assert.Equal((0.5f, 0f), (MusicManager.masterVolume, Music.volume));
        fsm.SendEvent("END");
        setting.musicVolume = 0.3f;
        for (int i = 1; i <= 3; i++)
        {
            fsm.SendEvent("GO");
            Assert.Same(clips[(first + i) % 3], Playing());
            fsm.SendEvent("END");
        }
        Assert.Equal(0.5f, Music.volume);

        // The boss action runs on exit: entering leaves the battle clip playing, and leaving plays
        // a boss clip at its own volume of 0.25.
        fsm.SendEvent("BOSS");
        Assert.Same(clips[first], Playing());
        setting.musicVolume = 0;
        fsm.SendEvent("END");
        Assert.Same(boss[first], Playing());
        Assert.Equal(0f, Music.volume);
        Assert.Equal(0.25f, MusicManager.masterVolume);
        fsm.SendEvent("GO");
        Assert.Same(clips[(first + 1) % 3], Playing());
        // A 90-second clip is still playing after 95 seconds.
        Playing().length = 90;
        Host.RunSeconds(95);
        Assert.True(Music.isPlaying);
        // masterVolume is static, so it is restored for the following tests.
        MusicManager.masterVolume = 1f;
    }
}
