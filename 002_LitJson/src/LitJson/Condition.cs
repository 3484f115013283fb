/*
 * Five internal conditions that describe a JSON position: array, object, property, non-property
 * and value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
