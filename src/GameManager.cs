/*
 * Holds the state of a lunar-lander-style stage game for the whole session: the chosen planet and
 * stage, per-run counters, the badge total and the loaded save data. PlayStage resets the run
 * counters, sets 2D gravity for the planet, and then loads either the help scene or the stage
 * scene. EndStage takes the elapsed time and this run's damage and budget and compares them with
 * the fixed per-planet, per-stage limit tables. It writes new bests and completions into SavedData
 * and recounts badges from the saved records. EarnedBadgets is the gain in the total between the
 * start and the end of EndStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class GameManager {


    #region Singleton

    /// <summary>
    /// Number of stages on each planet. CalcBadgets(planet) walks stages 1 through this value, and
    /// each limit table has cases for exactly these stages. Any other stage number falls to the
    /// table's default.
    /// </summary>
    public const int StagesPerPlanet = 8;

    /// <summary>
    /// Created on the first read of Instance and reused after that. The constructor is private, so
    /// Instance is the only way to get one.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Backing field for IsGameOn. It is kept separate so the setter can spot the off-to-on change.
    /// </summary>
    private bool _isGameOn;

    /// <summary>
    /// Full fuel amount. PlayStage copies it into Fuel at the start of every stage, so a change
    /// here takes effect from the next stage.
    /// </summary>
    public static float MaxFuel = 50f;

    /// <summary>
    /// Set by EndStage after some successful runs and cleared by PlayStage when a stage at or below
    /// the current one is replayed.
    /// </summary>
    public bool ShowAd;

    public bool CantHurt;
    public bool Completed;

    /// <summary>
    /// Per-run figures that EndStage compares with the limit tables. PlayStage resets Budget and
    /// Damage to 0. Time is written only by EndStage, in whole seconds.
    /// </summary>
    public int Budget;
    public int Damage;
    public int Time;
    public float Fuel;
    /// <summary>
    /// Badges gained by the most recent EndStage, computed as a before/after difference of
    /// TotalBadgets.
    /// </summary>
    public int EarnedBadgets;

    /// <summary>
    /// The stage of the current or last run, numbered from 1. PlayNextStage adds one to it.
    /// </summary>
    public int Stage = 1;

    /// <summary>
    /// Start of the run's clock. PlayStage, ResetTimeStamp and switching IsGameOn from off to on
    /// set it, and GetRunningTime measures from it.
    /// </summary>
    private DateTime _timestamp;

    /// <summary>
    /// The declared order sets the integer values 0 to 5. CalcBadgets() relies on these by casting
    /// 0..5 back to planets, so reordering or inserting members changes which planets get counted.
    /// </summary>
    public enum PLanetType {
        Moon,
        Mars,
        Europa,
        Titan,
        Callisto,
        Trappis
    }

    /// <summary>
    /// Defaults to Moon, value 0, until something assigns it. GetGravity, the limit tables and
    /// every SavedData lookup are keyed by it.
    /// </summary>
    public PLanetType Planet;

    /// <summary>
    /// Per-run badge flags. PlayStage clears them and EndStage sets each one only when this run is
    /// the first to meet that badge's condition.
    /// </summary>
    public bool EarnedSuccessBadget;
    public bool EarnedTimeBadget;
    public bool EarnedBudgetBadget;
    public bool EarnedDamageBadget;

    /// <summary>
    /// Loaded once in the constructor and then read and changed in place. Completions, bests, coins
    /// and the ad and unlock flags all live here.
    /// </summary>
    public GameDataModel SavedData;
    public string TempSceneName = "menu";
    /// <summary>
    /// Loads the save data before CalcBadgets, so TotalBadgets already reflects the stored progress
    /// on the first access to Instance.
    /// </summary>
    private GameManager() {
        SavedData = GameDataModel.Load();
        CalcBadgets();
    }

    /// <summary>
    /// Lazily creates the single instance on first access. Every caller then shares the same
    /// fields.
    /// </summary>
    public static GameManager Instance {
        get {
            if (_instance == null) {
                _instance = new GameManager();
            }
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Setting the same value again does nothing. Only a change from false to true restarts the
    /// clock, so setting true twice keeps the first start time.
    /// </summary>
    public bool IsGameOn{
        get {
            return _isGameOn;
        }
        set{
            if (_isGameOn != value) {
                _isGameOn = value;
                if (_isGameOn) {
                    _timestamp = DateTime.Now;
                }
            }
        }
    }

    /// <summary>
    /// Badges counted from the saved records plus SavedData.AddedCoins. Only CalcBadgets() writes
    /// it, so it can lag behind SavedData until that runs again, for example after AddCoins.
    /// </summary>
    public int TotalBadgets{get;set;}

    /// <summary>
    /// Starts a run of the given stage on the current Planet. The sender is a MonoBehaviour because
    /// this class cannot run a coroutine itself.
    /// </summary>
    public void PlayStage(int stage, MonoBehaviour sender){
        // A negative y pulls objects downward. For example, Moon gives (0, -6), which is weaker
        // than Titan's (0, -11).
        Physics2D.gravity = new Vector2(0, GetGravity(Planet));

        // This compares against the stage number before it is overwritten. Replaying stage 3 after
        // stage 5 clears ShowAd, but moving from 5 to 6 keeps whatever EndStage set.
        if (stage <= this.Stage) {
            ShowAd = false;
        }
        this.Stage = stage;

        Completed = false;

        // Clears the run counters and badge flags so EndStage sees only this run. Time is not
        // cleared here and is overwritten by EndStage.
        Budget = 0;
        Damage = 0;
        Fuel = MaxFuel;

        EarnedBadgets = 0;
        EarnedBudgetBadget = false;
        EarnedDamageBadget = false;
        EarnedSuccessBadget = false;
        EarnedTimeBadget = false;

        _timestamp = DateTime.Now;
        // Refreshes TotalBadgets from the saved records before the run, which keeps the
        // before-value used by EndStage in step with SavedData.
        CalcBadgets();

        // If the help has not been shown, the help scene loads instead of the stage. The stage
        // state set above stays in place for later.
        if (SavedData.IsHelpShown) {
            sender.StartCoroutine(DoPlayStage());
        } else {
            SceneManager.LoadScene("HelpScene");
        }
    }

    /// <summary>
    /// Restarts the run clock without touching any other state. Anything measured after this call
    /// counts from now.
    /// </summary>
    public void ResetTimeStamp(){
        _timestamp = DateTime.Now;
    }



    /// <summary>
    /// Stops the menu music if a handler exists and then loads the stage scene asynchronously. With
    /// allowSceneActivation true, the scene switches in as soon as loading finishes, and the yield
    /// waits until then.
    /// </summary>
    private IEnumerator DoPlayStage(){

        if (MenuMusicHandler.Instance != null) {
            MenuMusicHandler.Instance.StopMusic();
        }

        AsyncOperation async = SceneManager.LoadSceneAsync("ScenePolygon");
        async.allowSceneActivation = true;
        yield return async;
    }

    /// <summary>
    /// Whole seconds since _timestamp, cut off rather than rounded. For example, 12.9 seconds
    /// returns 12.
    /// </summary>
    public int GetRunningTime(){
        return (int)DateTime.Now.Subtract(_timestamp).TotalSeconds;
    }

    /// <summary>
    /// Ends the current run. It records the elapsed time, on success saves completion and new bests
    /// and works out which badges are new, then recounts TotalBadgets and stops the game.
    /// </summary>
    public void EndStage(bool success){

        // Random.value lies in [0,1], so the ad flag is set on roughly 70% of successful runs.
        // This happens only when ads have not been removed and the run is not Moon stage 1 or 2.
        float random = UnityEngine.Random.value;
        if (!SavedData.HasRemovedAds && random > 0.3f && success) {
            if (Stage > 2 || Planet != PLanetType.Moon) {
                ShowAd = true;
            }
        }

        Time = GetRunningTime();

        // Taken before any SavedData write in this method, so the difference after the later
        // CalcBadgets is exactly what this call added.
        int lastTotalBadgets = TotalBadgets;

        if (success) {

            // This must be read before SetCompletedStage on the next line. Otherwise the stage
            // would always appear already completed and the badge would never be earned.
            EarnedSuccessBadget = !SavedData.IsStageCompleted(Planet, Stage);
            SavedData.SetCompletedStage(Planet, Stage, true);

            int? bestTime = SavedData.GetBestTime(Planet, Stage);


            // True only the first time the limit is met. For example, with Moon stage 1 (limit 9),
            // a previous best of 12 and a new time of 8, the badge is earned. With a previous best
            // of 7, the badge was already counted and is not earned again.
            EarnedTimeBadget = Time <= GetTimeLimit(Planet, Stage) && (bestTime == null || (bestTime > GetTimeLimit(Planet, Stage)));

            // Only a strictly lower time replaces the saved best, so a tie keeps the stored value.
            // The null check covers the first completion of the stage.
            if (bestTime == null || (bestTime != null && Time < bestTime)) {
                SavedData.SetBestTime(Planet, Stage, Time);   
            }

            int? bestDamage = SavedData.GetBestDamage(Planet, Stage);

            // Same first-time rule as the time badge. Many damage limits are 0, so those stages
            // grant the badge only for a run with no damage at all.
            EarnedDamageBadget = Damage <= GetDamageLimit(Planet, Stage) && (bestDamage == null || (bestDamage > GetDamageLimit(Planet, Stage)));

            if (bestDamage == null || (bestDamage != null && Damage < bestDamage)) {
                SavedData.SetBestDamage(Planet, Stage, Damage); 
            }

            int? bestBudget = SavedData.GetBestBudget(Planet, Stage);


            // Same first-time rule again: Budget must be at or below the stage's budget limit, and
            // no earlier best may have met that limit.
            EarnedBudgetBadget = Budget <= GetBudgetLimit(Planet, Stage) && (bestBudget == null || (bestBudget > GetBudgetLimit(Planet, Stage)));
            if (bestBudget == null || (bestBudget != null && Budget < bestBudget)) {
                SavedData.SetBestBudget(Planet, Stage, Budget);   
            }

            // These log the bests as they were before this run, because the values were read
            // before the SetBest calls.
            Debug.Log(bestTime);
            Debug.Log(bestDamage);
            Debug.Log(bestBudget);

            // This marks a reward video as available after about 21% of successful runs, when the
            // value is above 0.79.
            if (UnityEngine.Random.value > 0.79) {
                SavedData.IsRewardVideoAvailable = true;
            }
        }

        // Recounts everything from SavedData. On failure nothing was saved above, so the
        // difference comes only from changes made elsewhere since the last count.
        CalcBadgets();
        this.EarnedBadgets = this.TotalBadgets - lastTotalBadgets;
        this.Completed = success;
        this.IsGameOn = false;

    }

    /// <summary>
    /// Sums the badges from the saved records of all planets and adds the bought coins. The record
    /// part is at most 6 planets × 8 stages × 4 badges = 192.
    /// </summary>
    public void CalcBadgets(){

        int result = 0;

        // Every planet, Moon through Trappis, is counted.
        for (int i = 0; i < 6; ++i) {
            PLanetType planet = (PLanetType)i;
            result += CalcBadgets(planet);
        }

        // Coins from AddCoins are added straight into the badge total, so they raise TotalBadgets
        // just as earned badges do.
        result += SavedData.AddedCoins;

        TotalBadgets = result;
    }

    /// <summary>
    /// Counts up to four badges per stage: completion, and best time, damage and budget each at or
    /// below that stage's limit. A stage with no saved best for a measure scores nothing for it.
    /// </summary>
    public int CalcBadgets(PLanetType planet){

        int result = 0;

        for (int stage = 1; stage <= StagesPerPlanet; ++stage) {

            if (SavedData.IsStageCompleted(planet, stage)) {
                result++;
            }

            int? bestTime = SavedData.GetBestTime(planet, stage);
            if (bestTime != null && bestTime <= GetTimeLimit(planet, stage)) {
                result++;
            }

            int? bestDamage = SavedData.GetBestDamage(planet, stage);
            if (bestDamage != null && bestDamage <= GetDamageLimit(planet, stage)) {
                result++;
            }

            int? bestBudget = SavedData.GetBestBudget(planet, stage);
            if (bestBudget != null && bestBudget <= GetBudgetLimit(planet, stage)) {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Starts the stage after the current one. This class does not cap the new number at
    /// StagesPerPlanet, and a stage past 8 gets each table's default limits.
    /// </summary>
    public void PlayNextStage(MonoBehaviour sender){
        PlayStage(this.Stage + 1, sender);
    }

    /// <summary>
    /// Sets the flag that EndStage checks before setting ShowAd.
    /// </summary>
    public void RemoveAds(){
        SavedData.HasRemovedAds = true;
    }

    /// <summary>
    /// With no argument this adds 30 to the saved coins. TotalBadgets does not change until
    /// CalcBadgets runs.
    /// </summary>
    public void AddCoins(int amount = 30){
        SavedData.AddedCoins += amount;
    }

    /// <summary>
    /// Only sets the saved flag, and this class does not read it.
    /// </summary>
    public void UnlockAllLevels(){
        SavedData.HasUnlockedLevels = true;
    }


    /// <summary>
    /// Highest Budget that still earns the budget badge for a planet and stage. Stages outside 1–8,
    /// and any planet without a case, return 1000. The Trappis table matches the Mars table except
    /// for stage 1 (600 against 400).
    /// </summary>
    public int GetBudgetLimit(PLanetType planet, int stage){
        switch (planet) {
            case PLanetType.Moon:
                switch (stage) {
                    case 1:
                        return 500;
                    case 2:
                        return 500;
                    case 3:
                        return 700;
                    case 4:
                        return 600;
                    case 5:
                        return 540;
                    case 6:
                        return 1300;
                    case 7:
                        return 1600;
                    case 8:
                        return 1700;
                    default:
                        return 1000;
                }
                case PLanetType.Mars:
                    switch (stage) {
                        case 1:
                            return 400;
                        case 2:
                            return 1300;
                        case 3:
                            return 540;
                        case 4:
                            return 1100;
                        case 5:
                            return 1000;
                        case 6:
                            return 1400;
                        case 7:
                            return 900;
                        case 8:
                            return 2000;
                        default:
                            return 1000;
                    }
                case PLanetType.Europa:
                        switch (stage) {
                            case 1:
                                return 1600;
                            case 2:
                                return 1600;
                            case 3:
                                return 1000;
                            case 4:
                                return 1300;
                            case 5:
                                return 1700;
                            case 6:
                                return 700;
                            case 7:
                                return 1200;
                            case 8:
                                return 1000;
                            default:
                                return 1000;
                        }
                    case PLanetType.Titan:
                            switch (stage) {
                                case 1:
                                    return 1800;
                                case 2:
                                    return 2100;
                                case 3:
                                    return 1200;
                                case 4:
                                    return 4000;
                                case 5:
                                    return 3000;
                                case 6:
                                    return 3000;
                                case 7:
                                    return 2100;
                                case 8:
                                    return 5000;
                                default:
                                    return 1000;
                            }
                        case PLanetType.Callisto:
                            switch (stage) {
                                case 1:
                                    return 1670;
                                case 2:
                                    return 5400;
                                case 3:
                                    return 1700;
                                case 4:
                                    return 2800;
                                case 5:
                                    return 1700;
                                case 6:
                                    return 1700;
                                case 7:
                                    return 2300;
                                case 8:
                                    return 1800;
                                default:
                                    return 1000;
                            }
                        case PLanetType.Trappis:
                            switch (stage) {
                                case 1:
                                    return 600;
                                case 2:
                                    return 1300;
                                case 3:
                                    return 540;
                                case 4:
                                    return 1100;
                                case 5:
                                    return 1000;
                                case 6:
                                    return 1400;
                                case 7:
                                    return 900;
                                case 8:
                                    return 2000;
                                default:
                                    return 1000;
                            }
                       
                        default:
                            return 1000;
        }
    }

    /// <summary>
    /// Highest Damage that still earns the damage badge. A limit of 0 means the run must take no
    /// damage. Mars and Trappis are 0 on every stage, and stages outside 1–8 also return 0.
    /// </summary>
    public int GetDamageLimit(PLanetType planet, int stage){
        switch (planet) {
            case PLanetType.Moon:
                switch (stage) {
                    case 1:
                        return 20;
                    case 2:
                        return 0;
                    case 3:
                        return 0;
                    case 4:
                        return 15;
                    case 5:
                        return 0;
                    case 6:
                        return 0;
                    case 7:
                        return 0;
                    case 8:
                        return 0;
                    default:
                        return 0;
                }
            case PLanetType.Mars:
                switch (stage) {
                    case 1:
                        return 0;
                    case 2:
                        return 0;
                    case 3:
                        return 0;
                    case 4:
                        return 0;
                    case 5:
                        return 0;
                    case 6:
                        return 0;
                    case 7:
                        return 0;
                    case 8:
                        return 0;
                    default:
                        return 0;
                }
        case PLanetType.Europa:
                switch (stage) {
                    case 1:
                        return 5;
                    case 2:
                        return 0;
                    case 3:
                        return 20;
                    case 4:
                        return 10;
                    case 5:
                        return 5;
                    case 6:
                        return 0;
                    case 7:
                        return 10;
                    case 8:
                        return 65;
                    default:
                        return 0;
                }
            case PLanetType.Titan:
                switch (stage) {
                    case 1:
                        return 70;
                    case 2:
                        return 5;
                    case 3:
                        return 70;
                    case 4:
                        return 15;
                    case 5:
                        return 0;
                    case 6:
                        return 20;
                    case 7:
                        return 60;
                    case 8:
                        return 50;
                    default:
                        return 0;
                }
            case PLanetType.Callisto:
                switch (stage) {
                    case 1:
                        return 10;
                    case 2:
                        return 40;
                    case 3:
                        return 0;
                    case 4:
                        return 10;
                    case 5:
                        return 80;
                    case 6:
                        return 20;
                    case 7:
                        return 95;
                    case 8:
                        return 0;
                    default:
                        return 0;
                }
            case PLanetType.Trappis:
                switch (stage) {
                    case 1:
                        return 0;
                    case 2:
                        return 0;
                    case 3:
                        return 0;
                    case 4:
                        return 0;
                    case 5:
                        return 0;
                    case 6:
                        return 0;
                    case 7:
                        return 0;
                    case 8:
                        return 0;
                    default:
                        return 0;
                }
         
                default:
                    return 0;
        }
    }

    /// <summary>
    /// Longest time in whole seconds that still earns the time badge. The out-of-range default
    /// differs by planet: 10 for Moon and Callisto and 0 for Mars, Europa, Titan and Trappis.
    /// Trappis uses the same values as Mars.
    /// </summary>
    public int GetTimeLimit(PLanetType planet, int stage){
        switch (planet){
            case PLanetType.Moon:
                switch (stage) {
                    case 1:
                        return 9;
                    case 2:
                        return 18;
                    case 3:
                        return 17;
                    case 4:
                        return 16;
                    case 5:
                        return 17;
                    case 6:
                        return 20;
                    case 7:
                        return 28;
                    case 8:
                        return 28;
                    default:
                        return 10;
                }


            case PLanetType.Callisto:
                switch (stage) {
                    case 1:
                        return 35;
                    case 2:
                        return 33;
                    case 3:
                        return 30;
                    case 4:
                        return 47;
                    case 5:
                        return 40;
                    case 6:
                        return 24;
                    case 7:
                        return 59;
                    case 8:
                        return 42;
                    default:
                        return 10;
                }
            case PLanetType.Mars:
                switch (stage) {
                    case 1:
                        return 18;
                    case 2:
                        return 18;
                    case 3:
                        return 25;
                    case 4:
                        return 25;
                    case 5:
                        return 21;
                    case 6:
                        return 21;
                    case 7:
                        return 24;
                    case 8:
                        return 14;
                    default:
                        return 0;
                }
            case PLanetType.Europa:
                switch (stage) {
                    case 1:
                        return 26;
                    case 2:
                        return 20;
                    case 3:
                        return 25;
                    case 4:
                        return 32;
                    case 5:
                        return 45;
                    case 6:
                        return 24;
                    case 7:
                        return 27;
                    case 8:
                        return 95;
                    default:
                        return 0;
                }
            case PLanetType.Titan:
                switch (stage) {
                    case 1:
                        return 28;
                    case 2:
                        return 27;
                    case 3:
                        return 55;
                    case 4:
                        return 24;
                    case 5:
                        return 30;
                    case 6:
                        return 35;
                    case 7:
                        return 38;
                    case 8:
                        return 70;
                    default:
                        return 0;
                }

        case PLanetType.Trappis:
                switch (stage) {
                    case 1:
                        return 18;
                    case 2:
                        return 18;
                    case 3:
                        return 25;
                    case 4:
                        return 25;
                    case 5:
                        return 21;
                    case 6:
                        return 21;
                    case 7:
                        return 24;
                    case 8:
                        return 14;
                    default:
                        return 0;
                }
        

                default:
                    return 10;
        }
    }

    /// <summary>
    /// Per planet and stage rocket count. Moon, Europa and Mars return 0. Titan, Callisto and
    /// Trappis return 2 for stages 1–8 and 0 otherwise.
    /// </summary>
    public int GetRocketLimit(PLanetType planet, int stage){
        switch (planet){
            case PLanetType.Moon:
                return 0;
            case PLanetType.Europa:
                return 0;
            case PLanetType.Mars:
                return 0;
            case PLanetType.Titan:
                switch (stage) {
                    case 1:
                        return 2;
                    case 2:
                        return 2;
                    case 3:
                        return 2;
                    case 4:
                        return 2;
                    case 5:
                        return 2;
                    case 6:
                        return 2;
                    case 7:
                        return 2;
                    case 8:
                        return 2;
                    default:
                        return 0;
                }

            case PLanetType.Callisto:
                switch (stage) {
                    case 1:
                        return 2;
                    case 2:
                        return 2;
                    case 3:
                        return 2;
                    case 4:
                        return 2;
                    case 5:
                        return 2;
                    case 6:
                        return 2;
                    case 7:
                        return 2;
                    case 8:
                        return 2;
                    default:
                        return 0;
                }
            case PLanetType.Trappis:
                switch (stage) {
                    case 1:
                        return 2;
                    case 2:
                        return 2;
                    case 3:
                        return 2;
                    case 4:
                        return 2;
                    case 5:
                        return 2;
                    case 6:
                        return 2;
                    case 7:
                        return 2;
                    case 8:
                        return 2;
                    default:
                        return 0;
                }


            default:
                return 0;
        }


    }

    /// <summary>
    /// Vertical gravity that PlayStage applies to Physics2D. Callisto and Trappis have no case and
    /// get the -9 default, the same as Mars.
    /// </summary>
    public float GetGravity(PLanetType planet){
        switch (planet) {
            case PLanetType.Moon:
                return -6f;
            case PLanetType.Mars:
                return -9f;
            case PLanetType.Europa:
                return -4f;
            case PLanetType.Titan:
                return -11f;
            default:
                return -9f;
        }
    }

    /// <summary>
    /// Returns the badge gain from the most recent EndStage. It stays at 0 from PlayStage until
    /// EndStage runs.
    /// </summary>
    public int returnBadgets(){
        return EarnedBadgets;
    }
}
