/*
 * Internal LitJson markers for array, object, property and value positions.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray = 0,
        InObject = 1,
        NotAProperty = 2,
        Property = 3,
        Value = 4
    }
}
