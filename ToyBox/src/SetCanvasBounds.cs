/*
 * Fits a panel's anchors to the screen's safe area and picks the canvas scaler's match side from
 * the aspect ratio. Awake, unless isIgnoreSwitchScaler is set, matches height for screens 2:1 or
 * wider and width otherwise. Update checks Screen.safeArea each frame against lastSafeArea and
 * calls ApplySafeArea only on a change; that method turns pixels into anchors and stores the area.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class SetCanvasBounds : MonoBehaviour
{
    private Rect GetSafeArea()
    {
        float x = 0;
        float y = 0;
        float width = Screen.width;
        float height = Screen.height;

        return new Rect(x, y, width, height);
    }

    private void Awake()
    {
        if (isIgnoreSwitchScaler) {
            return;
        }

		targetCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;

		int tmpCommonDivisorValue = EuclideanAlgorithm(Screen.width, Screen.height);
		Vector2 vec2_AspectRatio = new Vector2(Screen.width / tmpCommonDivisorValue, Screen.height / tmpCommonDivisorValue);

		// The reduced ratio divides exactly, so 2340x1080 becomes 13:6 (about 2.17), which matches
		// height, while 16:9 (about 1.78) matches width.
		if (vec2_AspectRatio.x / vec2_AspectRatio.y >= 2.0f) {
			targetCanvasScaler.matchWidthOrHeight = 1.0f;
		} else {
			targetCanvasScaler.matchWidthOrHeight = 0.0f;
		}
    }

    private void ApplySafeArea(Rect area)
    {
        Vector2Int screenSize = new Vector2Int(Screen.width, Screen.height);


        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        // Dividing by the screen's pixel size turns the safe-area rectangle into 0..1 anchors; a
        // full 1080x2340 area gives anchors (0,0) to (1,1).
        anchorMin.x /= screenSize.x;
        anchorMin.y /= screenSize.y;
        anchorMax.x /= screenSize.x;
        anchorMax.y /= screenSize.y;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }

    public SetCanvasBounds()
    {
        this.lastSafeArea = new Rect(0f, 0f, 0f, 0f);
    }
    void Update()
    {
        var safeArea = Screen.safeArea;
        if (safeArea != this.lastSafeArea)
        {
            this.ApplySafeArea(safeArea);
        }
    }

	int EuclideanAlgorithm(int x, int y) {
		// Recursive greatest common divisor, where y must be nonzero: for 2340 and 1080 the
		// remainder is 180, then 1080 % 180 is 0, so 180 is returned.
		int remainder = x % y;
		if (remainder != 0) {
			remainder = EuclideanAlgorithm(y, remainder);
		} else {
			return y;
		}
		return remainder;
	}
}
