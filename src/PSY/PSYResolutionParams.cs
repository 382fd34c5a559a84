/*
 * The screen shape the UI lays out for, measured against the design resolution: clampedY is true
 * when the screen is at least as wide (for its height) as the design, so the canvas matches height;
 * widthPercent is the screen's aspect ratio as a share of the design's (1 = same shape).
 */
public class PSYResolutionParams
{
    public bool clampedY;
    public float widthPercent;

    public PSYResolutionParams(float screenWidth, float screenHeight, UnityEngine.Vector2 reference)
    {
        widthPercent = screenHeight > 0 ? screenWidth / screenHeight / (reference.x / reference.y) : 1f;
        clampedY = widthPercent >= 1f;
    }

    public override string ToString()
    {
        return "clampedY " + clampedY + ", widthPercent " + widthPercent;
    }
}
