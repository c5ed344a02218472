/*
 * Holds, as a ScriptableObject loaded through ScriptableObjectBase, the list of tutorials, each
 * with an ID, a title and one image per page, and finds one by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルのページのマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create TutorialData", fileName = "TutorialData")]
public class TutorialData : ScriptableObjectBase<TutorialData>
{
    /// <summary>
    /// チュートリアルの種類。値はチュートリアルIDと同じ。
    /// </summary>
    public enum TutorialPhase
    {
        AboutGameCommon = 1,
        AboutMeterCommon = 2,
        FirstConditionEvent = 3,
        FirstGetKeyChara = 4,
        FirstHideMode = 5,
    }

    [SerializeField, Header("チュートリアル一覧")]
    private List<TutorialInfo> tutorialInfos;

    /// <summary>
    /// IDが一致するチュートリアル。無ければnull。
    /// </summary>
    public TutorialInfo GetTutorialData(int tutorialId)
    {
        // Find returns the first entry with the ID, so with duplicate IDs the later entries are
        // never found. Example: GetTutorialData((int)TutorialPhase.FirstHideMode) looks for ID 5.
        return tutorialInfos.Find(a => a.TutorialId == tutorialId);
    }

    [Serializable]
    public class TutorialInfo
    {
        [SerializeField, Header("チュートリアルID(TutorialPhaseの値)")]
        private int tutorialId;
        [SerializeField, Header("タイトル")]
        private string tutorialTitle;
        [SerializeField, Header("ページの画像(1ページ1枚)")]
        private List<Sprite> tutorialImages;

        public int TutorialId { get { return tutorialId; } }
        public string TutorialTitle { get { return tutorialTitle; } }
        public List<Sprite> TutorialImages { get { return tutorialImages; } }
    }
}
