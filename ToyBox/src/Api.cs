/*
 * Static wrappers for the game server's endpoints. Each builds a ConnectContainer for a path, adds
 * its arguments, and hands it to NetworkController.Instance.AccessRequest with a success lambda
 * and a failure lambda. A success lambda receives the "action" part of the reply as a dictionary
 * and converts fields with Utility helpers or int.Parse. It then stores the results in
 * Singleton<UserData> or passes them to the caller's callback. Every failure lambda logs and
 * returns false, which AccessContainer.ErrorResponse treats as not handled. Within this file
 * userInfo is set only by the login and create calls, so one of them must succeed before any call
 * that reads AuthToken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Security.Cryptography;

/// <summary>
/// 各種API
/// </summary>
public class Api
{
    /// <summary>
    /// ログイン
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallLoginApi(Action successCB)
    {
        // Falls back to an empty string when no uuid was ever saved, which is what
        // CallCreateUserApi stores after a successful create; the value is sent unchanged.
        string uuid = PlayerPrefs.GetString("uuid", string.Empty);
        //生成したTOKENをContainerにセット
        ConnectContainer connectContainer = new ConnectContainer("user/login");

        connectContainer.argParams.Add("uuid", uuid);


        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                var dic = action as Dictionary<string, object>;

                var token = dic["auth_token"].ToString();

                // Replaces any earlier userInfo and tutorial info with fresh objects built from
                // the stored uuid and the token the server returned.
                Singleton<UserData>.Instance.userInfo = new UserInfo(0, uuid, token);

                Singleton<UserData>.Instance.userTutorialInfo = new UserTutorialInfo();

                if (successCB != null)
                    successCB();
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            }
       );

    }

    /// <summary>
    /// アカウント作成
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallCreateUserApi(Action successCB)
    {
        //生成したTOKENをContainerにセット
        ConnectContainer connectContainer = new ConnectContainer("user/create");

        // Three new GUIDs are made per call, but only the uuid goes to the server; key and salt
        // are written locally under "pass" and "salt".
        var uuid = Guid.NewGuid().ToString();

        var key = Guid.NewGuid().ToString();

        var salt = Guid.NewGuid().ToString();

        connectContainer.argParams.Add("uuid", uuid);


        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                var dic = action as Dictionary<string, object>;
                // All PlayerPrefs writes happen inside the success lambda, so a failed create
                // leaves any stored uuid untouched; Save flushes them so a later CallLoginApi can
                // read the uuid.
                PlayerPrefs.DeleteKey("uuid");

                var token = dic["auth_token"].ToString();

                Singleton<UserData>.Instance.userInfo = new UserInfo(0, uuid, token);

                PlayerPrefs.SetString("uuid", uuid);

                PlayerPrefs.SetString("pass", key);

                PlayerPrefs.SetString("salt", salt);

                PlayerPrefs.Save();

                Singleton<UserData>.Instance.userTutorialInfo = new UserTutorialInfo();

                if (successCB != null)
                    successCB();
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            }
    );
    }

    /// <summary>
    /// ユーザーの状態を取得
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallGetUserNowState(Action successCB)
    {
        var connectContainer = new ConnectContainer("user/title");

        // Reads userInfo.AuthToken, so it needs a prior successful login or create.
        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                Dictionary<string, object> dic = action as Dictionary<string, object>;

                var charaIdSet = new List<int>();

                // The stage value is passed through ToString and int.Parse, so it may arrive as a
                // JSON string or an integer, but not as a fraction or empty text.
                string userStage = dic["stage"].ToString();
                var userStageNum = int.Parse(userStage);

                // Without a chara key, the title data holds the stage and no characters.
                if (dic.ContainsKey("chara"))
                {
                    var charaData = dic["chara"] as List<object>;


                    // Each chara entry must be a JSON string, because the loop casts every element
                    // to string before int.Parse turns it into an id.
                    foreach (string id in charaData)
                    {
                        charaIdSet.Add(int.Parse(id));
                    }
                }
                // A fresh UserTitleData replaces the previous one; without a chara key its list is
                // empty.
                Singleton<UserData>.Instance.userTitleData = new UserTitleData(userStageNum, charaIdSet);

                if (successCB != null)
                    successCB();

            },
            (action, agrs) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            });

    }

    /// <summary>
    /// 規約取得
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallGettermsApi(Action<string> successCB)
    {
        //生成したTOKENをContainerにセット
        ConnectContainer connectContainer = new ConnectContainer("system/getterms");

        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                var dic = action as Dictionary<string, object>;

                // The terms value is handed to the caller as text; nothing else is stored.
                var url = dic["terms"].ToString();

                if (successCB != null)
                    successCB(url);
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            }
       );

    }

    /// <summary>
    /// 強制アップデート確認
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallAuthCheck(Action successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("system/authcheck");

        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        NetworkController.Instance.AccessRequest(connectContainer, (action, args) =>
        {
            var dic = action as Dictionary<string, object>;

            // The caller's callback runs only when check converts to false; when it converts to
            // true the request ends here and successCB is never called.
            bool isUpdateFlag = Utility.ChangeBoolItem(dic["check"]);

            if (!isUpdateFlag)
            {
                if (successCB != null)
                    successCB();
            }
        }, (action, args) =>
        {
            Debug.LogError("失敗しました。");
            return false;
        });
    }


    /// <summary>
    /// 探索部屋で使う各家具の情報を取得
    /// </summary>
    public static void CallGetStageInfoApi(int stageId,int furnitureCount, Action<RoomModel, Dictionary<int, FurnitureModel>> successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("search/getstageinfo");


        // The stage id picks which stage's enemies, key characters and furniture the server
        // returns.
        connectContainer.argParams.Add("stage_id", stageId);
        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);


        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                Dictionary<string, object> dic = action as Dictionary<string, object>;
                var enemyInfo = new List<EnemyInfo>();
                // The enemy, user_battle, stage_key_chara, key_chara, condition and spot_chara
                // keys are all read without ContainsKey checks, so the reply must carry each of
                // them.
                foreach (var item in dic["enemy"] as List<object>)
                {
                    Dictionary<string, object> itemData = item as Dictionary<string, object>;
                    var chaEnemy = new EnemyInfo(Utility.ChangeIntItem(itemData["enemy_power"]),
                        Utility.ChangeBoolItem(itemData["is_get_reward"]),
                        Utility.ChangeIntItem(itemData["m_chara_id"]));

                    enemyInfo.Add(chaEnemy);
                }

                var battleWinData = dic["user_battle"] as Dictionary<string, object>;
                var battleWinNum = Utility.ChangeIntItem(battleWinData["battle_win_num"]);

                var stageCharaKeyList = new List<KeyCharacterInfo>();


                Dictionary<string, object> stageKeyData = dic["stage_key_chara"] as Dictionary<string, object>;
                Dictionary<string, object> userKeyData = dic["key_chara"] as Dictionary<string, object>;

                // Every key in stage_key_chara must also appear in key_chara; for stage {"3":2},
                // the entry becomes KeyCharacterInfo(2, ChangeBoolItem(key_chara["3"]), 3).
                foreach (var item in stageKeyData)
                {
                    var sckInfo = new KeyCharacterInfo(Utility.ChangeIntItem(item.Value), Utility.ChangeBoolItem(userKeyData[item.Key]), Utility.ChangeIntItem(item.Key));
                    stageCharaKeyList.Add(sckInfo);
                }

                var setRoomModel = new RoomModel(battleWinNum, enemyInfo, stageCharaKeyList);


                var furnitureModelList = new Dictionary<int, FurnitureModel>();

                Dictionary<string, object> conditionData = dic["condition"] as Dictionary<string, object>;
                Dictionary<string, object> characterListData = dic["spot_chara"] as Dictionary<string, object>;

                // Furniture ids run from 1 to furnitureCount and are looked up as string keys; a
                // count of 0 gives an empty dictionary, and ids the server omits still get a
                // model.
                for (int i = 1; i <= furnitureCount; i++)
                {
                    string furnitureNum = i.ToString();

                    FurnitureModel.ConditionInfo conditionInfo = null;

                    // Used when the condition data has no entry for this furniture, in which case
                    // conditionInfo also stays null.
                    int defaultConditionInfo = 1;

                    if (conditionData.ContainsKey(furnitureNum))
                    {
                        Dictionary<string, object> furnitureConditionData = conditionData[furnitureNum] as Dictionary<string, object>;
                        conditionInfo = new FurnitureModel.ConditionInfo(Utility.ChangeIntItem(furnitureConditionData["before_condition_id"]), Utility.ChangeIntItem(furnitureConditionData["after_condition_id"]));

                        defaultConditionInfo = Utility.ChangeIntItem(furnitureConditionData["default_condition_id"]);
                    }

                    // Both values are stage-based and clamped to 5..80: stageId 1 gives 5 and 20,
                    // stageId 3 gives 40 and 60, and stageId 5 gives 80 and 80.
                    FurnitureModel setFurniture = new FurnitureModel(i, Mathf.Clamp((stageId - 1) * 20, 5, 80), Mathf.Clamp(stageId * 20, 5, 80),  defaultConditionInfo, conditionInfo, null);

                    // Only furniture listed in spot_chara gets characters; the rest keeps an empty
                    // character set.
                    if (characterListData.ContainsKey(furnitureNum))
                    {
                        Dictionary<string, object> furnitureList = characterListData[furnitureNum] as Dictionary<string, object>;

                        foreach (var charaInfoData in furnitureList["chara"] as List<object>)
                        {
                            Dictionary<string, object> charaInfo = charaInfoData as Dictionary<string, object>;
                            FurnitureModel.CharacterInfo charaData = new FurnitureModel.CharacterInfo(Utility.ChangeIntItem(charaInfo["m_chara_id"]), Utility.ChangeIntItem(charaInfo["encounter_rate"]), Utility.ChangeIntItem(charaInfo["condition_id"]));
                            setFurniture.AddCharacterInfo(charaData);
                        }
                    }
                    furnitureModelList.Add(i, setFurniture);

                }

                if (successCB != null)
                    successCB(setRoomModel, furnitureModelList);
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            });
    }


    /// <summary>
    /// 資料探しの結果をサーバーに送信
    /// </summary>
    public static void CallRegisterCharaApi(int stageId, int charaId, int charaSize, Action<int,FurnitureModel.CharacterInfo> registerCharaInfo , Action<int,int> successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("search/searchresult");

        // Like the other search calls, this needs the token from a prior login or create.
        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        connectContainer.argParams.Add("stage_id", stageId);

        connectContainer.argParams.Add("chara_id", charaId);

        connectContainer.argParams.Add("chara_size", charaSize);

        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                Dictionary<string, object> dic = action as Dictionary<string, object>;

                var charaFlag = Utility.ChangeIntItem(dic["chara_flag"]);
                var charaStock = Utility.ChangeIntItem(dic["chara_stock"]);

                // Here spot_chara is a list whose entries carry their own spot_id, unlike the
                // per-furniture dictionary in CallGetStageInfoApi.
                var charaListData = dic["spot_chara"] as List<object>;

                foreach (Dictionary<string, object> charaData in charaListData)
                {
                    var charaInfo = new FurnitureModel.CharacterInfo(Utility.ChangeIntItem(charaData["chara_id"]), Utility.ChangeIntItem(charaData["encounter_rate"]), Utility.ChangeIntItem(charaData["condition_id"]));

                   
                    int furnitureId = Utility.ChangeIntItem(charaData["spot_id"]);

                    // registerCharaInfo is called once per entry without a null check, so callers
                    // must pass it; all entries are handled before successCB gets the flag and
                    // stock.
                    registerCharaInfo(furnitureId, charaInfo);
                }

                if (successCB != null)
                    successCB(charaFlag,charaStock);
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            });
    }

    /// <summary>
    /// 勝利数を加算
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="victoryCount"></param>
    /// <param name="successCB"></param>
    public static void CallAddVictoryCountApi(int stageId, int victoryCount, Action successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("search/updateuserbattle");


        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        connectContainer.argParams.Add("stage_id", stageId);
        // The count is sent as given; any adding up happens on the server.
        connectContainer.argParams.Add("win_num", victoryCount);

        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                if (successCB != null)
                    successCB();
            },

            (action, args) =>
            {
                Debug.LogError("失敗しました。");
                return false;
            });
    }


    /// <summary>
    /// キャラクターを倒してそのクリアフラグをサーバーに登録
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallUpdateStageKeyChara(int stageId, int keyId, Action<bool, int> successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("search/updateuserstagekeychara");

        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        connectContainer.argParams.Add("stage_id", stageId);

        // The key id is sent as key_flag_num for the given stage.
        connectContainer.argParams.Add("key_flag_num", keyId);

        NetworkController.Instance.AccessRequest(connectContainer,
        (action, args) =>
        {
            Dictionary<string, object> dic = action as Dictionary<string, object>;

            // These defaults apply when the reply omits a key, so a missing stage_clear_flag reads
            // as false and a missing user_stage as 0.
            bool stageClearFlag = false;

            int userStageNum = 0;

            if (dic.ContainsKey("stage_clear_flag"))
            {
                stageClearFlag = Utility.ChangeBoolItem(dic["stage_clear_flag"]);
            }

            if (dic.ContainsKey("user_stage"))
            {
                userStageNum = Utility.ChangeIntItem(dic["user_stage"]);
            }

            // Unlike most wrappers, successCB is invoked without a null check, so callers must
            // supply it.
            successCB(stageClearFlag, userStageNum);

        },
        (action, args) =>
        {
            Debug.LogError("失敗しました。");
            return false;
        });

    }

    /// <summary>
    /// ステージを開放する
    /// </summary>
    /// <param name="stageNum"></param>
    public static void CallReleaseStageApi(int stageNum, Action successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("user/updatestage");

        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);
        // The stage number is sent as stage_id; nothing local is updated on success.
        connectContainer.argParams.Add("stage_id", stageNum);

        NetworkController.Instance.AccessRequest(connectContainer,
        (action, args) =>
        {
            if (successCB != null)
                successCB();
        },
      (action, args) =>
      {
          Debug.LogError("失敗しました。");
          return false;
      });
    }


    /// <summary>
    /// ユーザのステータスを取得
    /// </summary>
    public static void GetUserStatus(Action successCB)
    {
        var authToken = Singleton<UserData>.Instance.userInfo.AuthToken;

        ConnectContainer connectContainer = new ConnectContainer("user/getuserstatus");

        connectContainer.argParams.Add("auth_token", authToken);


        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                Dictionary<string, object> dic = action as Dictionary<string, object>;

                // userStatus is replaced only when user_data is present; otherwise the later
                // blocks write into whatever userStatus already holds.
                if (dic.ContainsKey("user_data"))
                {
                    Singleton<UserData>.Instance.userStatus = new UserStatus();

                    var userData = dic["user_data"] as Dictionary<string, object>;

                    Singleton<UserData>.Instance.userStatus.userHokoriNum = Utility.ChangeIntItem(userData["user_hokori_num"]);
                    Singleton<UserData>.Instance.userStatus.userReleaseStageNum = Utility.ChangeIntItem(userData["user_stage"]);
                    Singleton<UserData>.Instance.userStatus.userTitleStageNum = Utility.ChangeIntItem(userData["user_title_stage_id"]);
                    Singleton<UserData>.Instance.userStatus.tutorialFlag = Utility.ChangeBoolItem(userData["user_tutorial_flag"]);
                }

                if (dic.ContainsKey("user_chara"))
                {
                    // The list is rebuilt, not appended to, so repeated calls don't pile up
                    // duplicate entries.
                    Singleton<UserData>.Instance.userStatus.userPossessionRate = new List<UserStatus.PossessionRate>();

                    foreach (var listData in dic["user_chara"] as List<object>)
                    {
                        var itemData = listData as Dictionary<string, object>;

                        Singleton<UserData>.Instance.userStatus.userPossessionRate.Add(new
                            UserStatus.PossessionRate(Utility.ChangeIntItem(itemData["stage_id"]),
                            Utility.ChangeIntItem(itemData["stage_chara_num"]),
                            Utility.ChangeIntItem(itemData["user_chara_num"])));
                    }
                }

                if (dic.ContainsKey("user_key_chara"))
                {
                    Singleton<UserData>.Instance.userStatus.keyCharaDatas = new List<UserStatus.KeyCharaData>();

                    var chaclearData = dic["user_key_chara"] as Dictionary<string, object>;

                    // Keys of user_key_chara are the key ids, converted with ChangeIntItem, and
                    // each value becomes that key's flag.
                    foreach (var itemData in chaclearData)
                    {
                        Singleton<UserData>.Instance.userStatus.keyCharaDatas.Add(new UserStatus.KeyCharaData(Utility.ChangeIntItem(itemData.Key), Utility.ChangeBoolItem(itemData.Value)));
                    }
                }

                if (successCB != null)
                    successCB();



            },
        (action, args) =>
        {
            Debug.LogError("失敗しました。");
            return false;
        });
    }

    /// <summary>
    /// ユーザーの所持ほころび数を更新
    /// </summary>
    /// <param name="buddyCount"></param>
    /// <param name="successCB"></param>
    public static void CallUpdateUserBuddyCountApi(int buddyCount, Action successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("search/updatehokori");

        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        // The count is sent under "hokori"; no local status field is changed on success.
        connectContainer.argParams.Add("hokori", buddyCount);

        NetworkController.Instance.AccessRequest(connectContainer,
        (action, args) =>
        {
            if (successCB != null)
                successCB();
        },
        (action, args) =>
        {
            Debug.LogError("失敗しました。");
            return false;
        });
    }

    /// <summary>
    /// チュートリアルクリアをサーバーに送信
    /// </summary>
    /// <param name="successCB"></param>
    public static void CallUpdateTutorialClear(Action successCB)
    {
        ConnectContainer connectContainer = new ConnectContainer("user/updatetutorialflag");

        connectContainer.argParams.Add("auth_token", Singleton<UserData>.Instance.userInfo.AuthToken);

        NetworkController.Instance.AccessRequest(connectContainer, (action, args) =>
        {
            // The flag is set locally only after the server accepts, and this needs userStatus to
            // exist already, e.g. from GetUserStatus.
            Singleton<UserData>.Instance.userStatus.tutorialFlag = true;


            if (successCB != null)
                successCB();
        }, (action, args) =>
        {
            AppDebug.LogError("失敗しました。");
            return false;
        });
    }

    /// <summary>
    /// コレクションの情報を読み込み
    /// </summary>
    /// <param name="successCB"></param>
    public static void LoadCollectionApi(Action successCB)
    {
        var authToken = Singleton<UserData>.Instance.userInfo.AuthToken;

        ConnectContainer connectContainer = new ConnectContainer("user/getbookinfo");

        connectContainer.argParams.Add("auth_token", authToken);

        NetworkController.Instance.AccessRequest(connectContainer,
            (action, args) =>
            {
                Dictionary<string, object> dic = action as Dictionary<string, object>;

                // The list is reset before checking for "book", so a reply without it leaves an
                // empty collection, not stale data.
                Singleton<UserData>.Instance.userCollectionData = new List<UserCollectionData>();

                if (dic.ContainsKey("book"))
                {

                    foreach (var itemData in dic["book"] as List<object>)
                    {
                        var itemList = itemData as Dictionary<string, object>;
                        // Each field goes through ToString and int.Parse, so it may arrive as
                        // string or integer; check_flag becomes true for any nonzero value.
                        Singleton<UserData>.Instance.userCollectionData.Add(new UserCollectionData(int.Parse(itemList["m_chara_id"].ToString()),
                            int.Parse(itemList["chara_stock"].ToString()),
                            Convert.ToBoolean(int.Parse(itemList["check_flag"].ToString())),
                            int.Parse(itemList["max_size"].ToString()),
                            int.Parse(itemList["min_size"].ToString())));
                    }
                }

                if (successCB != null)
                    successCB();
            },
        (action, args) =>
        {
            Debug.LogError("失敗しました。");
            return false;
        });
    }
}
