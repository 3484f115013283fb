using LitJson;

/// <summary>
/// Indents JSON text for the log and for the files the game writes.
/// </summary>
public static class JsonFormatter
{
    public static string PrettyPrint(string json)
    {
        var writer = new JsonWriter { PrettyPrint = true };
        JsonMapper.ToObject(json).ToJson(writer);
        return writer.ToString();
    }
}
