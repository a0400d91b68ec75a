using System;

/// <summary>
/// The player's record as sent to the server. fbId stays empty until sign-in, so only signed-in
/// players are synced.
/// </summary>
[Serializable]
public class UserData
{
    public string request;
    public string fbId = string.Empty;
    public string name;
    public string emailId;
    public int score;
    public string gameData;
}
