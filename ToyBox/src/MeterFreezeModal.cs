/*
 * Shows the boss's freeze label for the stage in stageId. The field must be set before the modal
 * opens, because OnBeforeOpen looks the boss up from it.
 */
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ToyBox.ModalControllerを継承した、メーターフリーズのModalを管理するクラス
/// </summary>
public class MeterFreezeModal : ModalController
{
    [SerializeField]
    [Header("ボスのイメージ表示用")]
    private Image modalBossImage = null;

    //ボスのステージID
    public int stageId;

    protected override void OnBeforeOpen()
    {
        //ステージIDから、ボスの画像の取得
        EnemyData.EnemyInfo enemyInfo = ScriptableObjectBase<EnemyData>.Instance.GetEnemyInfoFromStageId( stageId );
        modalBossImage.sprite = enemyInfo.FreezeLabelSprite;
    }
}
