/*
 * Lists the transfer protocols, HTTP and FTP, passed to audio server calls.
 */
namespace Welsaro.Components.AudioServer
{
	public enum Protocol
	{
		HTTP,
		FTP
	}
}
