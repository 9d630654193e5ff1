/// <summary>
/// Allowed on enums and their members; StringValue holds the text given to it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Enum | System.AttributeTargets.Field)]
public class StringValueAttribute : System.Attribute 
{
    public StringValueAttribute(string value)
    {
        this.StringValue = value;
    }

    public string StringValue { get; protected set; }
}
