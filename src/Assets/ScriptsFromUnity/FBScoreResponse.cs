/// <summary>
/// Data holder for a score reply: password, status code and message.
/// </summary>
public class FBScoreResponse {
	public string ResponsePassword;
	public int ResponseStatus;
	public string Message;
}
