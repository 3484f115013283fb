/*
 * Delegates that convert an input into another value, in an internal untyped form and a public
 * generic form.
 */
namespace LitJson
{
    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
