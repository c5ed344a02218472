/*
 * Builds and filters a grid of character cards from the user's collection entries. OnInitialize
 * creates one card per entry, in entry order, so nodeList[i] always pairs with
 * userCollectionData[i]. Later filter presses reuse those cards instead of creating new ones.
 * Owned entries (chara_stock > 0) show the normal sprite and the rest show a silhouette, and each
 * pass writes an "owned/total" count to compText. Start must run before OnInitialize because Start
 * creates nodeList.
 */
using System;
using System.Collections.Generic;
using ToyBox;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター一覧を管理するクラス
/// </summary>
public class ContentManager : MonoBehaviour
{
    /// <summary>
    /// 最大キャラ数
    /// </summary>
    private const int MAX_CHARCTER_NUM = 100;

    /// <summary>
    /// Pairs a stage filter button with the Image whose color marks that button as selected or not.
    /// </summary>
    [Serializable]
    private class FilterButtonData
    {
        public UIButton filterButton;   //フィルタリングボタン
        public Image stageImage;       //ステージごとの色変えるためのImage
    }

    [SerializeField]
    private CreateRumorModal createRumorModal = null;

    [SerializeField]
    private GameObject compButton = null;
    [SerializeField]
    private GameObject nodePrefabs = null;
    [SerializeField]
    private FilterButtonData stage_1 = null;
    [SerializeField]
    private FilterButtonData stage_2 = null;
    [SerializeField]
    private FilterButtonData stage_3 = null;
    [SerializeField]
    private FilterButtonData stage_4 = null;

    [SerializeField]
    private Text compText = null;

    //カードシルエット状態用
    [SerializeField]
    private Material silhouettteMaterial = null;

    /// <summary>
    /// Holds the cards in the same order as userCollectionData. CreateNode indexes it by data
    /// position, so its order must not change after OnInitialize.
    /// </summary>
    private List<GameObject> nodeList = null;

    /// <summary>
    /// フィルターの表示状態
    /// </summary>
    private enum FilterNum
    {
        /// <summary>
        /// The stage values are cast to int and compared with charaDatas[...].stageNum, so Living
        /// is stage 1 and JapaneseStyleRoom is stage 4. All (0) is never compared.
        /// </summary>
        All,                //すべて表示
        Living,             //居間表示
        ChildrensRoom,      //子供の部屋表示
        Study,              //書斎表示
        JapaneseStyleRoom   //和室表示
    };
    private FilterNum nowFilterNum = FilterNum.All;

    //フィルターボタンの色
    private readonly Color activeColor = new Color(1f, 1f, 1f, 1f);
    private readonly Color inactiveColor = new Color(0.7f, 0.7f, 0.7f, 1f);

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        //何も指定がない時は、初期表示はすべて表示
        nowFilterNum = FilterNum.All;
        SetFilterColor(FilterNum.All, activeColor);
        nodeList = new List<GameObject>();

