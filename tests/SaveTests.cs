using System;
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

    static SaveDataManager Boot()
    {
        new GameObject("DataClass").AddComponent<DataClass>();
        var sdm = new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
        Host.RunFrames(2);
        return sdm;
    }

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
        var sdm = Boot();
        Play(DataClass.Instance.userData);
        sdm.SaveUserData();

        string xml = File.ReadAllText(SavePath);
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
        var sdm = Boot();
        Play(DataClass.Instance.userData);
        sdm.SaveUserData();
        Host.Reset();

        Boot();
        AssertPlayed(DataClass.Instance.userData);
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
        p.RemoveChild(p["stage6"]);
        Host.Logs.Clear();
        sdm.LoadConf(doc.OuterXml);
        Assert.Equal((0, 0, 0), (u.stageData[5].score, u.stageData[5].On, u.stageData[5].play));
        Assert.Equal(250, u.Wing);
        Assert.Contains("stage5 - is null!", Host.Logs);

        Play(u);
        sdm.LoadConf("");
        AssertPlayed(u);

        doc.DocumentElement["conf"].SetAttribute("wing", "many");
        Assert.Throws<FormatException>(() => sdm.LoadConf(doc.OuterXml));
    }

    [Fact]
    public void FirstRun_WritesAndLoadsTheStarterSave()
    {
        File.Delete(SavePath);
        Boot();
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
        var sdm = Boot();
        var u = DataClass.Instance.userData;
        Play(u);
        var cloud = ICloudManager.GetInstance();
        cloud.InitCloud();
        cloud.SaveCloud(sdm.GetXmlUserData());

        u.Wing = 5; u.stageData[5].score = 1; u.inventoryData[2].Slot = 0;
        bool? got = null;
        cloud.LoadCloud(ok => got = ok);
        Assert.Null(got);
        Host.RunFrame();
        Assert.True(got);
        AssertPlayed(u);
        Assert.Equal(sdm.GetXmlUserData(), File.ReadAllText(SavePath));

        cloud.SetString("greeting", "hi there");
        cloud.GetString("greeting");
        Host.RunFrame();
        Assert.Contains("Set UnityLog : hi there", Host.Logs);
    }

    [Fact]
    public void ICloud_NothingStored_AnswersFalseAndChangesNothing()
    {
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
}
