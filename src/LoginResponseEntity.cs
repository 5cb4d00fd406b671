/// <summary>
/// Serializable login reply: an error code, a message and a data string.
/// </summary>
[System.Serializable]
public class LoginResponseEntity {
    public LoginResponseEntity()
    {

    }

    public int errorCode;
    public string msg;
    public string data;
}
