/// <summary>
/// The shapes a round can ask for; GameDataManager keeps one "played" flag per value, 0 to 11.
/// </summary>
public enum ShapeType
{
    Triangle = 0,
    Square = 1,
    Rectangle = 2,
    Diamond = 3,
    Pentagon = 4,
    Hexagon = 5,
    Octagon = 6,
    Star = 7,
    Cross = 8,
    Arrow = 9,
    Heart = 10,
    Circle = 11,
}
