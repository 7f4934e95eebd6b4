using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Everything kept between runs of the game. It lives in one XML file, which every setter
/// rewrites at once, so nothing is lost if the game is closed without warning.
/// </summary>
public class GameDataModel
{
    /// <summary>
    /// Progress, bests and the last build of one stage of one planet. The bests stay null until a
    /// run first completes the stage.
    /// </summary>
    public class StageRecord
    {
        public GameManager.PLanetType Planet;
        public int Stage;
        public bool IsCompleted;
        public int? BestTime;
        public int? BestDamage;
        public int? BestBudget;
        public List<AnchorData> Anchors = new List<AnchorData>();
        public List<WheelData> Wheels = new List<WheelData>();
        public List<JointData> Joints = new List<JointData>();
        public List<RocketData> Rockets = new List<RocketData>();
    }

    // The fields are public only because XmlSerializer writes nothing else; the game reads and
    // writes them through the properties below, which save.
    public bool HelpShown;
    public bool RemovedAds;
    public bool UnlockedLevels;
    public bool RatedGame;
    public bool RewardVideoAvailable;
    public int Coins;
    public List<StageRecord> Stages = new List<StageRecord>();

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "savedata.xml"); }
    }

    [XmlIgnore]
    public bool IsHelpShown { get { return HelpShown; } set { HelpShown = value; Save(); } }

    [XmlIgnore]
    public bool HasRemovedAds { get { return RemovedAds; } set { RemovedAds = value; Save(); } }

    [XmlIgnore]
    public bool HasUnlockedLevels { get { return UnlockedLevels; } set { UnlockedLevels = value; Save(); } }

    [XmlIgnore]
    public bool HasRatedGame { get { return RatedGame; } set { RatedGame = value; Save(); } }

    [XmlIgnore]
    public bool IsRewardVideoAvailable { get { return RewardVideoAvailable; } set { RewardVideoAvailable = value; Save(); } }

    [XmlIgnore]
    public int AddedCoins { get { return Coins; } set { Coins = value; Save(); } }

    /// <summary>
    /// Fresh data when nothing has been saved yet.
    /// </summary>
    public static GameDataModel Load()
    {
        if (!File.Exists(FilePath))
        {
            return new GameDataModel();
        }
        using (var stream = File.OpenRead(FilePath))
        {
            return (GameDataModel)new XmlSerializer(typeof(GameDataModel)).Deserialize(stream);
        }
    }

    private void Save()
    {
        using (var stream = File.Create(FilePath))
        {
            new XmlSerializer(typeof(GameDataModel)).Serialize(stream, this);
        }
    }

    // A stage without a record gets an empty one, which is written with the next save.
    private StageRecord GetRecord(GameManager.PLanetType planet, int stage)
    {
        var record = Stages.FirstOrDefault(s => s.Planet == planet && s.Stage == stage);
        if (record == null)
        {
            record = new StageRecord { Planet = planet, Stage = stage };
            Stages.Add(record);
        }
        return record;
    }

    public bool IsStageCompleted(GameManager.PLanetType planet, int stage)
    {
        return GetRecord(planet, stage).IsCompleted;
    }

    public void SetCompletedStage(GameManager.PLanetType planet, int stage, bool completed)
    {
        GetRecord(planet, stage).IsCompleted = completed;
        Save();
    }

    public int? GetBestTime(GameManager.PLanetType planet, int stage)
    {
        return GetRecord(planet, stage).BestTime;
    }

    public void SetBestTime(GameManager.PLanetType planet, int stage, int time)
    {
        GetRecord(planet, stage).BestTime = time;
        Save();
    }

    public int? GetBestDamage(GameManager.PLanetType planet, int stage)
    {
        return GetRecord(planet, stage).BestDamage;
    }

    public void SetBestDamage(GameManager.PLanetType planet, int stage, int damage)
    {
        GetRecord(planet, stage).BestDamage = damage;
        Save();
    }

    public int? GetBestBudget(GameManager.PLanetType planet, int stage)
    {
        return GetRecord(planet, stage).BestBudget;
    }

    public void SetBestBudget(GameManager.PLanetType planet, int stage, int budget)
    {
        GetRecord(planet, stage).BestBudget = budget;
        Save();
    }

    /// <summary>
    /// Keeps the handler's build. Shadows (the half-transparent preview of the part being placed)
    /// are left out, and so are joints to a shadow anchor.
    /// </summary>
    public void SaveStage(BuildingHandler handler, int stage, GameManager.PLanetType planet)
    {
        var record = GetRecord(planet, stage);
        record.Anchors = handler.Anchors.Select(a => a.GetComponent<Anchor>()).Where(a => !a.IsShadow).Select(a => new AnchorData(a)).ToList();
        record.Wheels = handler.Wheels.Select(w => w.GetComponent<Wheel>()).Where(w => !w.IsShadow).Select(w => new WheelData(w)).ToList();
        record.Joints = handler.AllJoints.Where(j => !j.a.GetComponent<Anchor>().IsShadow && !j.b.GetComponent<Anchor>().IsShadow).Select(j => new JointData(j)).ToList();
        record.Rockets = handler.Rockets.Select(r => r.GetComponent<Rocket>()).Where(r => !r.IsShadow).Select(r => new RocketData(r)).ToList();
        Save();
    }

    /// <summary>
    /// Gives back the build kept by SaveStage; every list is empty for a stage never saved.
    /// </summary>
    public void LoadStage(out List<AnchorData> anchors, out List<WheelData> wheels, out List<JointData> joints, out List<RocketData> rockets, int stage, GameManager.PLanetType planet)
    {
        var record = GetRecord(planet, stage);
        anchors = record.Anchors;
        wheels = record.Wheels;
        joints = record.Joints;
        rockets = record.Rockets;
    }
}
