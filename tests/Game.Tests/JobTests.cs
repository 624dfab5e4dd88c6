/*
 * Drives the built game end to end. Each Fact starts one or more Game processes with a mode,
 * environment values and an optional saved-values JSON. It feeds them command lines, then checks
 * the printed show lines, log lines and the saved file with regular expressions. The helpers at
 * the bottom do three jobs: they turn "a; b; c" strings and timed steps into command lists, pull a
 * path's show lines out of the output, and read ints and strings from the saved JSON. Async tests
 * start several processes as tasks before awaiting any, so the runs overlap. Each Game has its own
 * prefs file, so the runs share no saved state. JobTestsInProcess builds the scene inside the test
 * process instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// One test per job through the built example (Game): type the job's commands, read what it printed and saved.
public class JobTests
{
    /// <summary>
    /// Calls the get_Gold getter on GameManager. Program.Call prints "get_Gold -&gt; N", which
    /// Gold(o, i) reads back by order of appearance.
    /// </summary>
    const string GetGold = "call GameManager get_Gold";

    /// <summary>
    /// Runs a fresh start with no prefs file, then a second start from a saved game, and checks
    /// both what is shown and what is saved.
    /// </summary>
    [Fact]
    public void Start_first_marks_daily_init_and_a_kept_save()
    {
        var g = new Game();
        string o = g.Run("hole", L("wait 0.3; show Canvas/Title; show Canvas/Title/Best; show AudioManager"));
        // The output is searched as one string, so Contains only proves the text appeared
        // somewhere in the run, not when.
        Assert.Contains("TJDK (UnityEngine.GameObject)", o);
        Assert.Contains("----TitleScene--------OnEnable--------", o);
        Assert.Equal("shown alpha=1.00", Show(o, "Canvas/Title"));
        // Show turns the Text's newline into a literal backslash-n, hence the doubled backslash in
        // the expected string.
        Assert.Equal("shown 最高分:\\n<size=50>0</size>", Show(o, "Canvas/Title/Best"));
        Assert.Contains("audio=music0 playing volume=1", Show(o, "AudioManager"));
        // A fresh start is expected to save BalloonSkin0 as 0, FirstGame as 1, and DailyInit as
        // today's local midnight in seconds (see Today).
        Assert.Equal(0, Int(g.Saved, "BalloonSkin0"));
        Assert.Equal(1, Int(g.Saved, "FirstGame"));
        Assert.Equal(Today(), Int(g.Saved, "DailyInit"));

        // a saved game without BalloonSkin0: the first-start marks are not made again
        var second = new Game(Save("\"FirstGame\":1,\"Gold\":77,\"BESTSCORE\":345", "\"UnlockLevel1\":\"1\""));
        // UnlockLevel1 is saved as the string "1". The Level panel is opened so its second item's
        // number can be read.
        o = second.Run("hole", L("show Canvas/Title/Gold; show Canvas/Title/Best; call Canvas/Title LevelModeBtnClick; wait 0.5; show Canvas/SelectLevelPanel/Items/2/Num"));
        Assert.Equal("shown 77", Show(o, "Canvas/Title/Gold"));
        Assert.Equal("shown 最高分:\\n<size=50>345</size>", Show(o, "Canvas/Title/Best"));
        Assert.Equal("shown 2", Show(o, "Canvas/SelectLevelPanel/Items/2/Num"));
        // Int gives null when the key is absent from the saved file.
        Assert.Null(Int(second.Saved, "BalloonSkin0"));
    }

    /// <summary>
    /// Endless mode in protect: score rate, a random stage, the white flash, the game-over title
    /// and record, and the stage-id draws.
    /// </summary>
    [Fact]
    public void Endless_run_until_a_hit_then_Title_and_record()
    {
        var g = new Game();
        // Endless mode starts, and the score is sampled at 3 s and 5 s. Then 90 half-second waits
        // (45 s), each followed by a WhiteShine show. Then the title after the game ends. Finally,
        // 70 draws of GetRandomStageID.
        var c = L("call Canvas/Title EndLessModeBtnClick; wait 0.3; show Canvas/Game; wait 2.7; show Canvas/Game/Score/Text; wait 2; show Canvas/Game/Score/Text")
            .Concat(Enumerable.Repeat(L("wait 0.5; show Canvas/Game/WhiteShine"), 90).SelectMany(x => x))
            .Concat(L("show Canvas/Title/GameTitle; show Canvas/Title/GameOver; show Canvas/Title/Record; show Canvas/Game/Score/Text"))
            .Concat(Enumerable.Repeat("call GameObj GetRandomStageID", 70));
        string o = g.Run("protect", c.ToArray());

        Shown(true, o, "Canvas/Game");
        int[] score = Shows(o, "Canvas/Game/Score/Text").Select(Number).ToArray();
        // The two samples are 2 s apart, so the gain must be 20, give or take one.
        Assert.InRange(score[1] - score[0], 19, 21); // 10 a second
        Assert.Matches(@"Stage[1-9]\d*\(Clone\):", o); // a random stage after Stage0
        Assert.Contains(Shows(o, "Canvas/Game/WhiteShine"), s => !s.Contains("(disabled)"));
        Assert.Equal("shown 游戏结束", Show(o, "Canvas/Title/GameTitle"));
        Shown(true, o, "Canvas/Title/GameOver");
        int record = Number(Show(o, "Canvas/Title/Record"));
        // The record must exceed 100 and equal the last score shown, which is read after the game
        // is over.
        Assert.True(record > 100 && record == score.Last());
        Assert.Equal(record, Int(g.Saved, "ScoreRecord"));
        Assert.True(Int(g.Saved, "Gold") >= 1, "a passed stage gives a coin");
        // every id but the last is drawn before the list is refilled, and the last never comes
        Assert.Equal(Enumerable.Range(1, 35), Regex.Matches(o, @"GetRandomStageID -> (\d+)").Select(m => int.Parse(m.Groups[1].Value)).Distinct().Order());
        // All 70 calls return a value, and by the line above their distinct ids are exactly 1 to
        // 35.
        Assert.Equal(70, Regex.Matches(o, "GetRandomStageID -> ").Count);
    }

    // Level or Crazy mode: item 2 locked, item 1 played to the end, the panel again, Back
    static string SelectAndPlay(Game g, string button, string panel, string whilePlaying)
    {
        // Everything runs in one protect-mode process, in this order. The panel opens, and items 1
        // and 2 are shown. Locked item 2 is clicked, then item 1. The given commands run while
        // playing, then the title text is read. The panel is reopened, item 2 is read again, and
        // Back is pressed.
        string p = "Canvas/" + panel;
        return g.Run("protect", L($"call Canvas/Title {button}; wait 0.5; show {p}/Items/1; show {p}/Items/2; call {p}/Items/2 OnLevelItemClick; "
            + $"wait 0.5; show Canvas/Game; call {p}/Items/1 OnLevelItemClick; {whilePlaying}; show Canvas/Title/GameTitle; call Canvas/Title {button}; "
            + $"wait 0.5; show {p}/Items/2; call {p} BackBtnClick; wait 0.5; show {p}"));
    }

    static void AssertSelectAndPlay(string o, string panel)
    {
        string p = "Canvas/" + panel;
        Assert.Contains("image=unlock", Show(o, p + "/Items/1"));
        // Index [0] is item 2 before playing; index [1] below is the same item after level 1 is
        // won.
        Assert.Contains("image=lock", Shows(o, p + "/Items/2")[0]);
        Assert.Contains("没有解锁关卡", o);
        Shown(false, o, "Canvas/Game"); // a locked item starts nothing
        // The stages created after the click log line, Stage0 excluded, must be 32, 17, 27, 36 in
        // that order.
        Assert.Equal(new[] { 32, 17, 27, 36 }, StagesAfter(o, "点击了0关"));
        Assert.Equal("shown 下一关已经解锁", Show(o, "Canvas/Title/GameTitle"));
        Assert.Contains("image=unlock", Shows(o, p + "/Items/2")[1]);
        // After BackBtnClick the panel must read hidden.
        Shown(false, o, p);
    }

    [Fact]
    public void Level_mode_plays_level_1_and_unlocks_level_2()
    {
        var g = new Game();
        // Stage36 is the last of level 1's stages (see AssertSelectAndPlay). So its StageNum is
        // read 52 s in, and 10 s more pass before the title text is read.
        string o = SelectAndPlay(g, "LevelModeBtnClick", "SelectLevelPanel", "wait 52; show Stage36(Clone)/BG/StageNum; wait 10");
        AssertSelectAndPlay(o, "SelectLevelPanel");
        Assert.StartsWith("shown 恭喜过关", Show(o, "Stage36(Clone)/BG/StageNum"));
        // The unlock is kept as the string "1", read with Str, not Int.
        Assert.Equal("1", Str(g.Saved, "UnlockLevel1"));
    }

    [Fact]
    public void Crazy_mode_at_speed_4_unlocks_the_next_level()
    {
        var g = new Game();
        // Stage32's BG is shown twice, 1 s apart, and the last 30 s let the level end.
        string o = SelectAndPlay(g, "CrazyModeBtnClick", "SelectCrazyPanel", "wait 9; show Stage32(Clone)/BG; wait 1; show Stage32(Clone)/BG; wait 30");
        AssertSelectAndPlay(o, "SelectCrazyPanel");
        // Float takes the y from "at (x, y)". y falls, so y[0] - y[1] is the distance moved in
        // that second.
        float[] y = Shows(o, "Stage32(Clone)/BG").Select(s => Float(s, @"at \(\S+, (\S+)\)")).ToArray();
        Assert.InRange(y[0] - y[1], 3.9f, 4.1f); // speed 4
        Assert.Contains("[analytics] Event crazy_level1", o);
        Assert.Equal("1", Str(g.Saved, "CrazyUnlockLevel1"));
    }

    /// <summary>
    /// Three games run in parallel. Challenge mode goes through the pass panels and home. Protect
    /// mode's challenge shows no panel. A saved index of 44 in hole mode ends with
    /// PassAllLevelPanel.
    /// </summary>
    [Fact]
    public async Task Challenge_pass_per_scene_next_home_and_the_end()
    {
        const string G = "Canvas/Game/";
        // Progress is sampled at 20 s and 40 s, and the pass panels at 58 s. The finish panel is
        // read again at 62 s, clicked, read once more, and later the player goes home.
        var challenge = Run("challenge", null, "", L($"call Canvas/Title ChallengeModeBtnClick; wait 20; show {G}Progress; wait 20; show {G}Progress; "
            + $"wait 18; show {G}PassLevelPanel; show {G}PassFinishPanel; show GameObj/Particles/Flower; wait 4; show {G}PassFinishPanel; "
            + $"call Canvas/Game ChallengePassFinishPanelClick; wait 1; show {G}PassFinishPanel; wait 14; call Canvas/Game HomeBtnClick; wait 1; show Canvas/Title"));
        var protect = Run("protect", null, "", L($"call Canvas/Title ChallengeModeBtnClick; wait 62; show {G}PassLevelPanel; show {G}PassFinishPanel; "
            + "call Canvas/Game GoBackHomeBtn; wait 1; show Canvas/Title"));
        // The level index is saved as 44. This run is expected to end on PassAllLevelPanel instead
        // of the finish panel.
        var last = Run("hole", Save("\"CurrentSelectLevelIndexPrefs\":44"), "",
            L($"call Canvas/Title ChallengeModeBtnClick; wait 64; show {G}PassAllLevelPanel; show {G}PassFinishPanel"));
        // Nothing is awaited until all three tasks are started, so the three processes run at the
        // same time.
        string c = await challenge, p = await protect, h = await last;

        float[] progress = Shows(c, G + "Progress").Select(s => Float(s, @"value=(\S+)")).ToArray();
        Assert.True(progress[0] > 0 && progress[1] > progress[0], string.Join(", ", progress));
        Assert.Contains("挑战模式过关了", c);
        Shown(true, c, G + "PassLevelPanel");
        // PassFinishPanel is hidden at 58 s, shown at 62 s, and hidden again after it is clicked.
        Assert.Equal(new[] { "hidden", "shown", "hidden" }, States(c, G + "PassFinishPanel"));
        Assert.Contains("playing", Show(c, "GameObj/Particles/Flower"));
        Assert.Equal(2, Regex.Matches(c, @"Stage32\(Clone\):").Count); // the challenge scene plays its level again
        Shown(true, c, "Canvas/Title");

        Assert.Contains("挑战模式过关了", p); // the protect scene: neither panel
        Shown(false, p, G + "PassLevelPanel");
        Shown(false, p, G + "PassFinishPanel");
        Shown(true, p, "Canvas/Title");

        Assert.Contains("挑战模式通过所有关了", h);
        Shown(true, h, G + "PassAllLevelPanel");
        Shown(false, h, G + "PassFinishPanel");
    }

    // the hole, pressed at the centre at 2.5 s, waits at y 0 for level 1's pieces (x -2.5, then +2.5 1.8 s later;
    // at y 0 at about 19.9 s, 31.3 s, 42.7 s)
    static readonly (double, string)[] ClearAll =
    {
        (19.2, "mouse 110 640"), (20.9, "mouse 610 640"), (30.55, "mouse 110 640"), (32.25, "mouse 610 640"), (41.9, "mouse 110 640"), (43.6, "mouse 610 640"),
    };

    /// <summary>
    /// Hole mode, level 1: drag limits, SUPER without gold, three full clears, swallowing the SUPER
    /// piece, the finish panel's stars and coins, and SUPER's gold cost and cooldown.
    /// </summary>
    [Fact]
    public void Hole_drag_swallow_clear_and_SUPER()
    {
        const string C = "show GameObj/Circle", Btn = "show Canvas/Game/Hole/SuperBtn", Super = "call Canvas/Game/Hole SuperBtnClick";
        // Steps at the same time keep their list order, because OrderBy is stable. So the 2.5 s
        // steps press, drag to the corner, show, release, try SUPER, and so on, as written.
        var steps = new List<(double, string)>
        {
            (0, "call Canvas/Title ChallengeModeBtnClick"), (2.5, "mouse 460 740 down"), (2.5, "mouse 0 0"), (2.5, C), (2.5, "mouse 0 0 up"),
            (2.5, Super), (2.5, C), (2.5, "mouse 0 0 down"), (2.5, "mouse 360 640"), (2.5, C), (27.9, "show Canvas/Game/Hole/Score"),
            (30.4, "show Canvas/Game/Hole/Score"), (52, C), (61, "show Canvas/Game/PassFinishPanel/Star3"), (61, "show Canvas/Game/PassFinishPanel/Coins"),
            // the button on the finish panel: nothing moves there, so no piece of a next level can be a SUPER
            (61.6, GetGold), (61.6, Super), (61.6, GetGold), (61.6, C), (61.6, Btn), (67.5, C), (72.5, Btn),
        };
        // Timeline sorts these clearing moves in among the other steps by time.
        steps.AddRange(ClearAll);
        foreach (double t in new[] { 19.9, 31.3, 42.7 })
        {
            // Two circle samples per piece: 0.6 s and 3 s after it reaches y 0.
            steps.AddRange(new[] { (t + 0.6, C), (t + 3, C) });
        }
        string o = new Game().Run("hole", Timeline(steps));

        // Circle samples in time order. [0] comes after the drag to the corner at 2.5 s, [1] after
        // SUPER with no gold, and [2] after the drag to the centre. [3..8] are the two samples per
        // piece, [9] is at 52 s, [10] at 61.6 s after SUPER, and [11] at 67.5 s.
        string[] circle = Shows(o, "GameObj/Circle");
        Assert.EndsWith("at (-3.60, -6.40)", circle[0]); // kept within x -3.6, y -6.4
        Assert.Contains("金币数量：0", o);
        Assert.Contains("radius=0.75", circle[1]); // the button with less than 10 gold: nothing
        Assert.EndsWith("at (0.00, 0.00)", circle[2]);
        Assert.Equal(3, Regex.Matches(o, "全部清除").Count);
        int[] score = Shows(o, "Canvas/Game/Hole/Score").Select(Number).ToArray();
        Assert.InRange(score[1] - score[0], 120, 130); // 2.5 s of play and the clear's 100
        Assert.Contains("设置道具", o);
        Assert.Contains(circle.Skip(3).Take(6), s => s.Contains("radius=1.60")); // the SUPER piece was swallowed
        Assert.Contains("radius=0.75", circle[9]); // and it blinked back
        Assert.StartsWith("shown image=Star3 color", Show(o, "Canvas/Game/PassFinishPanel/Star3"));
        Assert.Equal("shown 10", Show(o, "Canvas/Game/PassFinishPanel/Coins")); // 3 x 2 + 4
        // Gold is read just before and just after SuperBtnClick at 61.6 s, so a SUPER costs
        // exactly 10.
        Assert.Equal(Gold(o, 0) - 10, Gold(o, 1));
        Assert.Contains("radius=1.60", circle[10]);
        // button[0] is read at 61.6 s, right after the SUPER; button[1] is read at 72.5 s.
        string[] button = Shows(o, "Canvas/Game/Hole/SuperBtn");
        Assert.Contains("(not interactable)", button[0]);
        Assert.Contains("radius=0.75", circle[11]);
        Assert.DoesNotContain("(not interactable)", button[1]); // 10 s cooldown over
    }

    /// <summary>
    /// Hole level 2 (saved index 1) with the hole in the bottom-left corner. The game is paused and
    /// continued, fails, restarts from the fail panel, fails again, and goes home.
    /// </summary>
    [Fact]
    public void Hole_fail_panel_pause_restart_home()
    {
        const string H = "Canvas/Game/Hole";
        string o = new Game(Save("\"CurrentSelectLevelIndexPrefs\":1")).Run("hole", L("call Canvas/Title ChallengeModeBtnClick; wait 2.5; "
            + $"mouse 360 640 down; mouse 60 1140; wait 2; call {H} HoleGamePause; show {H}/Score; show {H}/PauseBtn; wait 2; show {H}/Score; "
            + $"call {H} HoleContinueClick; wait 1; show {H}/Score; {GetGold}; wait 22; show {H}/FailPanel; show {H}/FailPanel/BestScore; {GetGold}; "
            + $"click {H}/FailPanel/RestartBtn; wait 3; show {H}/FailPanel; wait 25; show {H}/FailPanel; click {H}/FailPanel/HomeBtn; wait 1; "
            + $"show Canvas/Title; show {H}/FailPanel"));

        // Score samples: [0] right after pausing at 4.5 s, [1] 2 s later while still paused, [2] 1
        // s after continuing.
        int[] score = Shows(o, H + "/Score").Select(Number).ToArray();
        Assert.Equal(score[0], score[1]); // paused
        Assert.Contains("color=(0.85,0.24,0.3,1)", Show(o, H + "/PauseBtn"));
        // One second of play after continuing adds about 10.
        Assert.InRange(score[2] - score[1], 9, 11);
        // the panel hides on restart, the restarted level does not end at once, fails again, hides on home
        Assert.Equal(new[] { "shown", "hidden", "shown", "hidden" }, Shows(o, H + "/FailPanel").Select(s => s.Split(' ')[0]));
        Assert.Matches(@"^shown 历史最高分  \d+$", Show(o, H + "/FailPanel/BestScore"));
        // The result line must appear once per failure, each time with no stars and 4 gold.
        Assert.Equal(2, Regex.Matches(o, "星星数：0金币数：4").Count); // the restart counts only its own attempt
        Assert.InRange(Gold(o, 1) - Gold(o, 0), 4, 5); // +4, and the passed stage's coin
        Assert.Equal(2, Regex.Matches(o, @"\[analytics\] LevelStart Level1").Count); // restarted
        Assert.Contains("TJAds.ShowNormal", o); // the second failure's interstitial
        Shown(true, o, "Canvas/Title");
        // the restarted level must not end at once on the piece that ended the last game: two games, two ends
        Assert.Equal(2, Regex.Matches(o, "游戏结束\n").Count);
        Assert.Equal(2, Regex.Matches(o, @"\[analytics\] LevelFail Level1").Count);
    }

    /// <summary>
    /// The finish panel after level 1, and its tripled reward, on desktop and on a phone.
    /// </summary>
    [Fact]
    public async Task Finish_panel_and_3x_reward()
    {
        const string F = "Canvas/Game/PassFinishPanel";
        // Both runs use these finish commands. RewardBtnClick gets the button's path, and
        // Program.Argument turns it into the object or component the method asks for.
        string[] finish = L($"show {F}; show {F}/BestScore; show {F}/Level; show {F}/Coins; show {F}/Star1; show {F}/Star2; show {F}/RewardBtn; "
            + $"{GetGold}; call Canvas/Game/Hole RewardBtnClick {F}/RewardBtn; wait 0.6; {GetGold}; show {F}/RewardBtn");
        // desktop, channel oppo, nothing swallowed: the reward at once
        var desktop = Run("hole", null, "oppo", L("call Canvas/Title ChallengeModeBtnClick; wait 61").Concat(finish).ToArray());
        // a phone with ads on, stage 32 swallowed (one star): the reward after the rewarded ad
        var phone = new Game();
        phone.Env["UNITY_PLATFORM"] = "Android";
        phone.Env["TJ_ADOPEN"] = "true";
        // Timeline puts every finish command at 61 s. They keep their written order because the
        // sort is stable.
        var p = Task.Run(() => phone.Run("hole", Timeline(new[] { (0.0, "call Canvas/Title ChallengeModeBtnClick"), (2.5, "mouse 360 640 down"),
            (19.2, "mouse 110 640"), (20.9, "mouse 610 640") }.Concat(finish.Select(c => (61.0, c))))));
        string a = await desktop, b = await p;

        Shown(true, a, F);
        Assert.Matches(@"^shown 历史最高分  \d+$", Show(a, F + "/BestScore"));
        Assert.Equal("shown 关卡<color=#22B7B0>1</color>通过", Show(a, F + "/Level"));
        Assert.Equal("shown 4", Show(a, F + "/Coins"));
        Assert.Contains("(disabled)", Show(a, F + "/Star1"));
        Assert.StartsWith("shown", Shows(a, F + "/RewardBtn")[0]);
        Assert.Contains("编辑器 金币奖励x3", a);
        // The panel showed 4 coins, and the reward triples them: 12.
        Assert.Equal(12, Gold(a, 1) - Gold(a, 0));

        Assert.Equal("shown 6", Show(b, F + "/Coins"));
        Assert.DoesNotContain("(disabled)", Show(b, F + "/Star1"));
        Assert.Contains("(disabled)", Show(b, F + "/Star2"));
        Assert.StartsWith("shown", Shows(b, F + "/RewardBtn")[0]);
        Assert.Matches(@"\[ads\] reward1[\s\S]*安卓 金币奖励x3", b);
        // 6 coins tripled is 18.
        Assert.Equal(18, Gold(b, 1) - Gold(b, 0));
        Assert.StartsWith("hidden", Shows(b, F + "/RewardBtn")[1]);
    }

    // level 2 of the hole game (stages 1, 2, 3), the hole in a corner: stage 1's piece hits the balloon at about 21 s;
    // with a listed channel Revive opens 1.5 s later
    static readonly (double, string)[] HoleHit = { (0, "call Canvas/Title ChallengeModeBtnClick"), (2.5, "mouse 360 640 down"), (2.5, "mouse 60 1140") };

    /// <summary>
    /// The revive panel four ways: a countdown with too little gold, a paid revive, refusing, and
    /// on a phone an ad revive followed by a time-out.
    /// </summary>
    [Fact]
    public async Task Revive_count_No_gold_revive_time_out()
    {
        Func<int, string> saved = gold => Save("\"CurrentSelectLevelIndexPrefs\":1,\"Gold\":" + gold);
        // Hole level 2 with 40 gold on channel oppo. Revive/Time is sampled every 0.5 s from 22 s
        // to 34 s (25 samples), and the No button at 23.5 s and 25.5 s. A paid revive is tried at
        // 27.1 s, and the panels are read at 35 s.
        var poor = Run("hole", saved(40), "oppo", Timeline(HoleHit.Concat(Enumerable.Range(0, 25).Select(i => (22 + i * 0.5, "show Canvas/Revive/Time")))
            .Concat(new[] { (23.5, "show Canvas/Revive/No"), (25.5, "show Canvas/Revive/No"), (27.1, GetGold), (27.1, "call Canvas/Revive HoleBugLifeContinue"),
                (27.1, GetGold), (27.1, "show Canvas/Revive"), (35, "show Canvas/Revive"), (35, "show Canvas/Game/Hole/FailPanel") })));
        // The same hit with 60 gold: the paid revive at 24 s, then checks that play went on.
        var rich = Run("hole", saved(60), "oppo", Timeline(HoleHit.Concat(new[] { (24.0, GetGold), (24.0, "call Canvas/Revive HoleBugLifeContinue"),
            (24.0, GetGold), (24.5, "show Canvas/Revive"), (26.5, "show Canvas/Game/Hole/FailPanel"), (26.5, "show GameObj/Balloon/Skin"),
            (26.5, "show Canvas/Game/Score/Text"), (28.5, "show Canvas/Game/Score/Text") })));
        // Protect mode: level 2 through the level panel with level 1 unlocked, then the revive
        // panel's No.
        var no = Run("protect", Save("", "\"UnlockLevel1\":\"1\""), "oppo", L("call Canvas/Title LevelModeBtnClick; "
            + "call Canvas/SelectLevelPanel/Items/2 OnLevelItemClick; wait 25; show Canvas/Revive; call Canvas/Revive No; wait 0.5; show Canvas/Title"));
        // a phone with ads on: an ad revive, then the next game's revive runs out of time
        const string Level2 = "call Canvas/Title LevelModeBtnClick; call Canvas/SelectLevelPanel/Items/2 OnLevelItemClick; wait 25; show Canvas/Revive; ";
        var phone = new Game(Save("", "\"UnlockLevel1\":\"1\""));
        phone.Env["UNITY_PLATFORM"] = "Android";
        phone.Env["TJ_ADOPEN"] = "true";
        // Level2 runs twice in one process: the first time revived by the ad, the second time left
        // to time out.
        var ad = Task.Run(() => phone.Run("protect", L(Level2 + "call Canvas/Revive Continue; wait 30; show Canvas/Revive; show Canvas/Title; "
            + Level2 + "wait 13; show Canvas/Revive; show Canvas/Title")));
        string a = await poor, b = await rich, c = await no, d = await ad;

        // Only samples from a shown panel count. The countdown must start at 10, end at 1, pass 5,
        // and never go up.
        int[] count = Shows(a, "Canvas/Revive/Time").Where(s => s.StartsWith("shown")).Select(Number).ToArray();
        Assert.True(count.First() == 10 && count.Last() == 1 && count.Contains(5), string.Join(",", count));
        Assert.True(count.Zip(count.Skip(1), (x, y) => x >= y).All(down => down), string.Join(",", count));
        string[] noButton = Shows(a, "Canvas/Revive/No");
        // Show prints only the x scale, to three decimals, so these are exact string matches.
        Assert.EndsWith("scale=0", noButton[0]);
        Assert.EndsWith("scale=0.01", noButton[1]); // grown in after about 2 s
        Assert.Equal(Gold(a, 0), Gold(a, 1)); // less than 50: nothing
        Assert.Equal(new[] { "shown", "hidden" }, States(a, "Canvas/Revive"));
        Shown(true, a, "Canvas/Game/Hole/FailPanel"); // time out in the hole game
        Assert.Equal(2, Regex.Matches(a, @"LevelFail Level1").Count); // one at the game over, one at the time-out

        Shown(true, c, "Canvas/Revive");
        Assert.Contains("[analytics] Event start_over", c);
        Shown(true, c, "Canvas/Title");

        Assert.Contains("购买复活--消耗 50 金币", b);
        // Gold is read before and after the call at 24 s, so the revive costs exactly 50.
        Assert.Equal(50, Gold(b, 0) - Gold(b, 1));
        Shown(false, b, "Canvas/Revive");
        Assert.Equal(2, Regex.Matches(b, @"Stage1\(Clone\):").Count); // the previous stage comes back
        // play goes on: the piece that ended the game is gone, the balloon is whole again
        Shown(false, b, "Canvas/Game/Hole/FailPanel");
        Assert.DoesNotContain("(disabled)", Show(b, "GameObj/Balloon/Skin"));
        int[] score = Shows(b, "Canvas/Game/Score/Text").Select(Number).ToArray();
        // Score samples at 26.5 s and 28.5 s, 2 s apart: 20, give or take one.
        Assert.InRange(score[1] - score[0], 19, 21);

        Assert.Contains("看视频复活", d);
        // One shown and one hidden state for each of the two games in that process.
        Assert.Equal(new[] { "shown", "hidden", "shown", "hidden" }, States(d, "Canvas/Revive"));
        Assert.Equal(new[] { "shown", "shown" }, States(d, "Canvas/Title"));
    }

    /// <summary>
    /// The skin shop with 100 gold: paging, buying and wearing skin 3, failing to buy skin 5,
    /// wearing skin 0 again, and the ad coins.
    /// </summary>
    [Fact]
    public void Skin_shop_pages_buys_wears_and_ad_coins()
    {
        const string S = "Canvas/SkinShop";
        var g = new Game(Save("\"Gold\":100"));
        // Scrolls to page n of the strip at n / 28, e.g. page 3 is 0.1071, between PointDown and
        // PointUp like a drag. Then it reads the button text.
        Func<int, string> page = n => $"call {S}/Scroll PointDown; call {S}/Scroll set_horizontalNormalizedPosition "
            + (n / 28.0).ToString("0.####", CultureInfo.InvariantCulture) + $"; call {S}/Scroll PointUp; wait 0.5; show {S}/Btn/Text";
        string o = g.Run("protect", L($"call Canvas/Title OpenSkinShop; wait 0.5; show {S}/Scroll/Content/3/Skin; {page(3)}; call {S} Select; "
            + $"show {S}/Scroll/Content/3/Skin; show GameObj/Balloon; {page(5)}; call {S} Select; wait 0.2; show {S}/Price; {page(0)}; call {S} Select; "
            + $"show GameObj/Balloon; {GetGold}; call {S} WatchAdBtnClick; show {S}/WatchAdText; wait 0.1; show {S}/LeftTimeText; {GetGold}; "
            + $"call {S} Close; wait 0.5; show {S}"));

        string[] skin3 = Shows(o, S + "/Scroll/Content/3/Skin");
        Assert.Contains("color=(0,0,0,0.5)", skin3[0]); // not owned: dimmed
        // The button text on pages 3, 5 and 0: buy before skin 3 is bought, buy for skin 5, and
        // select for skin 0.
        Assert.Equal(new[] { "shown 购买", "shown 购买", "shown 选择" }, Shows(o, S + "/Btn/Text"));
        Assert.Contains("color=(1,1,1,1)", skin3[1]);
        string[] balloon = Shows(o, "GameObj/Balloon");
        Assert.Contains("animation=Balloon3", balloon[0]);
        Assert.Matches(@"scale=1\.\d+", Show(o, S + "/Price")); // 40 gold: the price pulses
        Assert.Null(Int(g.Saved, "BalloonSkin5"));
        Assert.Contains("animation=Balloon0", balloon[1]);
        // 100 gold before, 40 after skin 3 is bought.
        Assert.Equal(40, Gold(o, 0));
        // The ad reward is read from its toast, a two-digit amount from 10 to 19, and added to 40.
        Assert.Equal(40 + int.Parse(Regex.Match(o, @"\[toast\] 恭喜获得(1\d)金币").Groups[1].Value), Gold(o, 1));
        Assert.Equal("shown 看广告获得金币(1/5)", Show(o, S + "/WatchAdText"));
        Assert.Matches("^shown 还剩(59|60)秒$", Show(o, S + "/LeftTimeText"));
        Shown(false, o, S);
    }

    /// <summary>
    /// The title's skin strip with 100 gold: buy and wear skin 3, fail on skin 5, go back to skin
    /// 0.
    /// </summary>
    [Fact]
    public void Title_skin_strip_buys_and_wears()
    {
        const string T = "Canvas/Title/TitleScrollRect", I = T + "/Content/";
        var g = new Game(Save("\"Gold\":100"));
        // A round trip to the game and back home brings up the title and its skin strip.
        string o = g.Run("protect", L($"call Canvas/Title ChangeToGame; wait 0.5; call Canvas/Game GoBackHomeBtn; wait 0.5; show {T}; show {I}3/Lock; "
            + $"click {I}3; show {I}3/Lock; show GameObj/Balloon; click {I}5; show {I}5/Lock; click {I}0; show GameObj/Balloon; show Canvas/Title/Gold"));

        Shown(true, o, T);
        Assert.Equal(new[] { "shown", "hidden" }, States(o, I + "3/Lock"));
        string[] balloon = Shows(o, "GameObj/Balloon");
        Assert.Contains("animation=Balloon3", balloon[0]);
        Shown(true, o, I + "5/Lock");
        Assert.Contains("animation=Balloon0", balloon[1]);
        // 40 left from 100: skin 3 was bought and skin 5 was not.
        Assert.Equal("shown 40", Show(o, "Canvas/Title/Gold"));
        Assert.Null(Int(g.Saved, "BalloonSkin5"));
    }

    [Fact]
    public void Gold_shop_limit_box_and_unpaid_purchases()
    {
        const string S = "Canvas/GoldShop";
        var g = new Game(Save("\"Gold\":5"));
        g.Env["TJ_ADOPEN"] = "true";
        string o = g.Run("protect", L($"call Canvas/Title OpenGoldShop; wait 0.5; show {S}/LimitText; show {S}/RemoveAd; call {S} Buy1; call {S} Buy6; "
            + $"call {S} Buy12; call {S} Buy18; call {S} BuyRemoveAd; {GetGold}; call {S} Close; wait 0.5; show {S}"));

        Assert.Equal("shown 每日限购0/1", Show(o, S + "/LimitText"));
        Shown(true, o, S + "/RemoveAd");
        // IapStandIn.Paid stays false in another process, so every purchase is unpaid.
        Assert.Equal(5, Regex.Matches(o, @"\[iap\] unpaid").Count);
        // Failure toasts in purchase order, trimmed.
        Assert.Equal(new[] { "60金币购买失败", "90金币购买失败", "210金币购买失败", "360金币购买失败", "购买失败" },
            Regex.Matches(o, @"\[toast\] (.*)").Select(m => m.Groups[1].Value.Trim()));
        Assert.Equal(5, Gold(o, 0));
        Assert.Equal("false", Str(g.Saved, "IsAdRemove"));
        Shown(false, o, S);
    }

    /// <summary>
    /// A gift code typed into the input field gives skin 9 and 10 gold.
    /// </summary>
    [Fact]
    public void Gift_code_gives_its_skin_and_10_gold()
    {
        var g = new Game();
        // type puts everything after the path into the InputField, here the gift code.
        string o = g.Run("protect", L("call Canvas/Title OpenGift; wait 0.5; type Canvas/Gift/Input BBLLA0001; call Canvas/Gift Sure; show Canvas/Gift/Tip; "
            + "show GameObj/Balloon; call Canvas/Gift Close; wait 0.5; show Canvas/Gift; show Canvas/Title/Gold"));
        Assert.Equal("shown 恭喜", Show(o, "Canvas/Gift/Tip"));
        Assert.Contains("animation=Balloon9", Show(o, "GameObj/Balloon"));
        Assert.Equal("shown 10", Show(o, "Canvas/Title/Gold"));
        Assert.Equal(0, Int(g.Saved, "BalloonSkin9"));
        Shown(false, o, "Canvas/Gift");
    }

    /// <summary>
    /// The explanation opens over the title and closes without hiding it.
    /// </summary>
    [Fact]
    public void Explanation_opens_over_Title_and_closes()
    {
        string o = new Game().Run("protect", L("call Canvas/Title OpenExplanation; wait 0.5; show Canvas/Explanation; show Canvas/Title; "
            + "call Canvas/Explanation Close; wait 0.5; show Canvas/Explanation; show Canvas/Title"));
        Assert.Equal(new[] { "shown", "hidden" }, States(o, "Canvas/Explanation"));
        Assert.Equal(new[] { "shown", "shown" }, States(o, "Canvas/Title"));
        Assert.Contains("[analytics] Event new_menu", o);
    }

    /// <summary>
    /// The title's ad reward in protect and wheel modes, in parallel; only wheel keeps the daily
    /// count and date.
    /// </summary>
    [Fact]
    public async Task Title_reward_coins_and_wheel_count()
    {
        string[] watch = L("call Canvas/Title WatchAdBtnClick; wait 0.1; show Canvas/Title/Gold; show Canvas/Title/LeftTimeText");
        Game protect = new Game(), wheel = new Game();
        var p = Task.Run(() => protect.Run("protect", watch));
        var w = Task.Run(() => wheel.Run("wheel", watch));
        string a = await p, b = await w;

        // In both modes, the gold shown equals the amount in the reward toast.
        foreach (string o in new[] { a, b })
        {
            Assert.Equal("shown " + Regex.Match(o, @"\[toast\] 恭喜您获得(1\d)金币").Groups[1].Value, Show(o, "Canvas/Title/Gold"));
            Assert.Contains("[analytics] Event Free_Reward", o);
        }
        // Only the wheel mode counts the daily title ad: protect saves 0, wheel saves 1.
        Assert.Equal(0, Int(protect.Saved, "WatchTitleAdCountEveryDay"));
        Assert.Equal(1, Int(wheel.Saved, "WatchTitleAdCountEveryDay"));
        // The day is saved as today's zh-CN short date string.
        Assert.Equal(DateTime.Today.ToString("d", CultureInfo.GetCultureInfo("zh-CN")), Str(wheel.Saved, "lastTitleReceiveDay"));
        Assert.Matches("^shown 还剩(59|60)秒$", Show(b, "Canvas/Title/LeftTimeText"));
    }

    /// <summary>
    /// The title, game and settings music switches each flip the volume, and the setting is kept
    /// across runs.
    /// </summary>
    [Fact]
    public void Music_switches_flip_volume_and_buttons()
    {
        const string M = "Canvas/HolePanel/SettingPanel/Bg/MusicBtn/";
        var g = new Game();
        string o = g.Run("hole", L("call Canvas/Title BgmSwitch; show Canvas/Title/BgmBtn; show AudioManager; call Canvas/Game BgmSwitch; "
            + $"show Canvas/Game/BgmBtn; show AudioManager; call Canvas/HolePanel SettingBtnClick; call Canvas/HolePanel SettingMusicBtnClick; "
            + $"show {M}On; show {M}Off; show AudioManager"));
        Assert.Contains("image=bgm_off", Show(o, "Canvas/Title/BgmBtn"));
        Assert.Contains("image=bgm_on", Show(o, "Canvas/Game/BgmBtn"));
        // The volume after each of the three switches: off, on, off.
        Assert.Equal(new[] { "volume=0", "volume=1", "volume=0" }, Shows(o, "AudioManager").Select(s => Regex.Match(s, @"volume=\d+").Value));
        Shown(false, o, M + "On");
        Shown(true, o, M + "Off");
        Assert.Equal(0, Int(g.Saved, "MusicSwitch"));

        // A second Run on the same Game reads the prefs file the first run saved.
        o = g.Run("hole", L($"show AudioManager; call Canvas/HolePanel SettingBtnClick; show {M}Off"));
        Assert.Contains("audio=music0 playing volume=0", Show(o, "AudioManager")); // saved
        Shown(true, o, M + "Off");
    }

    /// <summary>
    /// Sign-in: a single claim on day 1, a double claim on day 2, and days claimed only in order.
    /// </summary>
    [Fact]
    public async Task Sign_in_single_double_and_in_order()
    {
        const string Q = "Canvas/HolePanel/QianDaoPanel", P = "call Canvas/HolePanel ";
        DateTime y = DateTime.Now.AddDays(-1);
        // Day 1 was signed yesterday. QianDao marks the first of seven days, and QianDaoTime holds
        // yesterday as year,month,day.
        string day1 = Save("", "\"QianDao\":\"1,0,0,0,0,0,0\",\"QianDaoTime\":\"" + y.Year + "," + y.Month + "," + y.Day + "\"");
        // Fresh save: the sign-in panel is read at 0.9 s and 1.5 s, then claimed twice (the second
        // time the tip says already signed), then closed.
        var single = Run("hole", null, "", L($"wait 0.9; show {Q}; wait 0.6; show {Q}; {P}QianDaoSingleBtnClick; wait 0.6; show Canvas/Title/Gold; "
            + $"show {Q}/Bg/1/Had; {P}QianDaoSingleBtnClick; show Canvas/HolePanel/Tips; {P}QianDaoCloseClick; wait 0.6; show {Q}"));
        var dbl = Run("hole", day1, "", L($"wait 1.5; {P}QianDaoDoubleBtnClick; wait 0.6; show Canvas/Title/Gold; show {Q}/Bg/2/Had"));
        var item = Run("hole", day1, "", L($"wait 1.5; {P}QianDaoItemClick {Q}/Bg/3; wait 0.6; show Canvas/Title/Gold; {P}QianDaoItemClick {Q}/Bg/2; "
            + "wait 0.6; show Canvas/Title/Gold"));
        string a = await single, b = await dbl, c = await item;

        // The panel is hidden at 0.9 s, shown at 1.5 s, and hidden after closing.
        Assert.Equal(new[] { "hidden", "shown", "hidden" }, States(a, Q));
        Assert.Equal("shown 30", Show(a, "Canvas/Title/Gold"));
        Shown(true, a, Q + "/Bg/1/Had");
        Assert.Equal("shown 今天已签到", Show(a, "Canvas/HolePanel/Tips"));
        // The Run helper appends the saved JSON to the output, so this checks the saved sign-in
        // string.
        Assert.Contains("\"QianDao\": \"1,0,0,0,0,0,0\"", a);
        Assert.Contains("编辑器双倍签到奖励", b);
        Assert.Equal("shown 160", Show(b, "Canvas/Title/Gold")); // 2 x 80 for day 2
        Shown(true, b, Q + "/Bg/2/Had");
        Assert.Equal(new[] { "shown 0", "shown 80" }, Shows(c, "Canvas/Title/Gold")); // day 3 before day 2: nothing
    }

    /// <summary>
    /// Hole skins with 150 gold: unlocking skin 2, wearing it, too little gold for skin 3, the
    /// default skin 0, and a 15 s trial of skin 1.
    /// </summary>
    [Fact]
    public void Hole_skins_unlock_use_default_and_trial()
    {
        const string B = "Canvas/HolePanel/SkinPanel/Bg/", P = "call Canvas/HolePanel ", Sure = P + "SkinSureBtnClick", C = "show GameObj/Circle/circle";
        // The argument is the item's path, which Program.Argument resolves to the object the click
        // handler takes.
        Func<int, string> item = n => P + "SkinItemBtnClick " + B + n;
        var g = new Game(Save("\"Gold\":150"));
        string o = g.Run("hole", L($"wait 2; {P}QianDaoCloseClick; {P}SkinBtnClick; wait 0.6; {item(2)}; show {B}SureBtn/UnLock/Txt; {Sure}; show {B}2/Lock; "
            + $"show Canvas/Title/Gold; {Sure}; show {B}2/Lock; {C}; {item(3)}; {Sure}; show Canvas/HolePanel/Tips; show Canvas/Title/Gold; {item(0)}; "
            + $"{Sure}; show {B}0/Lock; show {B}2/Lock; {C}; {item(1)}; {Sure}; show {B}TrialTime; {C}; wait 15.5; show {B}TrialTime; {C}"));

        Assert.Equal("shown <size=30>100</size>  解 锁", Show(o, B + "SureBtn/UnLock/Txt"));
        // Skin 2's Lock text after its unlock, after wearing it, and after switching to skin 0.
        Assert.Equal(new[] { "shown 设置", "shown 使用中", "shown 设置" }, Shows(o, B + "2/Lock"));
        // 150 minus 100 for skin 2, then unchanged because skin 3 could not be bought.
        Assert.Equal(new[] { "shown 50", "shown 50" }, Shows(o, "Canvas/Title/Gold"));
        const string Default = "image=hole_white color=(0.18,0.18,0.18,1)";
        string[] circle = Shows(o, "GameObj/Circle/circle");
        Assert.DoesNotContain(Default, circle[0]); // skin 2's colours
        Assert.Equal("shown 金币不足", Show(o, "Canvas/HolePanel/Tips"));
        Assert.Equal("shown 使用中", Show(o, B + "0/Lock"));
        Assert.Contains(Default, circle[1]);
        // The trial time is read right after the trial starts, then shows empty 15.5 s later.
        Assert.Equal(new[] { "shown 00: 14", "shown " }, Shows(o, B + "TrialTime"));
        Assert.Contains("image=hole_rainbow", circle[2]);
        Assert.Contains(Default, circle[3]); // the trial ran out
        Assert.Equal("1,0,0,0,0", Str(g.Saved, "SkinHole"));
    }

    /// <summary>
    /// The help and settings panels grow in when opened, and each hides after its close.
    /// </summary>
    [Fact]
    public void Help_and_settings_panels_scale_and_close()
    {
        const string H = "Canvas/HolePanel/HelpPanel", S = "Canvas/HolePanel/SettingPanel", P = "call Canvas/HolePanel ";
        string o = new Game().Run("hole", L($"{P}HelpBtnClick; wait 0.2; show {H}/Bg; wait 0.5; show {H}/Bg; {P}HelpCloseClick; wait 0.2; show {H}; "
            + $"wait 0.4; show {H}; {P}SettingBtnClick; wait 0.2; show {S}/Bg; wait 0.5; show {S}/Bg; {P}SettingCloseClick; wait 0.6; show {S}"));
        foreach (string panel in new[] { H, S })
        {
            string[] bg = Shows(o, panel + "/Bg");
            // 0.2 s after opening, the background is still below full size. 0.5 s later it is at
            // one, so Show prints no scale.
            Assert.Matches(@"^shown .* scale=0\.\d+$", bg[0]);
            Assert.DoesNotContain("scale=", bg[1]);
        }
        Assert.Equal(new[] { "shown", "hidden" }, States(o, H));
        Shown(false, o, S);
    }

    /// <summary>
    /// Goes to the game and straight back home, waiting after each step; the title then reads Game
    /// Over (see the localization test). Other tests use this to reach what follows a game.
    /// </summary>
    const string GameOverTitle = "call Canvas/Title ChangeToGame; wait 0.5; call Canvas/Game GoBackHomeBtn; wait 0.5";

    /// <summary>
    /// The rating prompt on taptap and oppo, and the rating reward paid 300 s after rating.
    /// </summary>
    [Fact]
    public async Task Rate_prompt_and_its_reward()
    {
        const string P = "Canvas/Commit/CommitPanel";
        var taptap = new Game();
        taptap.Env["TJ_ADOPEN"] = "true";
        taptap.Env["TJ_CHANNEL"] = "taptap";
        // The prompt appears after a game, is cancelled, appears after the next game, and is
        // accepted. Gold is then read at 299 s and 301 s after rating.
        var t = Task.Run(() => taptap.Run("protect", L($"{GameOverTitle}; show {P}; call Canvas/Commit CanncelCommit; show {P}; {GameOverTitle}; show {P}; "
            + $"call Canvas/Commit CommitGame; show {P}; wait 299; show Canvas/Title/Gold; wait 2; show Canvas/Title/Gold")));
        var oppo = new Game();
        oppo.Env["TJ_ADOPEN"] = "true";
        oppo.Env["TJ_CHANNEL"] = "oppo";
        var q = Task.Run(() => oppo.Run("protect", L($"{GameOverTitle}; call Canvas/Commit CommitGame; wait 10")));
        string a = await t, b = await q;

        Assert.Equal(new[] { "shown", "hidden", "shown", "hidden" }, States(a, P));
        Assert.Contains("[rate] taptap", a);
        Assert.Contains("[analytics] Event evaluate", a);
        // The reward lands between 299 s and 301 s after rating.
        Assert.Equal(new[] { "shown 0", "shown 100" }, Shows(a, "Canvas/Title/Gold"));
        Assert.Contains("[toast] 恭喜您获得了评价奖励", a);

        Assert.Contains("[rate] oppo", b);
        Assert.DoesNotContain("恭喜您获得了评价奖励", b); // quit before 300 s
        // A later run on oppo's Game reloads its saved file, and the reward is given in that run.
        string next = oppo.Run("protect", L($"{GameOverTitle}; show {P}"));
        Assert.Contains("[toast] 恭喜您获得了评价奖励", next);
        Assert.Equal(100, Int(oppo.Saved, "Gold"));
        Shown(false, next, P); // rated: no prompt
    }

    /// <summary>
    /// English texts are bound while the language control is on; after RemoveLanguageCtrl the
    /// game-over title is Chinese again.
    /// </summary>
    [Fact]
    public void Localization_binds_English_and_unbinds()
    {
        var g = new Game();
        g.Env["LANG"] = "en_US.UTF-8";
        // The Explanation text and a gold shop entry are read in English, then the game-over title
        // before and after the language control is removed.
        string o = g.Run("protect", L("call Canvas CheckLanguageCtrl; call Canvas/Title OpenExplanation; wait 0.5; show Canvas/Explanation/Text; "
            + $"call Canvas/Explanation Close; call Canvas/Title OpenGoldShop; wait 0.5; show Canvas/GoldShop/60金币; call Canvas/GoldShop Close; "
            + $"{GameOverTitle}; show Canvas/Title/GameTitle; call Canvas RemoveLanguageCtrl; {GameOverTitle}; show Canvas/Title/GameTitle"));
        Assert.Contains("本地化索引匹配错误：", o);
        Assert.Equal("shown Drag the circle to protect the balloon", Show(o, "Canvas/Explanation/Text"));
        Assert.Equal("shown 60 Coins", Show(o, "Canvas/GoldShop/60金币"));
        Assert.Contains("移除本地化", o);
        Assert.Equal(new[] { "shown Game Over", "shown 游戏结束" }, Shows(o, "Canvas/Title/GameTitle"));
    }

    /// <summary>
    /// Escape quits the game, and values set before it are still saved.
    /// </summary>
    [Fact]
    public void Escape_quits_and_keeps_the_save()
    {
        var g = new Game();
        // Escape sets the quit request, so Main stops before show runs. PlayerPrefs.Save still
        // runs after the loop, which keeps the gold.
        string o = g.Run("protect", L("call Canvas/Title WatchAdBtnClick; key Escape; show Canvas/Title"));
        Assert.Contains("退出游戏", o);
        Assert.DoesNotContain("Canvas/Title:", o); // nothing runs after the quit
        Assert.Equal(int.Parse(Regex.Match(o, @"恭喜您获得(\d+)金币").Groups[1].Value), Int(g.Saved, "Gold"));
    }

    /// <summary>
    /// Ads and promotions: on desktop ads are only logged and the promo icon stays off; on a phone
    /// the promo icon and insert are shown, opened and closed, and ads play.
    /// </summary>
    [Fact]
    public async Task Ads_logged_on_desktop_shown_on_a_phone_and_promos()
    {
        const string I = "Canvas/PushIconPanel", P = "Canvas/PushPannel";
        // Desktop with no channel: after a game the icon is read at 1.5 s.
        var desktop = Run("protect", null, "", L($"{GameOverTitle}; wait 1.5; show {I}/Icon"));
        var phone = new Game();
        phone.Env["UNITY_PLATFORM"] = "Android";
        phone.Env["TJ_ADOPEN"] = "true";
        // On the phone the icon is opened, closed and opened again, then the insert is shown,
        // opened and closed, then a game is played.
        var p = Task.Run(() => phone.Run("protect", L($"wait 1.5; show {I}/Icon; call {I} PushIconClickUrl; call {I} PushIconClose; wait 0.3; "
            + $"show {I}/Icon; call {I} PushIconClickUrl; call {P} PushInertClick; wait 1.2; show {P}/Insert; call {P} PushInertClickUrl; "
            + $"call {P} PushInertClose; wait 0.3; show {P}/Insert; {GameOverTitle}")));
        string a = await desktop, b = await p;

        Assert.Contains("TJAds.ShowBanner", a);
        Assert.Contains("TJAds.ShowNormal", a);
        Assert.DoesNotContain("[ads]", a);
        Assert.Contains("(disabled)", Show(a, I + "/Icon"));

        string[] icon = Shows(b, I + "/Icon"), insert = Shows(b, P + "/Insert");
        // Opened URLs in order: the icon, the icon again with a new load number after its data was
        // refreshed, then the insert.
        string[] opened = Regex.Matches(b, @"\[open\] (\S+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.DoesNotContain("(disabled)", icon[0]);
        Assert.Contains("[analytics] Event Ad_Push", b);
        Assert.Contains("(disabled)", icon[1]);
        Assert.Matches(@"^http://promo.tj/icon/(\d+) http://promo.tj/icon/(?!\1)\d+ http://promo.tj/insert/", string.Join(" ", opened)); // refreshed
        Assert.DoesNotContain("(disabled)", insert[0]);
        Assert.Contains("(disabled)", insert[1]);
        Assert.Contains("[wx] icon hidden", b);
        Assert.Contains("[ads] banner", b);
        Assert.Contains("[ads] normal", b);
    }

    /// <summary>
    /// Hole level 2, hit and sent home: the challenge event and the level's start, fail and finish
    /// analytics lines.
    /// </summary>
    [Fact]
    public void Analytics_events_and_levels()
    {
        string o = new Game(Save("\"CurrentSelectLevelIndexPrefs\":1")).Run("hole",
            Timeline(HoleHit.Concat(new[] { (27.5, "call Canvas/Game GoBackHomeBtn"), (28.0, "show Canvas/Title") })));
        Assert.Contains("[analytics] Event challenge_pattern", o);
        Assert.Contains("[analytics] LevelStart Level1", o);
        Assert.Contains("[analytics] LevelFail Level1", o);
        Assert.Contains("[analytics] LevelFinish Level1", o);
    }

    /// <summary>
    /// Small scene pieces: background scale, the launcher's bullets, the FPS text, the level bar,
    /// the Pirates flower and the title reward.
    /// </summary>
    [Fact]
    public void Scene_helpers()
    {
        const string L1 = "Canvas/Title/LevelBar/Level1", L3 = "Canvas/Title/LevelBar/Level3";
        // The launcher is off from 1 s to 6 s and on again at 6 s. The bullet is looked for at 6
        // s, 7.9 s and 8.1 s.
        string o = new Game(Save("\"CurrentSelectLevelIndexPrefs\":2")).Run("protect", L("show Background; wait 1; call GameObj/Launcher SetActive False; "
            + "wait 5; show Bullet(Clone); call GameObj/Launcher SetActive True; wait 1.9; show Bullet(Clone); wait 0.2; show Bullet(Clone); show FPS; "
            + $"show {L1}; show {L3}; call Canvas/Title/Pirates Click; show Canvas/Title/Pirates/Flower; call Canvas/Title WatchAdBtnClick; show Canvas/Title/Gold"));
        Assert.DoesNotContain("scale=", Show(o, "Background")); // the design aspect: no stretch
        Assert.Equal(2, Regex.Matches(o, @"no object Bullet\(Clone\)").Count); // none while disabled, none before the 2 s delay
        Assert.Matches(@"^shown sprite=bullet .* at \(3\.00, 6\.\d+\)$", Show(o, "Bullet(Clone)"));
        Assert.Equal("shown 60 fps at (0.00, 0.00)", Show(o, "FPS"));
        Assert.Contains("color=(0.73,0.73,0.73,1)", Show(o, L1));
        Assert.EndsWith("color=(1,1,1,1) scale=1.6", Show(o, L3));
        Assert.Contains("playing", Show(o, "Canvas/Title/Pirates/Flower"));
        Assert.Equal("shown " + Regex.Match(o, @"恭喜您获得(\d+)金币").Groups[1].Value, Show(o, "Canvas/Title/Gold"));
    }

    /// <summary>
    /// Registry and audio calls straight through Call: loading a sprite, creating a bullet, music
    /// and sound volumes and switches, and what is saved.
    /// </summary>
    [Fact]
    public void Registries_and_audio()
    {
        const string M = "call Managers ", A = "call AudioManager ";
        var g = new Game();
        string o = g.Run("protect", L($"{M}Load Balloon/0.png; {M}New Bullet; show Bullet(Clone); {M}Play click; {M}PlayBGM; {M}set_SoundValue 5; "
            + $"show Managers; {M}set_MusicState False; show Managers; {M}CloseBGM; show Managers; {A}InvokeRepeating PlayMusic; {A}PlaySound 1; "
            + $"{A}get_IsPlaying; show AudioManager; {A}Stop 1; {A}get_IsPlaying; show AudioManager; {A}set_SoundSwitch False; {A}PlaySound 2; show AudioManager"));
        Assert.Contains("Load -> Balloon0 (UnityEngine.Sprite)", o);
        Assert.Contains("New -> Bullet(Clone) (UnityEngine.GameObject)", o);
        Assert.StartsWith("shown sprite=bullet", Show(o, "Bullet(Clone)"));
        string[] managers = Shows(o, "Managers"), audio = Shows(o, "AudioManager");
        Assert.Contains("audio=bgm playing volume=0.4", managers[0]);
        Assert.Contains("audio=bgm playing volume=0 ", managers[1]); // music off
        Assert.DoesNotContain("audio=bgm", managers[2]);
        Assert.Contains("no method InvokeRepeating at AudioManager", o); // one argument for three
        // IsPlaying right after PlaySound 1, then after Stop 1.
        Assert.Equal(new[] { "True", "False" }, Regex.Matches(o, @"get_IsPlaying -> (\w+)").Select(m => m.Groups[1].Value));
        Assert.Contains("audio=music0 playing volume=1 audio=sound1 playing volume=1", audio[0]);
        Assert.Contains("audio=sound1 stopped", audio[1]);
        Assert.Contains("audio=sound2 playing volume=0", audio[2]); // sound off
        Assert.Equal(5, Int(g.Saved, "SoundValue"));
        Assert.Equal(0, Int(g.Saved, "SoundSwitch"));
    }

    /// <summary>
    /// On a phone with ads on and freeAd saved as "False", the title reward goes through the
    /// rewarded ad before the coins toast.
    /// </summary>
    [Fact]
    public void Phone_reward_through_the_queue_and_freeAd()
    {
        var g = new Game(Save("", "\"TJAds.freeAd\":\"False\""));
        g.Env["UNITY_PLATFORM"] = "Android";
        g.Env["TJ_ADOPEN"] = "true";
        string o = g.Run("protect", L($"{GameOverTitle}; call Canvas/Title WatchAdBtnClick"));
        Assert.Contains("freeAd = False", o);
        Assert.DoesNotContain("[ads] banner", o);
        Assert.Matches(@"AdsStandIn ready = True[\s\S]*\[ads\] reward1[\s\S]*\[toast\] 恭喜您获得1\d金币", o);
    }

    /// <summary>
    /// A new day resets the daily shop limit, re-unlocks level 0, and keeps the saved level index.
    /// </summary>
    [Fact]
    public void New_day_reset_and_level_0_unlocked()
    {
        // DailyInit is set 86400 s, one day, before today's mark, so this start counts as a new
        // day.
        var g = new Game(Save("\"FirstGame\":1,\"DailyInit\":" + (Today() - 86400) + ",\"GoldShopBuy1\":0,\"CurrentSelectLevelIndexPrefs\":2",
            "\"UnlockLevel0\":\"0\""));
        string o = g.Run("protect", L("call Canvas/Title OpenGoldShop; wait 0.5; show Canvas/GoldShop/LimitText; call Canvas/GoldShop Close; "
            + "call Canvas/Title LevelModeBtnClick; wait 0.5; show Canvas/SelectLevelPanel/Items/1; call Canvas/SelectLevelPanel BackBtnClick; "
            + "call Canvas/Title ChallengeModeBtnClick"));
        Assert.Equal("shown 每日限购0/1", Show(o, "Canvas/GoldShop/LimitText"));
        Assert.Null(Int(g.Saved, "GoldShopBuy1"));
        Assert.Equal(Today(), Int(g.Saved, "DailyInit"));
        Assert.Contains("image=unlock", Show(o, "Canvas/SelectLevelPanel/Items/1"));
        Assert.Equal("1", Str(g.Saved, "UnlockLevel0"));
        Assert.Contains("[analytics] LevelStart ChallengeLevel2", o); // the saved level index
    }

    // commands typed one after another, written "a; b; c"
    static string[] L(string commands)
    {
        // Splits only on "; ", so one command must not contain a semicolon followed by a space.
        return commands.Split("; ");
    }

    static Task<string> Run(string mode, string saved, string channel, params string[] commands)
    {
        var game = new Game(saved);
        game.Env["TJ_CHANNEL"] = channel;
        // Returns the output with the saved JSON appended, so checks on the result see both.
        return Task.Run(() => game.Run(mode, commands) + "\n" + game.Saved);
    }

    static string Save(string ints, string strings = "")
    {
        // Builds a prefs file from raw JSON member text, e.g. Save("\"Gold\":5") gives
        // {"ints":{"Gold":5},"floats":{},"strings":{}}.
        return "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{" + strings + "}}";
    }

    // (game time, command) steps as commands with the waits between them
    static string[] Timeline(IEnumerable<(double at, string command)> steps)
    {
        var commands = new List<string>();
        double now = 0;
        // A stable sort, so steps given the same time keep their written order.
        foreach (var step in steps.OrderBy(s => s.at))
        {
            // The 0.001 margin adds no wait between steps at the same time. E.g. (0, a), (2.5, b),
            // (2.5, c), (19.2, d) gives a, wait 2.5, b, c, wait 16.7, d.
            if (step.at > now + 0.001)
            {
                commands.Add("wait " + (step.at - now).ToString("0.###", CultureInfo.InvariantCulture));
                now = step.at;
            }
            commands.Add(step.command);
        }
        return commands.ToArray();
    }

    // what each `show PATH` printed after "PATH: "
    static string[] Shows(string o, string path)
    {
        // Matches "PATH: " at the line start, so Canvas/Title does not also pick up
        // Canvas/Title/Gold lines. The '\r' is trimmed in case the output uses Windows line ends.
        return o.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2).TrimEnd('\r')).ToArray();
    }

    static string Show(string o, string path)
    {
        string[] shows = Shows(o, path);
        // A path shown more or less than once fails with the count, so single-show checks cannot
        // pass on the wrong sample.
        Assert.True(shows.Length == 1, path + " shown " + shows.Length + " times");
        return shows[0];
    }

    static void Shown(bool shown, string o, string path)
    {
        Assert.StartsWith(shown ? "shown" : "hidden", Show(o, path));
    }

    static string[] States(string o, string path)
    {
        // Keeps only the first word, shown or hidden.
        return Shows(o, path).Select(s => s.Split(' ')[0]).ToArray();
    }

    static int Number(string shown)
    {
        // The first integer in the line, sign included, e.g. "shown 345" gives 345.
        return int.Parse(Regex.Match(shown, @"-?\d+").Value);
    }

    static float Float(string shown, string pattern)
    {
        return float.Parse(Regex.Match(shown, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
    }

    static int Gold(string o, int index)
    {
        // The index-th get_Gold result in the output, counting from 0.
        return int.Parse(Regex.Matches(o, @"get_Gold -> (\d+)")[index].Groups[1].Value);
    }

    // ids of the stages created after a log line, Stage0 left out
    static int[] StagesAfter(string o, string line)
    {
        // Searches only from the first occurrence of the line onward, keeping the ids in the order
        // they were created.
        return Regex.Matches(o.Substring(o.IndexOf(line, StringComparison.Ordinal)), @"Stage(\d+)\(Clone\):\(")
            .Select(m => int.Parse(m.Groups[1].Value)).Where(id => id != 0).ToArray();
    }

    static int? Int(string saved, string key)
    {
        // Expects the key, a colon and a space before the value, as in the saved file the tests
        // read. Regex.Escape makes keys with dots, such as TJAds.freeAd, match literally. Gives
        // null when absent.
        Match m = Regex.Match(saved, "\"" + Regex.Escape(key) + "\": (-?\\d+)");
        return m.Success ? int.Parse(m.Groups[1].Value) : (int?)null;
    }

    static string Str(string saved, string key)
    {
        Match m = Regex.Match(saved, "\"" + Regex.Escape(key) + "\": \"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    // GameManager's DailyInit for today: MyFunction.ConvertDateTimeInt of local midnight
    static int Today()
    {
        // The Unix epoch expressed in local time, so the result counts seconds to local midnight.
        // E.g. at UTC+8 the epoch reads 08:00 local, and the result is a multiple of 86400 minus
        // 28800.
        DateTime epoch = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
        return (int)(DateTime.Today - epoch).TotalSeconds;
    }
}

// The gold shop's paid path: only a test may set the billing stand-in paid, so this one test builds the scene in-process.
[Collection("in-process")]
public class JobTestsInProcess
{
    /// <summary>
    /// Unlike the other tests, this one changes process-wide values: environment variables,
    /// TJCfg.adOpen and IapStandIn.Paid. It restores them all in finally.
    /// </summary>
    [Fact]
    public void Paid_Buy1_once_and_BuyRemoveAd()
    {
        string prefs = Environment.GetEnvironmentVariable("UNITY_PREFS"), adOpenEnv = Environment.GetEnvironmentVariable("TJ_ADOPEN");
        bool adOpen = TJCfg.adOpen;
        // A new prefs file for this run. TJ_ADOPEN is read from the environment when the SDK is
        // set up, so ads count as on.
        Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(Path.GetTempPath(), "paid-" + Guid.NewGuid().ToString("N") + ".json"));
        Environment.SetEnvironmentVariable("TJ_ADOPEN", "true");
        try
        {
            // Clears the daily purchase count and the remove-ad flag before the scene is built.
            PlayerPrefs.DeleteKey("GoldShopBuy1");
            PlayerPrefs.SetString("IsAdRemove", "false");
            // The same start sequence as Program.Main: build, load, one frame.
            Scene.Build(GameModel.protect);
            EngineLoop.LoadScene();
            EngineLoop.Frame();
            TitleScene.instance.OpenGoldShop();
            EngineLoop.Run(0.5f);
            var shop = EngineLoop.Roots().First(r => r.name == "Canvas").transform.Find("GoldShop").GetComponent<GoldShopScene>();
            Assert.Equal("每日限购0/1", shop.LimitText.text);
            Assert.True(shop.romaveAdGo.activeSelf);

            IapStandIn.Paid = true;
            int gold = GameManager.Gold;
            shop.Buy1();
            Assert.Equal(gold + 60, GameManager.Gold);
            Assert.Equal("每日限购1/1", shop.LimitText.text);
            // The second Buy1 of the day hits the daily limit and must add no gold.
            shop.Buy1();
            Assert.Equal(gold + 60, GameManager.Gold);
            shop.BuyRemoveAd();
            Assert.True(GameManager.IsNoAD());
            Assert.False(shop.romaveAdGo.activeSelf);
        }
        finally
        {
            // Restored even when an assert fails, so later in-process code starts unpaid with the
            // earlier settings.
            IapStandIn.Paid = false;
            TJCfg.adOpen = adOpen;
            PlayerPrefs.DeleteKey("GoldShopBuy1");
            PlayerPrefs.SetString("IsAdRemove", "false");
            Environment.SetEnvironmentVariable("UNITY_PREFS", prefs);
            Environment.SetEnvironmentVariable("TJ_ADOPEN", adOpenEnv);
            // Destroys every root so the next scene built in this process starts empty.
            foreach (GameObject root in EngineLoop.Roots())
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
        }
    }
}
