using UnityEngine;
using Xunit;

/// <summary>
/// Rules the jobs rest on, called in-process (one collection: the game's statics are shared).
/// </summary>
[Collection("in-process")]
public class RuleTests
{
    [Fact]
    public void LevelsConfig_gives_the_level_stages_then_end_of_level_then_last_level()
    {
        LevelsConfig config = new GameObject("LevelsConfig").AddComponent<LevelsConfig>();
        config.ResetLevelIndex();
        Assert.Equal(new[] { 32, 17, 27, 36, -1 }, new[] { config.GetLevel(0), config.GetLevel(0), config.GetLevel(0), config.GetLevel(0), config.GetLevel(0) });
        config.ResetLevelIndex();
        for (int i = 0; i < 4; i++)
        {
            config.GetLevel(44);
        }
        Assert.Equal(-3, config.GetLevel(44));
        Assert.Equal(-2, config.GetLevel(45));
    }
}
