/// <summary>
/// Only allowed on enums; StringValue holds the text given to it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Enum)]
public class StringValueAttribute : System.Attribute 
{
    public StringValueAttribute(string value)
    {
        this.StringValue = value;
    }

    public string StringValue { get; protected set; }
}
