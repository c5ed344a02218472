// Stand-in for the Unity player: the Collection scene (the book's grid, room filters, completion button) and its prefabs (cards, details, rumour and completion modals).
using System;
using System.Collections.Generic;
using System.Reflection;
using ToyBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[PlayerPart]
public static class CollectionScene
{
    static readonly string[] Rooms = { "Living", "ChildrensRoom", "Study", "JapaneseStyleRoom" };

    public static void Register()
    {
        SceneManager.Register(Define.SCENE_ + GameScene.Collection, Build);

        // One card of the grid: tapping it opens the details (owned) or the rumour (missing).
        Prefabs.Register("Prefabs/NodeController", () =>
        {
            var node = B.Image("NodeController", null, "card_frame").gameObject;
            B.Add<NodeController>(node, ("charaImage", B.Image("CharaImage", node)),
                ("charaDetailsModal", Prefabs.Get("Prefabs/CharaDatailsModal")),
                ("rumorModal", Prefabs.Get("Prefabs/RumorModal")),
                ("rumorInfoModal", Prefabs.Get("Prefabs/RumorInfoModal")));
            return node;
        });

        Prefabs.Register("Prefabs/CharaDatailsModal", () =>
        {
            var modal = B.Modal<CharaDatailsModal>("CharaDatailsModal", out var panel);
            var image = B.Image("CharaImage", panel);
            image.rectTransform.sizeDelta = new Vector2(256f, 256f);
            var big = B.Button("BigSizeButton", panel, "button_size");
            var small = B.Button("SmallSizeButton", panel, "button_size");
            B.Set(modal, "charaName", B.Text("CharaName", panel));
            B.Set(modal, "roomName", B.Text("RoomName", panel));
            B.Set(modal, "charaStockNum", B.Text("StockNum", panel));
            B.Set(modal, "charaDescription", B.Text("Description", panel));
            B.Set(modal, "charaSize", B.Text("CharaSize", panel));
            B.Set(modal, "charaImage", image);
            B.Set(modal, "rarityViewer", Rarity(panel));
            B.Set(modal, "bigSizeButton", new CharaDatailsModal.ButtonData { button = big, buttonImage = big.GetComponent<Image>() });
            B.Set(modal, "bigSizeButtonText", B.Text("Label", big.gameObject, "MAX"));
            B.Set(modal, "smallSizeButton", new CharaDatailsModal.ButtonData { button = small, buttonImage = small.GetComponent<Image>() });
            B.Set(modal, "smallSizeButtonText", B.Text("Label", small.gameObject, "MIN"));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });

        // Asks before the rewarded ad (the same words the menu's room information uses).
        Prefabs.Register("Prefabs/RumorInfoModal", () =>
        {
            var modal = B.Modal<RumorInfoModal>("RumorInfoModal", out var panel);
            B.Text("Title", panel, "広告をみる？");
            B.Text("Message", panel, "ほこりん発見のうわさがよめるよ！");
            B.Set(modal, "rumorModalPrefab", Prefabs.Get("Prefabs/RumorModal"));
            B.Set(modal, "yesButton", B.Button("YesButton", panel, "button_yes"));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_no"));
            return modal.gameObject;
        });

        // Also the menu's room information rumour (MenuModalManager).
        Prefabs.Register("Prefabs/RumorModal", () =>
        {
            var modal = B.Modal<RumorModal>("RumorModal", out var panel);
            B.Set(modal, "tipsNumberText_1", B.Text("TipsNumber1", panel));
            B.Set(modal, "tipsText_1", B.Text("Tips1", panel));
            B.Set(modal, "tipsNumberText_2", B.Text("TipsNumber2", panel));
            B.Set(modal, "tipsText_2", B.Text("Tips2", panel, "？？？"));
            B.Set(modal, "warningText", B.Image("Warning", panel, "rumor_warning"));
            B.Set(modal, "rarityViewer", Rarity(panel));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/CompModal", () =>
        {
            var modal = B.Modal<CompModal>("CompModal", out var panel);
            B.Image("CompImage", panel, "collection_complete");
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            return modal.gameObject;
        });
    }

    static void Build()
    {
        var camera = B.Camera();
        var safeArea = B.SafeArea(B.Canvas());

        var back = B.Button("BackButton", safeArea, "button_back");
        var compText = B.Text("CompText", safeArea);

        // The completion button shows once every card is owned.
        var compButton = B.Button("CompButton", safeArea, "button_comp");
        B.Add<CreateCompModal>(compButton.gameObject, ("compButton", compButton), ("compModal", Prefabs.Get("Prefabs/CompModal")));
        compButton.gameObject.SetActive(false);

        // One button a room, labelled with the room's name; its own image is the one ContentManager dims.
        var filters = B.UI("Filters", safeArea);
        var stages = new List<UIButton>();
        for (int i = 0; i < Rooms.Length; i++)
        {
            var button = B.Button(Rooms[i] + "Button", filters, "filter_stage" + (i + 1));
            B.Text("Label", button.gameObject, ScriptableObjectBase<GameStageData>.Instance.GetStageInfo(i + 1).StageName);
            stages.Add(button);
        }

        var scroll = B.UI("ScrollView", safeArea);
        var viewport = B.UI("Viewport", scroll);
        var content = B.UI("Content", viewport, typeof(GridLayoutGroup));
        B.Add<ScrollRect>(scroll, ("content", content.transform), ("viewport", viewport.transform), ("horizontal", false));

        var controller = B.Obj("CollectionSceneController", null);
        var rumors = B.Add<CreateRumorModal>(controller);
        var contents = B.Add<ContentManager>(content, ("createRumorModal", rumors), ("compButton", compButton.gameObject),
            ("nodePrefabs", Prefabs.Get("Prefabs/NodeController")), ("compText", compText),
            ("silhouettteMaterial", Resources.Load<Material>("Collection/Materials/Silhouette")));
        for (int i = 0; i < Rooms.Length; i++) B.Set(contents, "stage_" + (i + 1), Filter(stages[i]));
        B.Add<CollectionSceneController>(controller, ("defaultCamera", camera), ("contentManager", contents), ("backButton", back));
    }

    // ContentManager.FilterButtonData (a private class): the button and the image it colours.
    static object Filter(UIButton button)
    {
        var data = Activator.CreateInstance(typeof(ContentManager).GetNestedType("FilterButtonData", BindingFlags.NonPublic));
        B.Set(data, "filterButton", button);
        B.Set(data, "stageImage", button.GetComponent<Image>());
        return data;
    }

    // Three stars (rarity 0-3), each a CommonToggle showing its On or Off image.
    static RarityToggleViewer Rarity(GameObject parent)
    {
        var rarity = B.UI("Rarity", parent);
        var toggles = new List<CommonToggle>();
        for (int i = 1; i <= 3; i++)
        {
            var star = B.UI("Star" + i, rarity);
            toggles.Add(B.Add<CommonToggle>(star, ("onEnabledObject", B.Image("On", star, "rarity_star_on").gameObject),
                ("onDisabledObject", B.Image("Off", star, "rarity_star_off").gameObject)));
        }
        return B.Add<RarityToggleViewer>(rarity, ("rarityToggles", toggles));
    }
}
