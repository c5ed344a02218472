/*
 * Keeps a persistent canvas that can be switched to render through a given camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFrameController : MonoSingleton<ScreenFrameController>
{
    protected override bool DoesNotDestroyOnLoad => true;
    [SerializeField, Header("自身のCanvas")]
    private Canvas canvas;

    public void SetLyaerCamera(Camera layerCamera)
    {
        // Screen-space-camera mode is needed for the worldCamera set below to take effect.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = layerCamera;
    }
}
