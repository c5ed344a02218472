// Stand-in for the Unity player: the prefabs every scene loads from Resources (common message, yes/no and reconnect modals).
using ToyBox;
using UnityEngine;

[PlayerPart]
public static class CommonPrefabs
{
    public static void Register()
    {
        Prefabs.Register(Define.MODAL_PATH + Define.COMMON_MESSAGE_MODAL, () =>
        {
            var modal = B.Modal<CommonMessageModal>(Define.COMMON_MESSAGE_MODAL, out var panel);
            B.Set(modal, "title", B.Text("Title", panel));
            B.Set(modal, "mainText", B.Text("Message", panel));
            B.Set(modal, "closeButton", B.Button("CloseButton", panel, "button_ok"));
            return modal.gameObject;
        });

        Prefabs.Register(Define.MODAL_PATH + Define.COMMON_YES_NO_MODAL, () => YesNoModal(Define.COMMON_YES_NO_MODAL));

        // NetworkController shows it as it is when the server can't be reached: the words are the prefab's own.
        Prefabs.Register(Define.MODAL_PATH + "ContinueModal", () =>
        {
            var modal = B.Modal<ContinueModal>("ContinueModal", out var panel);
            B.Text("Title", panel, Define.NETWORK_ERROR);
            B.Text("Message", panel, Define.ERROR_INFO_MESSAGE);
            B.Set(modal, "continueButton", B.Button("ContinueButton", panel, "button_continue"));
            B.Set(modal, "finishButton", B.Button("FinishButton", panel, "button_finish"));
            return modal.gameObject;
        });
    }

    /// <summary>A CommonYesNoModal whose title and message the caller sets.</summary>
    public static GameObject YesNoModal(string name)
    {
        var modal = B.Modal<CommonYesNoModal>(name, out var panel);
        B.Set(modal, "title", B.Text("Title", panel));
        B.Set(modal, "mainText", B.Text("Message", panel));
        B.Set(modal, "yesButton", B.Button("YesButton", panel, "button_yes"));
        B.Set(modal, "noButton", B.Button("NoButton", panel, "button_no"));
        return modal.gameObject;
    }
}
