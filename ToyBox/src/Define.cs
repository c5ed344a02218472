/*
 * A single class holds every shared constant: ad placement, menu labels, size ranges, story pages,
 * PlayerPrefs keys, dialog text, server endpoints and request-body keys, error messages, scene
 * prefix and resource folder paths. Every member is a compile-time const, so each value is baked
 * into the code that reads it, and editing one here takes effect only after that code is
 * recompiled. Some paths are built from others with "+", which the compiler folds into one
 * literal.
 */
using UnityEngine;

public class Define
{
	//AD
    public const string ADS_REWARDEDVIDEO = "rewardedVideo";
    //メインメニュー
	public const string WIN_PERCENTAGE = "勝率：";
    /// <summary>
    /// Sizes run from MIN_SIZE to MAX_SIZE, with AVERAGE_SIZE as the midpoint of that 1–100 span.
    /// </summary>
    public const string MULTIPLY_SYMBOL = "×";
    public const int AVERAGE_SIZE = 50;
    public const int MIN_SIZE = 1;
    public const int MAX_SIZE = 100;
    /// <summary>
    /// The unit suffix shown after a size value.
    /// </summary>
    public const string CHARACTER_UNIT = "mm";
    //ほこり一覧
    public const int CHARACTER_MAX_SIZE = 100;
    /// <summary>
    /// The texture bounds pair with the character size bounds: size 1 goes with 46 and size 100
    /// goes with 414.8. Change both pairs together so the two ranges still line up.
    /// </summary>
    public const int CHARACTER_MIN_SIZE = 1;
    public const float CHARACTER_MAX_TEXTURE_SIZE = 414.8f;
    public const float CHARACTER_MIN_TEXTURE_SIZE = 46f;
    //対戦成績詳細1
    public const int MAX_VICTORY_COUNT = 999999;
    /// <summary>
    /// Upper limits for counts, six digits each.
    /// </summary>
    public const int MAX_BUDDY_COUNT = 999999;
    //ストーリー
    public const string STORY_TEXT_1 = "ある夜、一軒のおうちにひそかに流れ星が落ちました。\nそしてそのおうちで小さな小さな奇跡がおきたのです。";
    /// <summary>
    /// Each page breaks its lines with "\n", so a page's layout depends on where these breaks fall.
    /// </summary>
    public const string STORY_TEXT_2 = "流れ星はその不思議な力で家中にある「ほこり」に\n命を吹き込みました。";
    public const string STORY_TEXT_3 = "星に命を吹き込まれたほこりは、様々な「ほこるん」\nになりました。ほこるんはこの家の色々な物や人から\n影響を受け、それぞれふしぎな個性を持っていました。";
    public const string STORY_TEXT_4 = "ほこるんたちはほこりらしく家のかたすみで\n静かにひっそりと・・・。\nそしてみんないっしょにたのしく暮らしていました。";
    public const string STORY_TEXT_5 = "しかし・・・\n平和は長くは続かなかったのです。";
    public const string STORY_TEXT_6 = "彼らの天敵である「おそうじロボ」が現れたのです。\nおそうじロボはこの家の住人が趣味でつくった\nおそうじ専用ロボットでほこりやごみが大嫌いでした。";
    public const string STORY_TEXT_7 = "おそうじロボは一斉に家のそうじをはじめ、\nほこるんたちを次々と吸い込んでしまいました。\n";
    public const string STORY_TEXT_8 = "ほこるんは必死におそうじロボから逃げまどい、\n家中にちりぢりになって隠れてしまいました。";
    public const string STORY_TEXT_9 = "ひとりぼっちが悲しくて泣いているほこるんがいます。\n彼が主人公のほこるん。見た目はそんなに個性はありませんでしたが、とにかくみんなのことが大好きでした。";
    public const string STORY_TEXT_10 = "来る日も来る日も思い出すのは\nみんなと過ごしたゆるゆるでたのしい日々のこと。";
    public const string STORY_TEXT_11 = "・・・・・・";
    public const string STORY_TEXT_12 = "時がたち、彼はついに決意しました。\nちりぢりになった仲間たちを集め、おそうじロボに立ち向かうことを。";
    public const string STORY_TEXT_13 = "そうと決まればさあ出発です。\nたのしい日々を取り戻すため、なかまたちをみつける旅に向かいましょう！";
    //PlayerPrefsのキー
    public const string LOCAL_TOTAL_BUDDYNUM = "localTotalaBuddyNum";//総バディ数
    /// <summary>
    /// These strings are the keys under which values are written to storage. Renaming a string
    /// leaves earlier saves under the old key, where they are no longer read back.
    /// </summary>
    public const string LOCAL_HOKORI_CONDITION = "localHokoriCondition";//ほこりん初期状態
    public const string LOCAL_HOKORIN_CONDITION_COUNT = "localHokoorinConditionCount";//完成したほこりんの数
    public const string LOCAL_ENEMEY_METER = "localEnemyMeter";//敵のパワーメーター
    public const string LOCAL_ENEMY_METER_POWER = "localEnemyMeterPower";//敵のパワーメーター増加量
    public const string LOCAL_ENEMY_FREEZE_COUNT = "localFreezeCount";//フリーズカウント
    public const string LOCAL_ENEMY_FREEZE_FLAG = "localFreezeFlag";//フリーズフラグ
    public const string LOCAL_NOW_PHASE = "localNowPhase";//どこのフェーズを訪れたか
    public const string LOCAL_BGM_VOLUME = "localBgmVolume";//BGMのボリューム
    public const string LOCAL_SE_VOLUME = "localSeVolume";//SEのボリューム
    /// <summary>
    /// A position is saved as three separate keys, one per axis, so the X, Y and Z values must be
    /// written and read together.
    /// </summary>
    public const string LOCAL_PLAYER_POS_X = "localPlayerPosX";
    public const string LOCAL_PLAYER_POS_Y = "localPlayerPosY";
    public const string LOCAL_PLAYER_POS_Z = "localPlayerPosZ";
    public const string LOCAL_BATTLE_LOST_BUDDY = "localBattleLostBuddy";//対戦で得たバディ数
    public const string LOCAL_HIDE_REMAINING_COUNT = "localHideRemainingCount";
    public const string LOCAL_HIDE_REMAINING_TIME = "localHideRemainingTime";

