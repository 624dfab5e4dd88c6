/// <summary>
/// 游戏场景模式（GameCtrl.gameMode）
/// </summary>
public enum GameModel
{
    hole,
    challenge,
    protect,
    scene,
    wheel,
    体验
}
