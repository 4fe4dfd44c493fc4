/// <summary>
/// Nine cells of a 3×3 grid, row by row: row = value / 3.
/// </summary>
public enum eBox9
{
    TopLeft = 0,
    TopCenter = 1,
    TopRight = 2,
    MiddleLeft = 3,
    MiddleCenter = 4,
    MiddleRight = 5,
    BottomLeft = 6,
    BottomCenter = 7,
    BottomRight = 8,
}
