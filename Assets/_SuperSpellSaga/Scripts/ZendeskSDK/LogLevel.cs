/*
 * Five logging levels, ordered from Error (0) to Verbose (4).
 */
namespace ZendeskSDK
{
	public enum LogLevel
	{
		Error,
		Warn,
		Info,
		Debug,
		Verbose
	}
}
