// Stand-in for the Unity player: the search game's prefabs (tutorial modal and its pages, condition banner and modal, the obtain-character events by rarity).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

[PlayerPart]
public static class SearchPrefabs
{
    public static void Register()
    {
        // One page image a tutorial page (cloned from the hidden ContentBase), a dot a page, next and back
        // (hidden when they can't be used), and the tap-to-close area that shows on the last page.
        Prefabs.Register("Prefabs/TutorialModal", () =>
        {
            var modal = B.Modal<TutorialModal>("TutorialModal", out var panel);
            B.Set(modal, "title", B.Text("Title", panel));
            var contents = B.UI("Contents", panel);
            var contentBase = B.Image("ContentBase", contents);
            contentBase.gameObject.SetActive(false);
            B.Set(modal, "contentBase", contentBase);
            B.Set(modal, "contentParent", contents.transform);
            B.Set(modal, "contents", new List<Graphic>());

            var pages = B.UI("Pages", panel);
            var dot = B.UI("Toggle_0", pages);
            var toggle = B.Add<CommonToggle>(dot, ("onEnabledObject", B.Image("On", dot, "page_dot_on").gameObject),
                ("onDisabledObject", B.Image("Off", dot, "page_dot_off").gameObject));
            B.Set(modal, "pageController", B.Add<CommonPageController>(pages, ("toggeImage", toggle)));

            B.Set(modal, "nextButton", PageButton(B.Button("NextButton", panel, "button_next")));
            B.Set(modal, "prevButton", PageButton(B.Button("PrevButton", panel, "button_prev")));
            B.Set(modal, "tapCloseImage", B.Button("TapClose", panel, "tap_close"));
            return modal.gameObject;
        });

        // The furniture that changed the condition; after a while it hands its close to the condition modal.
        Prefabs.Register("Prefabs/ConditionEventBanner", () =>
        {
            var root = B.Canvas("ConditionEventBanner");
            B.Image("Banner", root, "banner_condition_event");
            B.Add<ConditionEventBanner>(root, ("furnitureImage", B.Image("Furniture", root)),
                ("furnitureSpriteAtlas", Resources.Load<SpriteAtlas>(Define.SPRITEATLAS_PATH + "Furniture")));
            return root;
        });

        Prefabs.Register("Prefabs/ConditionModal", () =>
        {
            var modal = B.Modal<ConditionModal>("ConditionModal", out var panel);
            var text = B.Text("Description", panel);
            text.fontSize = 40;
            B.Set(modal, "conditionImage", B.Image("ConditionImage", panel));
            B.Set(modal, "conditionText", text);
            B.Set(modal, "textKerning", B.Add<TextKerning>(text.gameObject, ("kerningRate", 0.1f)));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_ok"));
            return modal.gameObject;
        });

        // GameModalGenerator picks one of these by the character's rarity.
        Prefabs.Register("Prefabs/ObtainCharaEventNormal", () => ObtainEvent("ObtainCharaEventNormal", "obtain_normal"));
        Prefabs.Register("Prefabs/ObtainCharaEventRare", () => ObtainEvent("ObtainCharaEventRare", "obtain_rare"));
        Prefabs.Register("Prefabs/ObtainCharaEventSuperRare", () => ObtainEvent("ObtainCharaEventSuperRare", "obtain_super_rare"));
    }

    static GameObject ObtainEvent(string name, string effect)
    {
        var root = B.Canvas(name);
        B.Image("Effect", root, effect);
        B.Add<ObtainCharaEventController>(root, ("charaImage", B.Image("CharaImage", root)),
            ("charaNameText", B.Text("CharaName", root)), ("charaSizeText", B.Text("CharaSize", root)), ("displaySeconds", 3f));
        return root;
    }

    // CommonPageModal.PageButtonInfo (a protected class): the button, its image, hidden while it can't be used.
    static object PageButton(ToyBox.UIButton button)
    {
        var info = Activator.CreateInstance(typeof(CommonPageModal).GetNestedType("PageButtonInfo", BindingFlags.NonPublic));
        B.Set(info, "button", button);
        B.Set(info, "buttonImage", button.GetComponent<Image>());
        B.Set(info, "enableHideButton", true);
        return info;
    }
}
