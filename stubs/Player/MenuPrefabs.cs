// Stand-in for the Unity player: the menu's prefabs (MenuModal with MenuModalManager's six buttons and the modals they open).
using System.Collections.Generic;
using ToyBox;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[PlayerPart]
public static class MenuPrefabs
{
    public static void Register()
    {
        // The menu's buttons and the generator of its modals are in the menu itself (MenuModalManager reads the
        // camera and the room from the MenuModal that GameModalGenerator has set up).
        Prefabs.Register("Prefabs/MenuModal", () =>
        {
            var modal = B.Modal<MenuModal>("MenuModal", out var panel);
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            B.Add<MenuModalManager>(modal.gameObject, ("menuModal", modal),
                ("roomInformation", Entry(panel, "RoomInformation", "Prefabs/RoomInformationModal")),
                ("memories", Entry(panel, "Memories", "Prefabs/MemoriesModal")),
                ("setting", Entry(panel, "Setting", "Prefabs/ConfigurationModal")),
                ("help", Entry(panel, "Help", null)),
                ("titleBack", Entry(panel, "TitleBack", "Prefabs/TitleBackModal")),
                ("other", Entry(panel, "Other", "Prefabs/OtherModal")),
                ("storyInfoModal", Prefabs.Get("Prefabs/StoryInfoModal")),
                ("rumorModal", Prefabs.Get("Prefabs/RumorModal")),
                // The ad consent is the common yes/no; MenuModalManager gives it its words.
                ("rumorAdsModal", Prefabs.Get(Define.MODAL_PATH + Define.COMMON_YES_NO_MODAL)));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/RoomInformationModal", () =>
        {
            var modal = B.Modal<RoomInformationModal>("RoomInformationModal", out var panel);
            var silhouette = Resources.Load<Material>("Collection/Materials/Silhouette");
            var keys = new List<KeyCharaRumorButton>();
            for (int i = 1; i <= 3; i++)
            {
                var button = B.Button("KeyChara" + i, panel);
                keys.Add(B.Add<KeyCharaRumorButton>(button.gameObject, ("charaImage", button.gameObject), ("charaButton", button),
                    ("silhouetteMaterial", silhouette)));
            }
            B.Add<RoomInformationModal>(modal.gameObject, ("stageNameText", B.Text("StageName", panel)),
                ("discoveryCountText", B.Text("DiscoveryCount", panel)), ("winCountText", B.Text("WinCount", panel)),
                ("keyCharacters", keys), ("inputGuard", B.Cover("InputGuard", modal.gameObject)),
                ("closeButton", B.Button("CloseButton", panel, "button_close")));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/MemoriesModal", () =>
        {
            var modal = B.Modal<MemoriesModal>("MemoriesModal", out var panel);
            B.Add<MemoriesModal>(modal.gameObject, ("collectionButton", B.Button("CollectionButton", panel, "button_collection")),
                ("storyButton", B.Button("StoryButton", panel, "button_story")), ("closeButton", B.Button("CloseButton", panel, "button_close")));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/StoryInfoModal", () => YesNo<StoryInfoModal>("ストーリーをもう一度みる？"));
        Prefabs.Register("Prefabs/TitleBackModal", () => YesNo<TitleBackModal>("タイトルにもどる？"));

        // The sliders' On Value Changed call VolumeSettings, as the prefab stores it.
        Prefabs.Register("Prefabs/ConfigurationModal", () =>
        {
            var modal = B.Modal<ConfigurationModal>("ConfigurationModal", out var panel);
            var bgm = B.Slider("BgmSlider", panel);
            var se = B.Slider("SeSlider", panel);
            var volume = B.Add<VolumeSettings>(modal.gameObject, ("bgmSlider", bgm), ("seSlider", se));
            Call(bgm, volume.SetBgmVolume);
            Call(se, volume.SetSeVolume);
            B.Add<ConfigurationModal>(modal.gameObject, ("bgmValue", bgm), ("seValue", se), ("closeButton", B.Button("CloseButton", panel, "button_close")));
            return modal.gameObject;
        });

        Prefabs.Register("Prefabs/OtherModal", () =>
        {
            var modal = B.Modal<OtherModal>("OtherModal", out var panel);
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_close"));
            B.Add<OtherModalManager>(modal.gameObject,
                ("creditModal", new OtherModalManager.ModalData { button = B.Button("CreditButton", panel, "button_credit"), modalPrefab = Prefabs.Get("Prefabs/CreditModal") }),
                ("userTermsModal", new OtherModalManager.ModalData { button = B.Button("UserTermsButton", panel, "button_terms"), modalPrefab = Prefabs.Get("UserTermsModal") }));
            return modal.gameObject;
        });

        // The credits: a message modal with its own words.
        Prefabs.Register("Prefabs/CreditModal", () =>
        {
            var modal = B.Modal<CommonMessageModal>("CreditModal", out var panel);
            B.Add<CommonMessageModal>(modal.gameObject, ("title", B.Text("Title", panel, "クレジット")),
                ("mainText", B.Text("Message", panel, "Unity\nDOTween\nMiniJSON")), ("closeButton", B.Button("CloseButton", panel, "button_close")));
            return modal.gameObject;
        });
    }

    // A menu button and the modal it opens.
    static MenuModalManager.ModalData Entry(GameObject panel, string name, string prefab) =>
        new MenuModalManager.ModalData { button = B.Button(name + "Button", panel, "menu_" + name.ToLowerInvariant()), modalPrefab = prefab == null ? null : Prefabs.Get(prefab) };

    // A question with a Yes button (the modal's own) and a No button that closes it.
    static GameObject YesNo<T>(string message) where T : ModalController
    {
        var modal = B.Modal<T>(typeof(T).Name, out var panel);
        B.Text("Message", panel, message);
        B.Add<T>(modal.gameObject, ("yesButton", B.Button("YesButton", panel, "button_yes")), ("closeButton", B.Button("NoButton", panel, "button_no")));
        return modal.gameObject;
    }

    // A slider's On Value Changed entry calling a method without arguments (kept by the slider's copies, pointed at their own target).
    static void Call(Slider slider, UnityAction method)
    {
        var call = slider.gameObject.AddComponent<ValueChangedCall>();
        call.method.AddListener(method);
        slider.onValueChanged.AddListener(call.OnValueChanged);
    }
}

/// <summary>What Unity stores for an event entry that calls a method without arguments.</summary>
public class ValueChangedCall : MonoBehaviour
{
    public UnityEvent method = new UnityEvent();
    public void OnValueChanged(float value) => method.Invoke();
}
