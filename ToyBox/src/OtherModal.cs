using UnityEngine;

/// <summary>
/// ToyBox.ModalControllerを継承した、その他モーダルを管理するクラス
/// </summary>
public class OtherModal : ToyBox.ModalController
{

}
