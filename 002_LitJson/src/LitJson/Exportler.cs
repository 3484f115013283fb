/*
 * Delegates that write a value to a JsonWriter, in an internal untyped form and a public generic
 * form.
 */
namespace LitJson
{
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
