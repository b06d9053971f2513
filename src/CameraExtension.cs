using UnityEngine;

public static class CameraExtension
{
    /// <summary>
    /// The canvas's reference size, with its origin in the centre.
    /// </summary>
    static readonly Vector2 canvasSize = new Vector2(1920, 1080);

    /// <summary>
    /// Where a world position stands on the canvas, in the anchored position of a centred element.
    /// </summary>
    public static Vector2 GetCanvasPosition(this Camera camera, Vector3 position)
    {
        Vector3 viewport = camera.WorldToViewportPoint(position);
        return new Vector2((viewport.x - 0.5f) * canvasSize.x, (viewport.y - 0.5f) * canvasSize.y);
    }
}
