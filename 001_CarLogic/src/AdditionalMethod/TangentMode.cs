namespace AdditionalMethod
{
    // Keyframe.tangentMode value of a linear key
    public enum TangentMode
    {
        Linear = 2,
    }
}
