/// <summary>
/// What an event carries: its type ("SUCCESS" or "FAILED" for server replies) and its data.
/// </summary>
public struct EventParam
{
    public string type;
    public string data;
}