    //Modal
    public const string MODAL_TEXT_USER_TERMS = "利用規約";
    public const string MODAL_TITLE_CHANCE = "広告をみる？";
    public const string MODAL_TEXT_CHANCE = "吸われたほこりを取り戻せるよ！";
    public const string MODAL_TEXT_HINT = "ほこりん発見のうわさがよめるよ！";
    public const string MODAL_TITLE_ALERT = "かくにん";
    /// <summary>
    /// This message breaks lines with "\r\n", while most other dialog texts use "\n".
    /// </summary>
    public const string MODAL_TEXT_RELEASE_ALERT = "へやを移動すると、\r\nていし中の充電メーターが復活します。\r\n本当に移動しますか？";
    public const string MODAL_TITLE_ADS_COMMON = "広告をみる？";
    public const string MODAL_TITLE_ADS_ERROR = "広告エラー";
    public const string MODAL_TEXT_ADS_ERROR = "広告エラーが発生しました。\n再試行してください。";
    public const string MODAL_TEXT_ADS_ERROR_SKIPPED = "広告が中断されました。\n広告は最後までご視聴いただく必要があります。";

    //API
    public const string API_GENERAL_URL = "https://game-api.example/";
    //API_User
    public const string API_USER = "user/";
    /// <summary>
    /// Each endpoint already begins with its group prefix ("user/", "search/", "system/"). Joining
    /// a group constant with one of these full paths would repeat the prefix.
    /// </summary>
    public const string API_USER_CREATE = "user/create";
    public const string API_USER_LOGIN = "user/login";
    public const string API_USER_TITLE = "user/title";
    public const string API_COLLECTION_DATA = "user/getbookinfo";
    public const string API_RELEASE_STAGE = "user/updatestage";
    //API_Search
    public const string API_SEARCH = "search/";
    public const string API_STAGE_DATA = "search/getstageinfo";
    public const string API_REGISTER_CHARA = "search/searchresult";
    /// <summary>
    /// These two endpoints sit in the search group but use the "user/" prefix. Choose the prefix by
    /// the string, not by the section it appears in.
    /// </summary>
    public const string API_USER_STATUS = "user/getuserstatus";
    public const string API_UPDATE_VICTORY_COUNT = "search/updateuserbattle";
    public const string API_UPDATE_HOKORI = "search/updatehokori";
    public const string API_UPDATE_KEY_CHARA = "search/updateuserstagekeychara";
    public const string API_UPDATE_TUTORIAL = "user/updatetutorialflag";
    //API_System
    public const string API_SYSTEM = "system/";
    /// <summary>
    /// The identifiers are spelled as shown, and code that uses them refers to them by these exact
    /// names.
    /// </summary>
    public const string API_SYSYTEM_TERMS = "system/getterms";
    public const string API_SYSYTEM_AUTHCHECK = "system/authcheck";
    //リクエストタイムアウト
    public const int TIMEOUT_TIME = 60;
    //API_リクエストボディーのキー
    public const string KEY_USER_ID = "user_id";
    public const string KEY_UUID = "uuid";
    public const string KEY_AUTH_TOKEN = "auth_token";
    public const string KEY_POSSESSION_CHARA = "chara";
    public const string KEY_NOW_STAGE = "stage";
    public const string KEY_STAGE_ID = "stage_id";
    public const string KEY_CHARA_ID = "chara_id";
    public const string KEY_CHARA_SIZE = "chara_size";
    public const string KEY_CODE = "code";
    public const string KEY_PASS = "pass";
    public const string KEY_SALT = "salt";
    public const string KEY_VICTORY_COUNT = "win_num";
    public const string KEY_RESULT = "result";
    public const string KEY_HOKORI = "hokori";
    /// <summary>
    /// The identifier says "key id", but the wire name is "key_flag_num".
    /// </summary>
    public const string KEY_CHARA_KEY_ID = "key_flag_num";
    public const string KEY_TERMS = "key_terms";

