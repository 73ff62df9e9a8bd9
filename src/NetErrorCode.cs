/// <summary>
/// The result code that HttpClient hands to a response callback: None when the server answered,
/// Timeout when no answer came within the server's time-out, Interruption when the connection
/// could not be made or broke, Exception when the answer was refused or unreadable.
/// </summary>
public enum NetErrorCode
{
	None			= 0,
	Timeout			= 1,
	Interruption	= 2,
	Exception		= 3,
}