        //ステージごとのフィルターボタン
        stage_1.filterButton.Initialize( new ButtonAction( ButtonEventTrigger.OnClick, () => OnStageButton( FilterNum.Living ) ) );
        stage_2.filterButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnStageButton(FilterNum.ChildrensRoom)));
        stage_3.filterButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnStageButton(FilterNum.Study)));
        stage_4.filterButton.Initialize(new ButtonAction(ButtonEventTrigger.OnClick, () => OnStageButton(FilterNum.JapaneseStyleRoom)));
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {

    }

    /// <summary>
    /// 外部から初期化処理
    /// </summary>
    public void OnInitialize()
    {
        //現在入手済みのキャラの数
        int userCompCharaNum = 0;

        //全てのキャラ分回す
        for (int i = 0; i < Singleton<UserData>.Instance.userCollectionData.Count; i++)
        {
            // Character ids are reduced modulo 100 to index charaDatas, so an id of 1203 reads
            // entry 3. Each call returns 1 for an owned entry and 0 otherwise, so the sum is the
            // owned count.
            userCompCharaNum += InitializeCreateNode(
                i, Singleton<UserData>.Instance.userCollectionData[i].m_chara_id % MAX_CHARCTER_NUM);
        }
        
        //コンプ時にコンプ制作のdiologを開くボタンをtrueにする
        if( userCompCharaNum == Singleton<UserData>.Instance.userCollectionData.Count )
        {
            // Turned on only when every entry is owned, for example 50 of 50. An empty list also
            // passes, because 0 equals 0.
            compButton.SetActive( true );
        }

        //コンプ率
        compText.text = userCompCharaNum.ToString() + "/" + Singleton<UserData>.Instance.userCollectionData.Count.ToString();
    }

    /// <summary>
    /// ステージごとにキャラの取得率を表示する処理
    /// </summary>
    /// <param name="filterNum">All:表示指定なし</param>
    private void OnStageButton( FilterNum filterNum)
    {
        //ノードを全部子供から離す
        this.transform.DetachChildren();

        //ノードリストを非アクティブにして、カードが再び表示されないようにする
        for (int i = 0; i < nodeList.Count; i++)
        {
            // Every card is hidden first, so only the cards that CreateNode re-enables below are
            // visible afterwards.
            nodeList[i].SetActive(false);
        }

        //同じステージボタンを再度押下した場合は全体表示に戻す
        if (filterNum != nowFilterNum)
        {
            // Example: with nowFilterNum at All, the stage_2 button selects ChildrensRoom. Only
            // entries whose stageNum is 2 are shown, and compText reads, say, "4/9" for 4 owned of
            // 9 in that stage. Pressing stage_2 again takes the else branch and shows everything.
            int userCompCharaNum = 0;       //現在入手済みのキャラの数
            int stageAllCharaNum = 0;       //ステージ毎のキャラの総数
            
            for (int i = 0; i < Singleton<UserData>.Instance.userCollectionData.Count; i++)
            {
                //選択されているステージ値のキャラだけ表示する
                if (CharacterData.Instance.charaDatas[Singleton<UserData>.Instance.userCollectionData[i].m_chara_id % MAX_CHARCTER_NUM].stageNum
                    == (int)filterNum)
                {
                    // CreateNode re-parents each card as it goes. Because all children were
                    // detached above, the cards come back in data order and keep their relative
                    // order.
                    userCompCharaNum += CreateNode(i, Singleton<UserData>.Instance.userCollectionData[i].m_chara_id % MAX_CHARCTER_NUM);
                    stageAllCharaNum++;
                }
            }
            // The denominator counts only the chosen stage's entries, not the full list.
            compText.text = userCompCharaNum.ToString() + "/" + stageAllCharaNum.ToString();

            //ステージボタン変更時のフィルター色変え
            SetFilterColor(FilterNum.All, inactiveColor);

            // All four images were just dimmed, so only the chosen stage's button is left at full
            // color.
            SetFilterColor(filterNum, activeColor);

            nowFilterNum = filterNum;
        }

        //全体の表示
        else
        {
            //現在入手済みのキャラの数
            int userCompCharaNum = 0;

            //全てのキャラ分回す
            for (int i = 0; i < Singleton<UserData>.Instance.userCollectionData.Count; i++)
            {
                // Makes the same full-list pass as OnInitialize, but through CreateNode, which
                // reuses the existing cards.
                userCompCharaNum += CreateNode(i, Singleton<UserData>.Instance.userCollectionData[i].m_chara_id % MAX_CHARCTER_NUM);
            }
            compText.text = userCompCharaNum.ToString() + "/" + Singleton<UserData>.Instance.userCollectionData.Count.ToString();

            //現在のステージ値を変更
            nowFilterNum = FilterNum.All;

            //ステージボタン変更時のフィルター色変え
            SetFilterColor(FilterNum.All, activeColor);
        }
    }

    /// <summary>
    /// ノードを生成して表示
    /// </summary>
    /// <param name="dataNum">走査するデータの要素番号</param>
    /// <param name="charaId">キャラクター番号</param>
    /// <returns>現在入手済みのキャラの数</returns>
    private int InitializeCreateNode(int dataNum, int charaId)
    {
        //現在入手済みのキャラの数
        int userCompCharaNum = 0;
        
        //ノードの生成
        GameObject nodeObj =
            Instantiate(nodePrefabs, Vector3.zero, Quaternion.identity, this.transform);
        // Cards are appended in the order userCollectionData is walked, which keeps
        // nodeList[dataNum] aligned with its entry.
        nodeList.Add(nodeObj);

        //現在持っているかを判定し、現在持っていればキャラ、
        //現在持っていなければキャラの表示をシルエットに変更
        if (Singleton<UserData>.Instance.userCollectionData[dataNum].chara_stock > 0)
        {
            NodeController nodeController = nodeObj.GetComponent<NodeController>();
            nodeController.SetCharaSprite(CharacterData.Instance.charaDatas[charaId].DefaultSprite);
            nodeController.OnSetCharaID(charaId);

            userCompCharaNum++;
        }
        else
        {
            // An unowned card gets the silhouette material and also receives createRumorModal,
            // which owned cards never get.
            NodeController nodeController = nodeObj.GetComponent<NodeController>();
            nodeController.SetSilhouetteCharaSprite(
                CharacterData.Instance.charaDatas[charaId].DefaultSprite, silhouettteMaterial);
            nodeController.OnSetCharaID(charaId);
            nodeController.SetCreateRumorModal(createRumorModal);
        }

        return userCompCharaNum;
    }

    /// <summary>
    /// ノードをステージごとに表示
    /// </summary>
    /// <param name="dataNum">走査するデータの要素番号</param>
    /// <param name="charaId">キャラクター番号</param>
    /// <returns>現在入手済みのキャラの数</returns>
    private int CreateNode(int dataNum, int charaId)
    {
        //現在入手済みのキャラの数
        int userCompCharaNum = 0;

        // OnStageButton detached and hid this card beforehand; re-parenting puts it at the end of
        // the children and activating it shows it again.
        nodeList[dataNum].transform.SetParent(this.transform);
        nodeList[dataNum].SetActive(true);

        //現在持っているかを判定し、現在持っていればキャラ、
        //現在持っていなければキャラの表示をシルエットに変更
        if (Singleton<UserData>.Instance.userCollectionData[dataNum].chara_stock > 0)
        {
            // Only the sprite is refreshed here, because the chara ID was set once in
            // InitializeCreateNode. Ownership is re-read on every filter press.
            nodeList[dataNum].GetComponent<NodeController>().
            SetCharaSprite(CharacterData.Instance.charaDatas[charaId].DefaultSprite);
            userCompCharaNum++;
        }
        else
        {
            nodeList[dataNum].GetComponent<NodeController>().
                SetSilhouetteCharaSprite(CharacterData.Instance.charaDatas[charaId].DefaultSprite, silhouettteMaterial);
        }

        return userCompCharaNum;
    }

    /// <summary>
    /// フィルターの色を指定する処理
    /// </summary>
    private void SetFilterColor(FilterNum filterNum, Color buttonColor)
    {
        // All colors all four buttons, while each stage value colors only its own button.
        switch (filterNum)
        {
            case FilterNum.Living:
                stage_1.stageImage.color = buttonColor;
                break;
            case FilterNum.ChildrensRoom:
                stage_2.stageImage.color = buttonColor;
                break;
            case FilterNum.Study:
                stage_3.stageImage.color = buttonColor;
                break;
            case FilterNum.JapaneseStyleRoom:
                stage_4.stageImage.color = buttonColor;
                break;
            case FilterNum.All:
                stage_1.stageImage.color = buttonColor;
                stage_2.stageImage.color = buttonColor;
                stage_3.stageImage.color = buttonColor;
                stage_4.stageImage.color = buttonColor;
                break;
        }
    }
}
