/*
 * Sets the title background from the stage number. It then spawns that stage's character layout
 * prefab under this object and fills it with the user's owned characters.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 概要:タイトル画面用の画像管理
/// </summary>
public class TitleImageController : MonoBehaviour
{
    [SerializeField, Header("タイトル画面を表示するためのImage")]
    Image titleImage;
    [SerializeField, Header("ステージ１の背景")]
    Sprite stage_1;
    [SerializeField, Header("ステージ２の背景")]
    Sprite stage_2;
    [SerializeField, Header("ステージ３の背景")]
    Sprite stage_3;
    [SerializeField, Header("ステージ３の背景")]
    Sprite stage_4;
    [SerializeField] private GameObject[] titlePrefabs;

    private TitleCharacterController characterController;

    public void ChangeTitleImage(int stageId)
    {
        // Stage numbers outside 1 to 4 leave the current sprite as it is.
        switch (stageId)
        {
            case 1:
                titleImage.sprite = stage_1;
                break;
            case 2:
                titleImage.sprite = stage_2;
                break;
            case 3:
                titleImage.sprite = stage_3;
                break;
            case 4:
                titleImage.sprite = stage_4;
                break;
        }

        //キャラを表示する部分
        stageId = Mathf.Clamp(stageId - 1, 0, 3);
        // Every call adds another prefab instance; earlier ones are not removed here.
        characterController = Instantiate(titlePrefabs[stageId], this.transform).GetComponent<TitleCharacterController>();
        characterController.ChangeCharacterActive(Singleton<UserData>.Instance.userTitleData.possessionCharaId);
    }

}
