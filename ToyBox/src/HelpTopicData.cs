/*
 * Holds the help topics as a data asset. Each topic has a title, a multi-line description and a
 * picture, and the list order is the order the buttons appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ヘルプのトピックのマスターデータ
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Create HelpTopicData", fileName = "HelpTopicData")]
public class HelpTopicData : ScriptableObjectBase<HelpTopicData>
{
    [SerializeField, Header("ヘルプのトピック一覧(表示順)")]
    private List<HelpTopicInfo> helpTopics;

    /// <summary>
    /// Returns the list itself, so changes made through it change the asset's data.
    /// </summary>
    public List<HelpTopicInfo> HelpTopics { get { return helpTopics; } }

    [Serializable]
    public class HelpTopicInfo
    {
        [SerializeField, Header("タイトル")]
        private string title;
        [SerializeField, Header("説明文")]
        [Multiline]
        private string description;
        [SerializeField, Header("画像")]
        private Sprite topicSprite;

        public string Title { get { return title; } }
        public string Description { get { return description; } }
        public Sprite TopicSprite { get { return topicSprite; } }
    }
}
