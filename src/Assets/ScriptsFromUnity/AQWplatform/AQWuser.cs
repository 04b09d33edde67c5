/// <summary>
/// Holds a user name, password, IP and receipt as strings, each starting empty.
/// </summary>
public class AQWuser
{
	#region "User Values"
	public string user;
	public string pwd;
	public string ip;
	public string reciept;
	#endregion
	
	public AQWuser() {
		user = string.Empty;
		pwd = string.Empty;
		ip = string.Empty;
		reciept = string.Empty;
	}
}
