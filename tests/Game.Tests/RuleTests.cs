/*
 * Checks the game's rules in two ways. RuleTests calls LevelsConfig, TJAds, TJCfg and TimeManage
 * directly inside the test process, so the tests share static state and each one puts back what it
 * changes. GameRuleTests starts the built example once per case through Game. It hands Game a
 * saved-prefs JSON, ad and channel values, and a script of call, wait, show, type and mouse
 * commands, then reads the printed "PATH: state" lines and the saved data that follows them.
 * TestAds is a fake provider that the ads-queue test places on the SDK object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TJ.DevKit;
using Xunit;
using EventType = TJ.DevKit.EventType;

/// <summary>
/// Rules the jobs rest on, called in-process (one collection: the game's statics are shared).
/// </summary>
[Collection("in-process")]
public class RuleTests
{
    /// <summary>
    /// Runs once, before any test in the class, and sets UNITY_PREFS to a JSON path under the temp
    /// folder; the GUID gives every run a new file name.
    /// </summary>
    static RuleTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N") + ".json"));
    }

    [Fact]
    public void LevelsConfig_gives_the_level_stages_then_end_of_level_then_last_level()
    {
        LevelsConfig config = new GameObject("LevelsConfig").AddComponent<LevelsConfig>();
        // Successive GetLevel calls for one level move an internal index forward, so the index is
        // reset before the run is read.
        config.ResetLevelIndex();
        // Level 0 yields its four stages 32, 17, 27 and 36 one per call, and the fifth call
        // returns -1.
        Assert.Equal(new[] { 32, 17, 27, 36, -1 }, new[] { config.GetLevel(0), config.GetLevel(0), config.GetLevel(0), config.GetLevel(0), config.GetLevel(0) });
        // Resets again so the walk through level 44 starts from its first stage.
        config.ResetLevelIndex();
        for (int i = 0; i < 4; i++)
        {
            config.GetLevel(44);
        }
        // Once the four calls above have used up level 44's stages, the next call returns -3
        // instead of -1, and asking for level 45 returns -2.
        Assert.Equal(-3, config.GetLevel(44));
        Assert.Equal(-2, config.GetLevel(45));
    }

    [Fact]
    public void TJAds_queue_falls_through_providers_and_runs_no_ad_when_none_is_ready()
    {
        // Records whether AdsStandIn was present so that finally can add it back after every
        // TJAds.Api provider has been removed.
        bool standIn = TJDK.GO.GetComponent<AdsStandIn>() != null; // only this test's providers on the SDK object
        foreach (TJAds.Api old in TJDK.GO.GetComponents<TJAds.Api>())
        {
            UnityEngine.Object.DestroyImmediate(old);
        }
        var log = new List<string>();
        string platform = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
        // The queue is tested with UNITY_PLATFORM set to Android; the earlier value is kept in
        // platform and restored in finally.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        try
        {
            TestAds idle = TestAds.Add("idle", log, 1);
            TJAds.ShowReward(Watch(log));
            // idle refuses every query, so the queue asks it for reward1, reward2 and reward3 in
            // turn and then fires the caller's 没有广告.
            Assert.Equal(new[] { "idle ready? reward1", "idle ready? reward2", "idle ready? reward3", "没有广告" }, log);
            UnityEngine.Object.DestroyImmediate(idle);

            log.Clear();
            TestAds full = TestAds.Add("full", log, 1);
            TestAds empty = TestAds.Add("empty", log, 0); // counter 0 puts it first in the queue
            TJAds.ShowReward(Watch(log));
            // empty is shown first and answers 没有广告, which never reaches the caller; the queue
            // falls through to full, whose three events do. The ready? lines are filtered out
            // because their count is not what this checks.
            Assert.Equal(new[] { "empty shows reward1", "full shows reward1", "曝光", "发放奖励", "关闭" }, log.Where(l => !l.Contains("ready?")));
            UnityEngine.Object.DestroyImmediate(empty);
            UnityEngine.Object.DestroyImmediate(full);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
            if (standIn)
            {
                TJDK.GO.AddComponent<AdsStandIn>();
            }
        }
    }

    static TJAds.Param Watch(List<string> log)
    {
        // Each event's callback logs that event's name; the foreach variable is fresh on every
        // pass, so each lambda captures its own e.
        var param = new TJAds.Param { extraAd = false };
        foreach (EventType e in new[] { EventType.曝光, EventType.发放奖励, EventType.关闭, EventType.没有广告 })
        {
            param.cbi.Add(e, () => log.Add(e.ToString()));
        }
        return param;
    }

    [Fact]
    public void TJCfg_clamps_ratios_to_0_1_with_0_5_by_default_and_Ratio2Counter_turns_them_into_counts()
    {
        TJCfg.SetAdsRatio("normal", 2f);
        TJCfg.SetAdsRatio("reward1", -1f);
        try
        {
            // Stored ratios are clamped: 2 becomes 1, -1 becomes 0, and banner, which was never
            // set, reads 0.5.
            Assert.Equal(new[] { 1f, 0f, 0.5f }, new[] { TJCfg.GetAdsRatio("normal"), TJCfg.GetAdsRatio("reward1"), TJCfg.GetAdsRatio("banner") });
            // CfgRatio2Counter gives the same counts that Ratio2Counter gives for the clamped
            // ratios 1, 0 and 0.5.
            Assert.Equal(new[] { -1f, 0f, 1f }, new[] { TJAds.CfgRatio2Counter(TJAds.Type.normal), TJAds.CfgRatio2Counter(TJAds.Type.reward1), TJAds.CfgRatio2Counter(TJAds.Type.banner) });
            // The mapping is not monotonic: 0 gives 0, 0.5 gives 1, and 1 gives -1.
            Assert.Equal(new[] { 0f, 1f, -1f }, new[] { TJAds.Ratio2Counter(0f), TJAds.Ratio2Counter(0.5f), TJAds.Ratio2Counter(1f) });
        }
        finally
        {
            // Puts back the 0.5 default, because other tests read the same static TJCfg.
            TJCfg.SetAdsRatio("normal", 0.5f);
            TJCfg.SetAdsRatio("reward1", 0.5f);
        }
    }

    [Fact]
    public void TJCfg_module_states_and_WaitForData_hold_actions_until_config_is_ready()
    {
        // A module is on until it is set to "off"; the enum and string overloads read the same
        // state.
        Assert.True(TJCfg.GetModuleState(TJCfg.ModuleType.yixin));
        TJCfg.SetModuleState("yixin", "off");
        Assert.False(TJCfg.GetModuleState(TJCfg.ModuleType.yixin));
        TJCfg.SetModuleState("yixin", "on");
        Assert.True(TJCfg.GetModuleState("yixin"));

        bool config = TJCfg.config;
        var ran = new List<string>();
        TJCfg.config = false;
        TJCfg.Api module = null;
        try
        {
            // With config false but no TJCfg.Api on the SDK object, the action runs at once
            // instead of waiting.
            TJCfg.WaitForData(() => ran.Add("no module"));
            Assert.Equal(new[] { "no module" }, ran);
            module = TJDK.GO.AddComponent<TJCfg.Api>();
            // Once the module exists and config is false, actions are held in the order they
            // arrive.
            TJCfg.WaitForData(() => ran.Add("a"));
            TJCfg.WaitForData(() => ran.Add("b"));
            Assert.Equal(new[] { "no module" }, ran);
            TJCfg.config = true;
            // After config becomes true, these two calls with null run the held a and b in order
            // and nothing more.
            TJCfg.WaitForData(null);
            TJCfg.WaitForData(null);
            Assert.Equal(new[] { "no module", "a", "b" }, ran);
            // an action that waits for data again: each runs once, and the list is left empty
            int waits = 0;
            TJCfg.WaitForData(() => { if (waits++ == 0) TJCfg.WaitForData(() => ran.Add("c")); });
            TJCfg.WaitForData(() => ran.Add("d"));
            Assert.Equal(new[] { "no module", "a", "b", "c", "d" }, ran);
            // The nested wait made inside the first action ran only once, so waits stopped at 1.
            Assert.Equal(1, waits);
        }
        finally
        {
            // Restores the shared flag and removes the module so later tests see the SDK object as
            // it was.
            TJCfg.config = config;
            UnityEngine.Object.DestroyImmediate(module);
        }
    }

    [Fact]
    public void TimeManage_tells_a_new_day_and_counts_a_60_second_cooldown()
    {
        // Written in the current culture's short-date form and stored directly into the last-day
        // fields, so the day reads as earlier than today.
        string yesterday = DateTime.Today.AddDays(-1).ToString("d");
        Assert.True(TimeManage.CheckReceiveEnable());
        TimeManage.SignNow();
        Assert.False(TimeManage.CheckReceiveEnable());
        TimeManage.lastReceiveDay = yesterday;
        Assert.True(TimeManage.CheckReceiveEnable());
        Assert.True(TimeManage.CheckTitleReceiveEnable());
        TimeManage.SignTitleNow();
        Assert.False(TimeManage.CheckTitleReceiveEnable());
        TimeManage.lastTitleReceiveDay = yesterday;
        Assert.True(TimeManage.CheckTitleReceiveEnable());

        // Before any target time is set, both countdowns report 0.
        Assert.Equal(new[] { 0, 0 }, new[] { TimeManage.LeftTime(), TimeManage.TitleLeftTime() });
        TimeManage.SetMinuteTargetTime();
        // The range 58–60 allows for time passing between the set and the read; the title
        // countdown stays 0 because the two timers are separate.
        Assert.InRange(TimeManage.LeftTime(), 58, 60);
        Assert.Equal(0, TimeManage.TitleLeftTime());
        TimeManage.SetTitleMinuteTargetTime();
        Assert.InRange(TimeManage.TitleLeftTime(), 58, 60);
    }
}

/// <summary>
/// Rules that need the whole scene: the built example, one process per case, run side by side.
/// </summary>
public class GameRuleTests
{
    // level 2 (stages 1, 2, 3) hits the balloon on its first stage (~19 s), level 3 (17, 13, ...) on its second (~30 s)
    static Task<string> PlayLevel(int level, int seconds, string adOpen, string channel, params string[] more)
    {
        // Marks UnlockLevel(level-1) as "1" in the saved prefs, e.g. UnlockLevel1 for level 2. It
        // then opens level mode, picks the level, waits, and prints the state of Revive and
        // GameTitle before any extra commands.
        return Run("protect", "{\"ints\":{},\"floats\":{},\"strings\":{\"UnlockLevel" + (level - 1) + "\":\"1\"}}", adOpen, channel,
            new[] { "call Canvas/Title LevelModeBtnClick", "call Canvas/SelectLevelPanel/Items/" + level + " OnLevelItemClick", "wait " + seconds, "show Canvas/Revive", "show Canvas/Title/GameTitle" }
            .Concat(more).ToArray());
    }

    [Fact]
    public async Task A_revivable_game_over_opens_Revive_with_ads_on_or_a_listed_channel_else_Title_or_fail_panel()
    {
        var listed = new[] { "jinli", "baidu", "oppo", "lenovo", "xiaomi", "4399", "meizu", "uc", "qihoo" };
        // The nine listed channels with ads off, then the unlisted vivo, then ads on with no
        // channel, which revives once and plays on.
        var runs = listed.Select(c => PlayLevel(2, 25, "false", c)).ToList();
        runs.Add(PlayLevel(2, 25, "false", "vivo"));
        runs.Add(PlayLevel(3, 36, "true", "", "call Canvas/Revive Continue", "wait 14", "show Canvas/Revive", "show Canvas/Title/GameTitle"));
        // the hole's level 2, the hole dragged aside so that a piece reaches the balloon
        runs.Add(Run("hole", "{\"ints\":{\"CurrentSelectLevelIndexPrefs\":1},\"floats\":{},\"strings\":{}}", "false", "",
            "call Canvas/Title ChallengeModeBtnClick", "wait 3", "mouse 360 640 down", "mouse 700 1200", "wait 25", "show Canvas/Revive", "show Canvas/Game/Hole/FailPanel"));
        // Every game runs in parallel; outputs keep the order of runs: 0–8 listed, 9 vivo, 10 ads
        // on, 11 hole.
        string[] outputs = await Task.WhenAll(runs);

        for (int i = 0; i < listed.Length; i++)
        {
            // The channel name and full output are attached so that a failure shows which channel
            // went wrong.
            Assert.True(States(outputs[i], "Canvas/Revive").SequenceEqual(new[] { "shown" }), listed[i] + ":\n" + outputs[i]);
        }
        string unlisted = outputs[9], adsOn = outputs[10], hole = outputs[11];
        Assert.Equal(new[] { "hidden" }, States(unlisted, "Canvas/Revive"));
        Assert.Equal(new[] { "shown" }, States(unlisted, "Canvas/Title/GameTitle"));
        // after one revive the next game over may not be revived: Title even with ads on
        Assert.Equal(new[] { "shown", "hidden" }, States(adsOn, "Canvas/Revive"));
        Assert.Equal(new[] { "hidden", "shown" }, States(adsOn, "Canvas/Title/GameTitle"));
        // The hole mode with ads off and no channel shows its own fail panel and not Revive.
        Assert.Equal(new[] { "hidden" }, States(hole, "Canvas/Revive"));
        Assert.Equal(new[] { "shown" }, States(hole, "Canvas/Game/Hole/FailPanel"));
    }

    [Fact]
    public async Task GiftScene_takes_a_code_of_its_family_length_and_range_once()
    {
        var codes = new[]
        {
            "BBLLA0001", // blue: 恭喜, +10
            "BBLLB00x1", // bad digits: the FormatException branch replaces 恭喜
            "BBLLA0002", // second code of a used family
            "BBLLB00001", "BBFTN0001", "BBLLD0001", // 9-long family with 10 characters, 10-long with 9, no such family
            "BBLLB0000", "BBLLB5001", "BBFTN50001", // out of range (the red family has its own text)
            "BBLLB5000", "BBFTN50000", "ASDQQ00001", // the top of each range: +10, +10, Christmas +60
        };
        // Opens the gift screen and prints the gold. For each code it types the code, presses Sure
        // and prints the tip, then prints the gold once more at the end.
        string output = await Run("protect", null, "false", "", new[] { "call Canvas/Title OpenGift", "show Canvas/Title/Gold" }
            .Concat(codes.SelectMany(c => new[] { "type Canvas/Gift/Input " + c, "call Canvas/Gift Sure", "show Canvas/Gift/Tip" }))
            .Concat(new[] { "show Canvas/Title/Gold" }).ToArray());

        const string Bad = "shown 请输入正确的兑换码";
        Assert.Equal(new[] { "shown 恭喜", Bad, Bad, Bad, Bad, Bad, Bad + "..", Bad + "..", Bad, "shown 恭喜", "shown 恭喜", "shown 恭喜" }, Shows(output, "Canvas/Gift/Tip"));
        // Gold goes from 0 to 90: three codes at +10 and the Christmas code at +60.
        Assert.Equal(new[] { "shown 0", "shown 90" }, Shows(output, "Canvas/Title/Gold"));
        Assert.Contains("\"BalloonSkin9\": 0", output); // the blue skin is owned
    }

    [Fact]
    public async Task Sign_in_is_due_with_no_date_or_an_earlier_one_and_not_again_today()
    {
        // Year, month and day without zero padding, the same form as the QianDaoTime written in
        // the saved prefs.
        Func<DateTime, string> date = d => d.Year + "," + d.Month + "," + d.Day;
        string today = date(DateTime.Now);
        // Three runs with day one already signed: no saved date ("-"), yesterday, and today.
        string[] outputs = await Task.WhenAll(new[] { "-", date(DateTime.Now.AddDays(-1)), today }.Select(saved => Run("hole",
            "{\"ints\":{},\"floats\":{},\"strings\":{\"QianDao\":\"1,0,0,0,0,0,0\",\"QianDaoTime\":\"" + saved + "\"}}", "false", "",
            "wait 1.5", "show Canvas/HolePanel/QianDaoPanel", "call Canvas/HolePanel QianDaoSingleBtnClick", "show Canvas/HolePanel/Tips")));

        foreach (string due in outputs.Take(2))
        {
            Assert.Equal(new[] { "shown" }, States(due, "Canvas/HolePanel/QianDaoPanel"));
            Assert.Equal(new[] { "hidden" }, States(due, "Canvas/HolePanel/Tips"));
            Assert.Contains("\"QianDao\": \"1,1,0,0,0,0,0\"", due); // signed day 2 and saved today
            Assert.Contains("\"QianDaoTime\": \"" + today + "\"", due);
        }
        // A sign-in already made today keeps the panel hidden and shows 今天已签到 when the button is
        // pressed.
        Assert.Equal(new[] { "hidden" }, States(outputs[2], "Canvas/HolePanel/QianDaoPanel"));
        Assert.Equal(new[] { "shown 今天已签到" }, Shows(outputs[2], "Canvas/HolePanel/Tips"));
    }

    // what the game printed, then what it saved
    static Task<string> Run(string mode, string saved, string adOpen, string channel, params string[] commands)
    {
        // Each case gets its own Game with its own environment, so parallel runs do not share ad
        // or channel settings; saved may be null, meaning no saved data.
        var game = new Game(saved);
        game.Env["TJ_ADOPEN"] = adOpen;
        game.Env["TJ_CHANNEL"] = channel;
        // Printed output comes first, then the saved data, so Assert.Contains can search the saved
        // JSON.
        return Task.Run(() => game.Run(mode, commands) + "\n" + game.Saved);
    }

    // what each `show PATH` printed after "PATH: "
    static string[] Shows(string output, string path)
    {
        // Matching on path + ": " keeps Canvas/Title from also picking up Canvas/Title/GameTitle
        // lines; Trim removes any trailing '\r'.
        return output.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2).Trim()).ToArray();
    }

    static string[] States(string output, string path)
    {
        // Keeps only the first word, shown or hidden, and drops any text after it.
        return Shows(output, path).Select(s => s.Split(' ')[0]).ToArray();
    }
}

/// <summary>
/// An ads provider written for the queue test: "idle" is never ready, "empty" is ready but answers 没有广告,
/// "full" shows an ad as a provider does (曝光, 发放奖励 for rewards, 关闭).
/// </summary>
public class TestAds : TJAds.Api
{
    string kind;
    List<string> log;
    /// <summary>
    /// Returned for every ad type; the queue puts a provider with counter 0 ahead of one with 1.
    /// </summary>
    float counter;

    public static TestAds Add(string kind, List<string> log, float counter)
    {
        // Attached to the shared SDK object, where the queue finds its providers; the test
        // destroys it when done.
        TestAds ads = TJDK.GO.AddComponent<TestAds>();
        ads.kind = kind;
        ads.log = log;
        ads.counter = counter;
        return ads;
    }

    public override float AdsCounter(TJAds.Type type) => counter;

    public override bool ADReady(TJAds.Param param, TJAds.Type type)
    {
        // Logs every query so the test can see the order in which the queue asks providers.
        log.Add(kind + " ready? " + type);
        return kind != "idle";
    }

    public override void ShowAD(TJAds.Param param, TJAds.Type type)
    {
        log.Add(kind + " shows " + type);
        if (kind == "empty")
        {
            param.cbi.Run(EventType.没有广告);
            return;
        }
        param.cbi.Run(EventType.曝光);
        param.cbi.Run(EventType.发放奖励);
        param.cbi.Run(EventType.关闭);
    }
}