    /// <summary>
    /// Despite the name, this holds the message text shown for the timeout, not the number.
    /// </summary>
    public const string ERROR_CODE_504 = "タイムアウト";
    /// <summary>
    /// Unlike the constant before it, this is the code itself as a string, suitable for comparing
    /// with a returned code. Its message text is ERROR_CODE_3002_MESSAGE.
    /// </summary>
    public const string ERROR_CODE_3002 = "3002";
    public const string NETWORK_ERROR = "通信エラー";
    /// <summary>
    /// A label that goes in front of a code value when the code is shown.
    /// </summary>
    public const string ERROR_CODE = "エラーコード：";
    public const string ERROR_INFO_MESSAGE = "再接続しますか？\r\n再接続しない場合はタイトルへ戻ります。";

    public const string NOT_FOUND_AUTH_TOKEN = "認証エラー";
    public const string ERROR_CODE_3002_MESSAGE = "タイトルへ戻ります";
    public const string RESUME_MESSAGE  = "一定時間操作がなかったため\r\nタイトルへ戻ります。";

    //Scene名
    public const string SCENE_ = "Scene_";

    //経路
    public const string COMMON_PATH = "Common/";
    /// <summary>
    /// Written out in full, but it equals COMMON_PATH + "Data/". Update both if the common folder
    /// moves.
    /// </summary>
    public const string DATA_PATH = "Common/Data/";
    public const string SPRITEATLAS_PATH = COMMON_PATH +  "SpriteAtlases/";
    /// <summary>
    /// Without a trailing slash, these name single assets inside the data folder rather than
    /// folders.
    /// </summary>
    public const string CHARACTER_DATA_PATH = DATA_PATH + "CharacterData";
    public const string CONDITOIN_DATA_PATH = DATA_PATH + "ConditionData";
    public const string STAGE_DATA_PATH = DATA_PATH + "GameStageData";

    public const string MODAL_PATH = "Common/Modal/";
    public const string AUDIO_PATH = COMMON_PATH + "Audio/";
    public const string SE_PATH = AUDIO_PATH + "SE/";
    public const string BGM_PATH = AUDIO_PATH + "BGM/";


    /// <summary>
    /// Modal names with no folder part, so a folder such as MODAL_PATH has to be added to reach the
    /// asset.
    /// </summary>
    public const string COMMON_MESSAGE_MODAL = "CommonMessageModal";
    public const string COMMON_YES_NO_MODAL = "CommonYesNoModal";

    public const string HOME_PATH = "Home/";
    public const string PREFAB_PATH = HOME_PATH + "Prefabs/";
    public const string IMAGE_PATH = HOME_PATH + "Images/";
    public const string PARTICLE_PATH = HOME_PATH + "Particles/";
    public const string MATERIAL_PATH = HOME_PATH + "Materials/";

    public const string SEARCHGAME_PATH = "SearchGame/";
    public const string SEARCHGAME_UI_PATH = SEARCHGAME_PATH + "UI/";
    public const string STAGE_PATH = "Stages/";
    /// <summary>
    /// Written out in full, this equals SEARCHGAME_PATH + STAGE_PATH + "Room00/", so it does not
    /// follow changes to those constants. The line after it adds the asset name to the same folder.
    /// </summary>
    public const string STAGE_ROOM_00_PATH = "SearchGame/Stages/Room00/";
    public const string STAGE_ROOM_00_GAMEROOM00 = "SearchGame/Stages/Room00/GameRoom00";

    public const string STORY_PATH = "Story/";
    /// <summary>
    /// Story images are placed under the story folder.
    /// </summary>
    public const string STORY_BG_PATH = STORY_PATH + "Images/";

    public const string TITLE_PATH = "TitleScene/";
    /// <summary>
    /// Title UI assets are placed under the title folder.
    /// </summary>
    public const string TITLE_UI_PATH = TITLE_PATH + "UI/";


}
