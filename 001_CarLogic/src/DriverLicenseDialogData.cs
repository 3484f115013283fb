/// <summary>
/// One page of a driving-licence dialog: the picture shown in the middle and the text.
/// </summary>
public class DriverLicenseDialogData
{
    public string path;
    public string content;

    public DriverLicenseDialogData(string path, string content)
    {
        this.path = path;
        this.content = content;
    }
}
