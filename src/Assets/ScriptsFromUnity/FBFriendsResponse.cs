/// <summary>
/// Data holder for a friends reply: password, status, message and user index.
/// </summary>
public class FBFriendsResponse {
	public string ResponsePassword;
	public int ResponseStatus;
	public string Message;
	public int UserIndex;
}
