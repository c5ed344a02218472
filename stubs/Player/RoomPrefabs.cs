// Stand-in for the Unity player: the room prefabs (one a stage) that GameStageData.GenerateStage instantiates in SearchGame.
using UnityEngine;

[PlayerPart]
public static class RoomPrefabs
{
    // Where the furniture stands (ids 1..5, as the server's master data numbers them) and where the boss waits.
    static readonly Vector2[] FurniturePositions =
    {
        new Vector2(-300f, 300f), new Vector2(300f, 300f), new Vector2(-300f, -200f), new Vector2(300f, -200f), new Vector2(0f, 50f),
    };
    static readonly Vector2 BossPosition = new Vector2(0f, 600f);

    public static void Register()
    {
        // The paths GameStageData.json names: stage 1 is Room00/GameRoom00, ... stage 4 Room03/GameRoom03.
        for (int stage = 1; stage <= 4; stage++)
        {
            int s = stage;
            var name = "GameRoom0" + (s - 1);
            Prefabs.Register(Define.SEARCHGAME_PATH + Define.STAGE_PATH + "Room0" + (s - 1) + "/" + name, () => Room(name, s));
        }
    }

    // A Canvas (SearchGameSceneController points it at its camera) carrying the RoomManager; furniture taps
    // and the boss tap reach it through their own controllers.
    static GameObject Room(string name, int roomId)
    {
        var root = B.Canvas(name);
        B.Image("Background", root, "room_0" + roomId + "_bg");

        for (int id = 1; id <= FurniturePositions.Length; id++)
        {
            var furniture = B.Image("Furniture" + id, root, "furniture_" + roomId + "_" + id);
            furniture.rectTransform.anchoredPosition = FurniturePositions[id - 1];
            var navigation = B.Image("Navigation", furniture.gameObject, "navigation_particle").gameObject;
            navigation.SetActive(false);
            B.Add<FurnitureController>(furniture.gameObject, ("furnitureId", id), ("navigationParticle", navigation));
        }

        var boss = B.Image("Enemy", root, "enemy_0" + roomId);
        boss.rectTransform.anchoredPosition = BossPosition;
        var enemy = B.Add<EnemyController>(boss.gameObject);

        B.Add<RoomManager>(root, ("roomId", roomId), ("enemyController", enemy));
        return root;
    }
}
