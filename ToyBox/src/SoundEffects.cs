/*
 * Wraps AudioManager calls in parameterless public methods. Each method plays one sound effect by
 * key, except two in the second region that start or stop the battle BGM. The methods hold no
 * state, and the string keys have to match the names AudioManager knows.
 */
using UnityEngine;
using ToyBox;

public class SoundEffects : MonoBehaviour
{
    #region 3
    public void SeWin()             //勝ち
    {
        AudioManager.Instance.QuickPlaySe("win");
    }
    public void SetLose()           //負け
    {
        AudioManager.Instance.QuickPlaySe("lose");
    }
    public void SeWalk()            //歩くSE
    {
        AudioManager.Instance.QuickPlaySe("walk");
    }
    public void SeAttention()       //待機SE
    {
        AudioManager.Instance.QuickPlaySe("attention");
    }
    public void SeAttack()          //攻撃SE
    {
        AudioManager.Instance.QuickPlaySe("attack");
    }
    public void SeEscape()          //逃げるSE
    {
        AudioManager.Instance.QuickPlaySe("escape");
    }
    /// <summary>
    /// Uses the same "walk" key as SeWalk, so both methods play the same clip.
    /// </summary>
    public void SeTreadOn()         //踏まれる、打たれるSE
    {
        AudioManager.Instance.QuickPlaySe("walk");
    }
    public void SeAbsorption()      //吸収SE
    {
        AudioManager.Instance.QuickPlaySe("absorption");
    }
    public void SeAppear()          //出現SE
    {
        AudioManager.Instance.QuickPlaySe("appear");
    }
    /// <summary>
    /// Plays "shine"; the separate SeShine component plays "riseup" instead.
    /// </summary>
    public void SeShine()          //ゲームスタートSE
    {
        AudioManager.Instance.QuickPlaySe("shine");
    }
    #endregion

    #region 4
    public void SetFightBgm() //バトル画面のBGM再生
    {
        // PlayBgm takes no key, so the track is registered first; swapping these lines would play
        // whatever was registered before.
        AudioManager.Instance.RegisterBgm("battle");        
        AudioManager.Instance.PlayBgm();
    }

    public void StopFightBgm() //BGMのフェードアウト再生
    {
        AudioManager.Instance.StopBgm(0.7f);
    }

    public void SeGong() //バトルゴングSE
    {
        AudioManager.Instance.QuickPlaySe("gong");
    }

    public void SeFray()
    {
        AudioManager.Instance.QuickPlaySe("fray");
    }
    public void SeDecreace() //画面暗転SE
    {
        AudioManager.Instance.QuickPlaySe("decreace");
    }
    /// <summary>
    /// This key and "ShutingStar" begin with a capital letter, unlike the other keys here, and are
    /// passed exactly as written.
    /// </summary>
    public void SeAlart()
    {
        AudioManager.Instance.QuickPlaySe("Alert");
    }
    public void SeShutingStar() //ぶつかるSE
    {
        AudioManager.Instance.QuickPlaySe("ShutingStar");
    }
    public void SeRiseUp()
    {
        AudioManager.Instance.QuickPlaySe("riseup");
    }
    public void SeTremble()
    {
        AudioManager.Instance.QuickPlaySe("tremble");
    }
    public void SeLightUp()
    {
        AudioManager.Instance.QuickPlaySe("lightup");
    }
    public void SeDecisive()
    {
        AudioManager.Instance.QuickPlaySe("decisive");
    }
    public void SeShock()
    {
        AudioManager.Instance.QuickPlaySe("shock");
    }
    #endregion

    #region 5
    public void SeSuccess()
    {
        AudioManager.Instance.QuickPlaySe("success");
    }
    public void Seknead()
    {
        AudioManager.Instance.QuickPlaySe("knead");
    }
    public void SeWhistle()
    {
        AudioManager.Instance.QuickPlaySe("whistle");
    }
    #endregion

}
