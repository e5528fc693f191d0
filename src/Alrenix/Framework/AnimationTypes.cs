namespace Alrenix.Framework
{
    public enum AnimationType
    {
        Position,
        Rotation,
        Scale,
        Color
    }

    public enum AnimationColorType
    {
        Fade,
        HueShift,
        ColorShift
    }

    /// <summary>
    /// What a hue or colour shift recolours; Material uses the wrapper's normalMaterial.
    /// </summary>
    public enum AnimationColorShiftType
    {
        Text,
        Image,
        Material
    }

    /// <summary>
    /// Point, PointToPoint and ObjectWithOffset move the world position from startPos to endPos;
    /// the UI types move the RectTransform's anchoredPosition; Force sets a Rigidbody's velocity to
    /// cover endPos over the duration, ForceCurve sets it to endPos scaled by the curve.
    /// </summary>
    public enum AnimationPositionType
    {
        Point,
        PointToPoint,
        ObjectWithOffset,
        UI_Point,
        UI_PointToPoint,
        Force,
        ForceCurve
    }

    /// <summary>
    /// What a fade changes the alpha of; Material fades the wrapper's normalMaterial.
    /// </summary>
    public enum AnimationMaterialType
    {
        Text,
        Image,
        Mesh,
        Material
    }
}
