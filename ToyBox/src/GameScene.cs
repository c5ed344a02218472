/// <summary>
/// Lists the screens the game can be in, from start-up to help.
/// </summary>
public enum GameScene
{
    StartUp,
    Title,
    SearchGame,
    Collection,
    Story,
    Help,
}
